/*
 * Copies one customer from a source SQL Server database to a target one, keeping the source IDs:
 * the CIS_CUSTOMER row, its divisions, its organisational hierarchy, and optionally one member
 * with that member's logins and roles. CopyData drives the run. It reads the customer row and
 * inserts it unless the target already has it, then calls InsertDivision, InsertHierarchy,
 * InsertMember and InsertRoles in that order, each gated on an integer status where 0 means go on
 * and -1 means stop. The hierarchy is walked top-down by InsertHierarchy, InsertGB, InsertDiv and
 * InsertFB, one method per level, so a parent row reaches the target before its children. Reads
 * use connections built from m_SourceCon and writes use connections built from m_TargetCon; the
 * only shared state is those two strings and the two IDs set by the constructor. Each column is
 * read as text, converted with a fallback of its own, and written back through a parameterised
 * insert whose column list mirrors the read.
 */
using System;
using System.Data.SqlClient;

namespace CustomerInformationLib
{
	/// <summary>
	/// CIS-Customer Transfer
	/// </summary>
	[Serializable]
	public class CCI
	{
	
		#region Public Properties

		/// <summary>
		/// Both connection strings are required. An empty string makes the first Open throw outside
		/// any try, so the exception reaches the caller instead of becoming a status code.
		/// </summary>
		protected string m_SourceCon="" ;
		protected string m_TargetCon="";
		/// <summary>
		/// The IDs default to -1, which the checks in CopyData treat as "not given" because they
		/// require values above zero.
		/// </summary>
		protected int m_CustomerID=-1;
		/// <summary>
		/// m_MemberID drives both the member copy and the role assignments in CopyData, while
		/// m_CustomerID is put directly into the SQL text of every customer-scoped query.
		/// </summary>
		protected int m_MemberID=-1;

		#endregion

		#region Constructor

		/// <summary>
		/// CIS-Customer Transfer
		/// </summary>
		/// <param name="sourceConnection">Sourceconnectionstring</param>
		/// <param name="targetConnection">Targetconnectionstring</param>
		public CCI(string sourceConnection, string targetConnection, int customerID, int memberID)
		{
			 // The constructor only stores its arguments. Nothing is checked or opened here, so a
			 // wrong connection string or ID first shows up when CopyData runs.
			 m_SourceCon=sourceConnection ;
			 m_TargetCon=targetConnection;
			m_CustomerID=customerID;
			m_MemberID=memberID;
		}
		#endregion

		#region  Public Functions

		/// <summary>
		/// Copy the selected customer
		/// </summary>
		/// <returns></returns>
		public int CopyData()
		{
			// retStatus carries the outcome through the whole method. It starts at -1 so that an
			// empty source result stays a failure. Only a fully read row, or a customer that
			// already exists in the target, turns it into 0.
			int retStatus=-1;

			//CUSTOMER
			int countryID=0;
			// One local for each CIS_CUSTOMER column that is copied. The read loop overwrites each
			// of them, and the insert runs only after the loop has completed a row, so these
			// initial values never reach the target.
			int typeID=0;
			int statusID=0;
			int customerNo=0;
			string icsNo="";
			int creditorNo=0;
			int debitorNo=0;
			string name="";
			string postbox="";
			string pozip="";
			string address="";
			string zip="";
			string region="";
			string city="";
			string phone="";
			string fax="";
			string internet="";
			string email="";
			string notice="";
			string logo="";
			string editor="";
			// Convert.ToDateTime with only a time gives midnight of the current date, not
			// DateTime.MinValue. A missing or unreadable date is therefore stored as today at
			// 00:00.
			DateTime entryDate=Convert.ToDateTime("00:00:00");
			string actionHistory="";
			string trade="";
			string tradecode="";
			string specification="";
			int isVerify=0;
			int isSecure=0;
			int isSave=0;
			int saveForID=0;
			int saveForMID=0;
			int iProvider=0;
			int iMaintenance=0;
			int iKI=0;
			string areaNo="";
			int cNo=0;
			int intNo=0;
			int fieldCount=0;
			int iOwner=0;
			int iDelete=0;
			string keywords="";
			int iManufacturer=0;
			int iSupplier=0;
			DateTime upDate=Convert.ToDateTime("00:00:00");
			string upEditor="";
			int iLocation=0;
			int iMandant=0;
			string category="";
			int standardProjectId=0;
			string shortName="";
			string smtpServer="";
			int upEditorId=0;
			string picturePath="";
			string xmlPath="";
			string catchword="";
			int iNoMail=0;

			// At most one row is expected. If several rows matched, the values of the last row
			// read would be used.
			string strQuery="SELECT * FROM CIS_CUSTOMER WHERE ID = " + m_CustomerID + "";

			// Any failure of this Open, not only one caused by an empty string, propagates out of
			// CopyData instead of becoming -1, because the try starts after it.
			SqlConnection sqlCon=new SqlConnection(this.m_SourceCon);
			SqlCommand sqlComm = new SqlCommand(strQuery,sqlCon);
			sqlComm.Connection.Open();
			try
			{
				// Columns are looked up by name on each row. A name missing from the result
				// throws. Inside a small try block that only resets the one variable, but outside
				// them, as with the flag reads, it ends the whole read.
				SqlDataReader dr = sqlComm.ExecuteReader();
				// If no source row exists, the status stays -1 and the customer is not inserted.
				while (dr.Read())
				{
					try
					{
						// A NULL column becomes an empty string, which Convert.ToInt32 rejects, so
						// the catch stores 0. Non-numeric text is also stored as 0.
						countryID=Convert.ToInt32(dr["COUNTRY_ID"].ToString());
					}
					catch
					{
						countryID=0;
					}

					try
					{
						typeID=Convert.ToInt32(dr["TYPE_ID"].ToString());
					}
					catch
					{
						typeID=0;
					}

					try
					{
						statusID=Convert.ToInt32(dr["LOCK_ID"].ToString());
					}
					catch
					{
						statusID=0;
					}

					try
					{
						// Integer columns are converted from their text form. A value with a
						// fractional part, such as "12.5", or one outside the Int32 range also
						// fails to convert and is stored as 0.
						customerNo=Convert.ToInt32(dr["CUSTOMER_NO"].ToString());
					}
					catch
					{
						customerNo=0;
					}

					try
					{
						// Text columns are copied through ToString. A NULL source value is read as
						// DBNull, whose text is empty, so the target receives an empty string and
						// not NULL.
						icsNo=dr["ICS_NO"].ToString();
					}
					catch
					{
						icsNo="";
					}

					try
					{
						// The column name is written in lower case here. Lookup by name falls back
						// to a case-insensitive match, so this reads CREDITOR_NO just like the
						// upper-case names around it.
						creditorNo=Convert.ToInt32(dr["creditor_no"].ToString());
					}
					catch
					{
						creditorNo=0;
					}

					try
					{
						debitorNo=Convert.ToInt32(dr["DEBITOR_NO"].ToString());
					}
					catch
					{
						debitorNo=0;
					}

					try
					{
						name=dr["NAME"].ToString();
					}
					catch
					{
						name="";
					}

					try
					{
						postbox=dr["POSTBOX"].ToString();
					}
					catch
					{
						postbox="";
					}

					try
					{
						pozip=dr["PO_ZIP"].ToString();
					}
					catch
					{
						pozip="";
					}

					try
					{
						address=dr["ADDRESS"].ToString();
					}
					catch
					{
						address="";
					}

					try
					{
						zip=dr["ZIP"].ToString();
					}
					catch
					{
						zip="";
					}

					try
					{
						region=dr["REGION"].ToString();
					}
					catch
					{
						region="";
					}

					try
					{
						city=dr["CITY"].ToString();
					}
					catch
					{
						city="";
					}

					try
					{
						phone=dr["PHONE"].ToString();
					}
					catch
					{
						phone="";
					}

					try
					{
						fax=dr["FAX"].ToString();
					}
					catch
					{
						fax="";
					}

					try
					{
						internet=dr["INTERNET"].ToString();
					}
					catch
					{
						internet="";
					}

					try
					{
						email=dr["EMAIL"].ToString();
					}
					catch
					{
						email="";
					}

					try
					{
						notice=dr["NOTICE"].ToString();
					}
					catch
					{
						notice="";
					}

					try
					{
						logo=dr["LOGO"].ToString();
					}
					catch
					{
						logo="";
					}

					try
					{
						editor=dr["EDITOR"].ToString();
					}
					catch
					{
						editor="";
					}

					try
					{
						// The date is turned into text and parsed back, both in the current
						// culture, so the stored value keeps only what the default format prints,
						// down to whole seconds. A NULL gives empty text, which cannot be parsed,
						// so the catch below applies.
						entryDate=Convert.ToDateTime(dr["ENTRY_DATE"].ToString());
					}
					catch
					{
						// The same fallback applies here: an ENTRY_DATE that cannot be parsed
						// becomes today at midnight.
						entryDate=Convert.ToDateTime("00:00:00");
					}

					try
					{
						actionHistory=dr["ACTION_HISTORY"].ToString();
					}
					catch
					{
						actionHistory="";
					}

					try
					{
						trade=dr["TRADE"].ToString();
					}
					catch
					{
						trade="";
					}

					try
					{
						tradecode=dr["TRADE_CODE"].ToString();
					}
					catch
					{
						tradecode="";
					}

					try
					{
						specification=dr["SPECIFICATION"].ToString();
					}
					catch
					{
						specification="";
					}

					// A bit column read through ToString gives "True" or "False". A NULL gives an
					// empty string, so NULL is stored as 0. These flag checks are not wrapped in
					// their own try. A missing column throws, is caught by the outer catch, and
					// sets the status to -1.
					if(dr["ISVERIFY"].ToString()=="True")
					{
						isVerify=1;
					}
					else
					{
						isVerify=0;
					}

					if(dr["FLAGSECURE"].ToString()=="True")
					{
						isSecure=1;
					}
					else
					{
						isSecure=0;
					}

					if(dr["ISSAVE"].ToString()=="True")
					{
						isSave=1;
					}
					else
					{
						isSave=0;
					}

					try
					{
						saveForID=Convert.ToInt32(dr["SAVE_FOR_ID"].ToString());
					}
					catch
					{
						saveForID=0;
					}

					try
					{
						saveForMID=Convert.ToInt32(dr["SAVE_FOR_MID"].ToString());
					}
					catch
					{
						saveForMID=0;
					}

					if(dr["FLAG_PROVIDER"].ToString()=="True")
					{
						iProvider=1;
					}
					else
					{
						iProvider=0;
					}

					if(dr["FLAG_MAINTENANCE"].ToString()=="True")
					{
						iMaintenance=1;
					}
					else
					{
						iMaintenance=0;
					}

					if(dr["FLAG_KI"].ToString()=="True")
					{
						iKI=1;
					}
					else
					{
						iKI=0;
					}

					try
					{
						areaNo=dr["AREA_NO"].ToString();
					}
					catch
					{
						areaNo="";
					}

					try
					{
						cNo=Convert.ToInt32(dr["C_NO"].ToString());
					}
					catch
					{
						cNo=0;
					}

					try
					{
						intNo=Convert.ToInt32(dr["INT_NO"].ToString());
					}
					catch
					{
						intNo=0;
					}
				
					try
					{
						fieldCount=Convert.ToInt32(dr["FIELD_COUNT"].ToString());
					}
					catch
					{
						fieldCount=0;
					}

					if(dr["FLAG_OWNER"].ToString()=="True")
					{
						iOwner=1;
					}
					else
					{
						iOwner=0;
					}

					if(dr["FLAG_DELETE"].ToString()=="True")
					{
						iDelete=1;
					}
					else
					{
						iDelete=0;
					}

					try
					{
						keywords=dr["KEYWORDS"].ToString();
					}
					catch
					{
						keywords="";
					}

					if(dr["FLAG_MANUFACTURER"].ToString()=="True")
					{
						iManufacturer=1;
					}
					else
					{
						iManufacturer=0;
					}

					if(dr["FLAG_SUPPLIER"].ToString()=="True")
					{
						iSupplier=1;
					}
					else
					{
						iSupplier=0;
					}

					try
					{
						upDate=Convert.ToDateTime(dr["UP_DATE"].ToString());
					}
					catch
					{
						upDate=Convert.ToDateTime("00:00:00");
					}

					try
					{
						upEditor=dr["UP_EDITOR"].ToString();
					}
					catch
					{
						upEditor="";
					}

					if(dr["FLAG_LOCATION"].ToString()=="True")
					{
						iLocation=1;
					}
					else
					{
						iLocation=0;
					}

					if(dr["FLAG_MANDANT"].ToString()=="True")
					{
						iMandant=1;
					}
					else
					{
						iMandant=0;
					}

					try
					{
						dr["LOGO_BIN"].ToString();
					}
					catch(Exception ex)
					{

					}

					try
					{
						category=dr["CATEGORY"].ToString();
					}
					catch
					{
						category="";
					}

					try
					{
						standardProjectId=Convert.ToInt32(dr["STANDARD_PROJECT_ID"].ToString());
					}
					catch
					{
						standardProjectId=0;
					}

					try
					{
						shortName=dr["SHORT_NAME"].ToString();
					}
					catch
					{
						shortName="";
					}

					try
					{
						smtpServer=dr["SMTP_SERVER"].ToString();
					}
					catch
					{
						smtpServer="";
					}

					try
					{
						upEditorId=Convert.ToInt32(dr["UP_EDITOR_ID"].ToString());
					}
					catch
					{
						upEditorId=0;
					}

					try
					{
						picturePath=dr["PICTURE_PATH"].ToString();
					}
					catch
					{
						picturePath="";
					}

					try
					{
						xmlPath=dr["XML_PATH"].ToString();
					}
					catch
					{
						xmlPath="";
					}

					try
					{
						dr["XML"].ToString();
					}
					catch(Exception ex)
					{

					}
					
					try
					{
						dr["PICTURE"].ToString();
					}
					catch(Exception ex)
					{

					}

					try
					{
						catchword=dr["CATCHWORD"].ToString();
					}
					catch
					{
						catchword="";
					}

					if(dr["FLAG_NOMAIL"].ToString()=="True")
					{
						iNoMail=1;
					}
					else
					{
						iNoMail=0;
					}

					// This marks that a row was read completely. It is what allows the insert
					// below.
					retStatus=0;
				}
			}
			catch(Exception ex)
			{
				// A read failure sets -1, so the partly read row is not inserted.
				retStatus=-1;
			}

			// The source connection is closed before any target work starts. retStatus now tells
			// only whether one complete row was read.
			sqlComm.Connection.Close();

			// An existing customer row in the target is not inserted again. The divisions,
			// hierarchy, member and roles below are still attempted either way, unless the source
			// row could not be read and the target has none.
			bool existsInTarget=CheckTargetCustomer();

			// Three outcomes follow. The customer is inserted when the target lacks it and a row
			// was read. The status is forced to 0 when the target already has it. Otherwise it
			// stays -1, which also skips every later step.
			if(existsInTarget==false && retStatus==0)
			{
				// Apostrophes are removed from NOTICE only. All other text fields go to the insert
				// unchanged.
				notice=notice.Replace("'","");
				// The column list and the parameter list must stay in the same order and have the
				// same count. Any column added here needs a matching AddWithValue below.
				string strInsertCustomer="INSERT INTO CIS_CUSTOMER(ID, COUNTRY_ID, TYPE_ID, LOCK_ID, CUSTOMER_NO, ICS_NO, CREDITOR_NO, DEBITOR_NO, NAME, POSTBOX, PO_ZIP, ADDRESS, ZIP, REGION, CITY, PHONE, FAX, INTERNET, EMAIL, NOTICE, LOGO, EDITOR, ENTRY_DATE, ACTION_HISTORY, TRADE, TRADE_CODE, SPECIFICATION, ISVERIFY, FLAGSECURE, ISSAVE, SAVE_FOR_ID, SAVE_FOR_MID, FLAG_PROVIDER, FLAG_MAINTENANCE, FLAG_KI, AREA_NO, C_NO, INT_NO, FIELD_COUNT, FLAG_OWNER, FLAG_DELETE, KEYWORDS, FLAG_MANUFACTURER, FLAG_SUPPLIER, UP_DATE, UP_EDITOR, FLAG_LOCATION, FLAG_MANDANT, CATEGORY, STANDARD_PROJECT_ID, SHORT_NAME, SMTP_SERVER, UP_EDITOR_ID, PICTURE_PATH, XML_PATH, CATCHWORD, FLAG_NOMAIL) VALUES(@ID, @COUNTRY_ID, @TYPE_ID, @LOCK_ID, @CUSTOMER_NO, @ICS_NO, @CREDITOR_NO, @DEBITOR_NO, @NAME, @POSTBOX, @PO_ZIP, @ADDRESS, @ZIP, @REGION, @CITY, @PHONE, @FAX, @INTERNET, @EMAIL, @NOTICE, @LOGO, @EDITOR, @ENTRY_DATE, @ACTION_HISTORY, @TRADE, @TRADE_CODE, @SPECIFICATION, @ISVERIFY, @FLAGSECURE, @ISSAVE, @SAVE_FOR_ID, @SAVE_FOR_MID, @FLAG_PROVIDER, @FLAG_MAINTENANCE, @FLAG_KI, @AREA_NO, @C_NO, @INT_NO, @FIELD_COUNT, @FLAG_OWNER, @FLAG_DELETE, @KEYWORDS, @FLAG_MANUFACTURER, @FLAG_SUPPLIER, @UP_DATE, @UP_EDITOR, @FLAG_LOCATION, @FLAG_MANDANT, @CATEGORY, @STANDARD_PROJECT_ID, @SHORT_NAME, @SMTP_SERVER, @UP_EDITOR_ID, @PICTURE_PATH, @XML_PATH, @CATCHWORD, @FLAG_NOMAIL)";
				SqlConnection sqlConInsertCustomer = new SqlConnection(this.m_TargetCon);
				SqlCommand sqlCommInsertCustomer = new SqlCommand(strInsertCustomer, sqlConInsertCustomer);
				// The target row keeps the source ID, so IDs are not regenerated. A duplicate key
				// in the target makes ExecuteNonQuery throw, which sets the status to -1.
				sqlCommInsertCustomer.Parameters.AddWithValue("@ID", m_CustomerID);
				sqlCommInsertCustomer.Parameters.AddWithValue("@COUNTRY_ID", countryID);
				sqlCommInsertCustomer.Parameters.AddWithValue("@TYPE_ID", typeID);
				sqlCommInsertCustomer.Parameters.AddWithValue("@LOCK_ID", statusID);
				sqlCommInsertCustomer.Parameters.AddWithValue("@CUSTOMER_NO", customerNo);
				sqlCommInsertCustomer.Parameters.AddWithValue("@ICS_NO", icsNo);
				sqlCommInsertCustomer.Parameters.AddWithValue("@CREDITOR_NO", creditorNo);
				sqlCommInsertCustomer.Parameters.AddWithValue("@DEBITOR_NO", debitorNo);
				sqlCommInsertCustomer.Parameters.AddWithValue("@NAME", name);
				sqlCommInsertCustomer.Parameters.AddWithValue("@POSTBOX", postbox);
				sqlCommInsertCustomer.Parameters.AddWithValue("@PO_ZIP", pozip);
				sqlCommInsertCustomer.Parameters.AddWithValue("@ADDRESS", address);
				sqlCommInsertCustomer.Parameters.AddWithValue("@ZIP", zip);
				sqlCommInsertCustomer.Parameters.AddWithValue("@REGION", region);
				sqlCommInsertCustomer.Parameters.AddWithValue("@CITY", city);
				sqlCommInsertCustomer.Parameters.AddWithValue("@PHONE", phone);
				sqlCommInsertCustomer.Parameters.AddWithValue("@FAX", fax);
				sqlCommInsertCustomer.Parameters.AddWithValue("@INTERNET", internet);
				sqlCommInsertCustomer.Parameters.AddWithValue("@EMAIL", email);
				sqlCommInsertCustomer.Parameters.AddWithValue("@NOTICE", notice);
				sqlCommInsertCustomer.Parameters.AddWithValue("@LOGO", logo);
				sqlCommInsertCustomer.Parameters.AddWithValue("@EDITOR", editor);
				sqlCommInsertCustomer.Parameters.AddWithValue("@ENTRY_DATE", entryDate);
				sqlCommInsertCustomer.Parameters.AddWithValue("@ACTION_HISTORY", actionHistory);
				sqlCommInsertCustomer.Parameters.AddWithValue("@TRADE", trade);
				sqlCommInsertCustomer.Parameters.AddWithValue("@TRADE_CODE", tradecode);
				sqlCommInsertCustomer.Parameters.AddWithValue("@SPECIFICATION", specification);
				sqlCommInsertCustomer.Parameters.AddWithValue("@ISVERIFY", isVerify);
				sqlCommInsertCustomer.Parameters.AddWithValue("@FLAGSECURE", isSecure);
				sqlCommInsertCustomer.Parameters.AddWithValue("@ISSAVE", isSave);
				sqlCommInsertCustomer.Parameters.AddWithValue("@SAVE_FOR_ID", saveForID);
				sqlCommInsertCustomer.Parameters.AddWithValue("@SAVE_FOR_MID", saveForMID);
				sqlCommInsertCustomer.Parameters.AddWithValue("@FLAG_PROVIDER", iProvider);
				sqlCommInsertCustomer.Parameters.AddWithValue("@FLAG_MAINTENANCE", iMaintenance);
				sqlCommInsertCustomer.Parameters.AddWithValue("@FLAG_KI", iKI);
				sqlCommInsertCustomer.Parameters.AddWithValue("@AREA_NO", areaNo);
				sqlCommInsertCustomer.Parameters.AddWithValue("@C_NO", cNo);
				sqlCommInsertCustomer.Parameters.AddWithValue("@INT_NO", intNo);
				sqlCommInsertCustomer.Parameters.AddWithValue("@FIELD_COUNT", fieldCount);
				sqlCommInsertCustomer.Parameters.AddWithValue("@FLAG_OWNER", iOwner);
				sqlCommInsertCustomer.Parameters.AddWithValue("@FLAG_DELETE", iDelete);
				sqlCommInsertCustomer.Parameters.AddWithValue("@KEYWORDS", keywords);
				sqlCommInsertCustomer.Parameters.AddWithValue("@FLAG_MANUFACTURER", iManufacturer);
				sqlCommInsertCustomer.Parameters.AddWithValue("@FLAG_SUPPLIER", iSupplier);
				sqlCommInsertCustomer.Parameters.AddWithValue("@UP_DATE", upDate);
				sqlCommInsertCustomer.Parameters.AddWithValue("@UP_EDITOR", upEditor);
				sqlCommInsertCustomer.Parameters.AddWithValue("@FLAG_LOCATION", iLocation);
				sqlCommInsertCustomer.Parameters.AddWithValue("@FLAG_MANDANT", iMandant);
				sqlCommInsertCustomer.Parameters.AddWithValue("@CATEGORY", category);
				sqlCommInsertCustomer.Parameters.AddWithValue("@STANDARD_PROJECT_ID", standardProjectId);
				sqlCommInsertCustomer.Parameters.AddWithValue("@SHORT_NAME", shortName);
				sqlCommInsertCustomer.Parameters.AddWithValue("@SMTP_SERVER", smtpServer);
				sqlCommInsertCustomer.Parameters.AddWithValue("@UP_EDITOR_ID", upEditorId);
				sqlCommInsertCustomer.Parameters.AddWithValue("@PICTURE_PATH", picturePath);
				sqlCommInsertCustomer.Parameters.AddWithValue("@XML_PATH", xmlPath);
				sqlCommInsertCustomer.Parameters.AddWithValue("@CATCHWORD", catchword);
				sqlCommInsertCustomer.Parameters.AddWithValue("@FLAG_NOMAIL", iNoMail);
				// This Open is outside the try, so a target that cannot be reached throws out of
				// CopyData instead of setting -1.
				sqlCommInsertCustomer.Connection.Open();
				try
				{
					sqlCommInsertCustomer.ExecuteNonQuery();
				}
				catch(Exception ex)
				{
					// A failed customer insert stops all later steps through the retStatus checks
					// below.
					retStatus=-1;
				}
				sqlCommInsertCustomer.Connection.Close();	
			}
			else if(existsInTarget==true)
			{
				// If the customer already exists in the target, the status is reset to 0. A
				// failure while reading the source row earlier in this method no longer counts, so
				// the following steps still run.
				retStatus=0;
			}

			// Each step runs only while the status is still 0. The first step that returns -1
			// stops all later steps.
			if(retStatus==0)
			{
				// A 0 from InsertDivision does not mean that any division reached the target. With
				// no divisions in the source it is also 0, and InsertHierarchy still runs.
				retStatus=InsertDivision();
			}
			if(retStatus==0)
			{
				// InsertHierarchy copies the structural tree from the root down to the fourth
				// level below it. A -1 from it skips both the member step and the role step.
				retStatus=InsertHierarchy();
			}

			// The contact person is copied only if the hierarchy steps succeeded and a positive
			// member ID was given. InsertMember's result is not assigned, so a failure there does
			// not change the status returned.
			if(retStatus==0 && m_MemberID>0)
			{
				// This checks the member table in the target. If the member already exists there,
				// both its hierarchy rows and its member record are skipped.
				existsInTarget=CheckTargetMember();
				// CheckTargetMember also returns false when its query fails, so in that case the
				// member copy is attempted.
				if(existsInTarget==false)
				{
					InsertMember(m_MemberID);
				}
			}

			// Roles need a positive customer ID and a positive member ID, because every copied
			// role is assigned to that member.
			if(retStatus==0 && m_CustomerID>0 && m_MemberID>0)
			{
				// Among the last steps, only InsertRoles can change the value returned. If
				// m_MemberID is 0 or negative, both the member and the roles are skipped and
				// CopyData returns the hierarchy status, which is 0 at this point.
				retStatus=InsertRoles(m_CustomerID,m_MemberID);
			}

			// The result is 0 when the gated chain ran through and -1 at the first gated step that
			// failed. Failures inside InsertMember and in inserts whose errors are ignored do not
			// show up here.
			return retStatus;
		}
		#endregion

		#region Private Functions

		/// <summary>
		/// Checks if the  selected customer exist in the target database
		/// </summary>
		/// <returns></returns>
		private bool CheckTargetCustomer()
		{
			bool exists=false;
			string strQuery="SELECT ID FROM CIS_CUSTOMER WHERE ID = " + m_CustomerID + "";

			SqlConnection sqlCon=new SqlConnection(m_TargetCon);
			SqlCommand sqlComm = new SqlCommand(strQuery,sqlCon);
			// The target connection is opened outside the try, so only failures while executing
			// the query are caught. A failed Open reaches the caller of CopyData.
			sqlComm.Connection.Open();
			try
			{
				SqlDataReader dr = sqlComm.ExecuteReader();
				// HasRows is true as soon as one row matches. The rows themselves are never read.
				if(dr.HasRows==true)
				{
					exists=true;
				}
				else
				{
					exists=false;
				}
			}
			catch(Exception ex)
			{

			}
			sqlComm.Connection.Close();
			// false covers both "no such row" and "query failed", so a failed check leads CopyData
			// to attempt the insert.
			return exists;
		}

		/// <summary>
		/// Returns true if the target member table already has m_MemberID. A query error also gives
		/// false.
		/// </summary>
		private bool CheckTargetMember()
		{
			bool exists=false;
			string strQuery="SELECT ID FROM CIS_CUSTOMER_MEMBER WHERE ID = " + m_MemberID + "";

			SqlConnection sqlCon=new SqlConnection(m_TargetCon);
			SqlCommand sqlComm = new SqlCommand(strQuery,sqlCon);
			sqlComm.Connection.Open();
			try
			{
				SqlDataReader dr = sqlComm.ExecuteReader();
				exists=dr.HasRows;
			}
			catch(Exception ex)
			{

			}
			sqlComm.Connection.Close();
			return exists;
		}

		/// <summary>
		/// Returns true if the target already holds the role ID. Roles found there are skipped
		/// entirely by InsertRoles, including their assignment and permissions.
		/// </summary>
		private bool CheckTargetRole(int roleID)
		{
			bool exists=false;
			// roleID is written into the SQL text as a number. InsertRoles calls this only for IDs
			// above 0.
			string strQuery="SELECT ID FROM ADM_ROLES WHERE ID = " + roleID + "";

			SqlConnection sqlCon=new SqlConnection(m_TargetCon);
			SqlCommand sqlComm = new SqlCommand(strQuery,sqlCon);
			sqlComm.Connection.Open();
			try
			{
				SqlDataReader dr = sqlComm.ExecuteReader();
				if(dr.HasRows==true)
				{
					exists=true;
				}
				else
				{
					exists=false;
				}
			}
			catch(Exception ex)
			{

			}
			sqlComm.Connection.Close();
			return exists;
		}

		/// <summary>
		/// Reports whether the member already has this role in the target. Only when no such row
		/// exists there is an assignment inserted into the target.
		/// </summary>
		private bool CheckRoleAssign(int roleID,int memberID)
		{
			bool exists=false;
			// Both IDs are matched, so a member may hold several roles and a role may be assigned
			// to several members. Only the exact pair counts as present.
			string strQuery="SELECT CUSTOMER_MEMBER_ID FROM ADM_ROLE_ASSIGN WHERE CUSTOMER_MEMBER_ID = " + memberID + " AND ROLE_ID = " + roleID + "";

			SqlConnection sqlCon=new SqlConnection(m_TargetCon);
			SqlCommand sqlComm = new SqlCommand(strQuery,sqlCon);
			sqlComm.Connection.Open();
			try
			{
				SqlDataReader dr = sqlComm.ExecuteReader();
				if(dr.HasRows==true)
				{
					exists=true;
				}
				else
				{
					exists=false;
				}
			}
			catch(Exception ex)
			{

			}
			sqlComm.Connection.Close();
			return exists;
		}

		/// <summary>
		/// INSERT DIVISIONS OF A SELECTED CUSTOMER
		/// </summary>
		/// <returns></returns>
		private int InsertDivision()
		{
			// The status starts at 0, so a customer without divisions reports success.
			int retStatus=0;
			int id=0;
			int customerID=0;
			string divisionNO="";
			string description="";
			string costKey="";
			string docKey="";
			string docSeparator="";
			int useForDocName=0;
			int useForDocNumber=0;
			int customerMemberID=0;
			int pos=0;
			int taskForceID=0;

			// All divisions of the customer are read in one pass. Each one is written to the
			// target before the next is read.
			string strQuery = "SELECT * FROM CIS_DIVISION WHERE CUSTOMER_ID = " + m_CustomerID + "";

			SqlConnection sqlCon=new SqlConnection(this.m_SourceCon);
			SqlCommand sqlComm = new SqlCommand(strQuery,sqlCon);
			sqlComm.Connection.Open();
			try
			{
				// The reader keeps the source connection busy until the loop ends. Each insert
				// below therefore opens its own target connection instead of using this one.
				SqlDataReader dr = sqlComm.ExecuteReader();
				while (dr.Read())
				{
					try
					{
						// The division keeps its source ID. A row whose ID cannot be read is still
						// inserted, with ID -1.
						id=Convert.ToInt32(dr["ID"].ToString());
					}
					catch
					{
						// The fallbacks here use -1 instead of 0 for ID-like columns. These values
						// go straight into the target row.
						id=-1;
					}

					try
					{
						customerID=Convert.ToInt32(dr["CUSTOMER_ID"].ToString());
					}
					catch
					{
						customerID=-1;
					}

					try
					{
						divisionNO=dr["DIVISION_NO"].ToString();
					}
					catch
					{
						divisionNO="";
					}

					try
					{
						description=dr["DESCRIPTION"].ToString();
					}
					catch
					{
						description="";
					}

					try
					{
						costKey=dr["COST_KEY"].ToString();
					}
					catch
					{
						costKey="";
					}

					try
					{
						docKey=dr["DOCKEY"].ToString();
					}
					catch
					{
						docKey="";
					}

					try
					{
						docSeparator=dr["DOCSEPARATOR"].ToString();
					}
					catch
					{
						docSeparator="";
					}

					try
					{
						useForDocName=Convert.ToInt32(dr["USEFORDOCNAME"].ToString());
					}
					catch
					{
						useForDocName=0;
					}

					try
					{
						useForDocNumber=Convert.ToInt32(dr["USEFORDOCNUMBER"].ToString());
					}
					catch
					{
						useForDocNumber=0;
					}

					try
					{
						customerMemberID=Convert.ToInt32(dr["CUSTOMER_MEMBER_ID"].ToString());
					}
					catch
					{
						customerMemberID=-1;
					}

					try
					{
						pos=Convert.ToInt32(dr["POS"].ToString());
					}
					catch
					{
						pos=0;
					}

					try
					{
						taskForceID=Convert.ToInt32(dr["TASK_FORCE_ID"].ToString());
					}
					catch
					{
						taskForceID=-1;
					}

					
					string strInsertDivision="INSERT INTO CIS_DIVISION(ID, CUSTOMER_ID, DIVISION_NO, DESCRIPTION, COST_KEY, DOCKEY, DOCSEPARATOR, USEFORDOCNAME, USEFORDOCNUMBER, CUSTOMER_MEMBER_ID, POS, TASK_FORCE_ID) VALUES(@ID, @CUSTOMER_ID, @DIVISION_NO, @DESCRIPTION, @COST_KEY, @DOCKEY, @DOCSEPARATOR, @USEFORDOCNAME, @USEFORDOCNUMBER, @CUSTOMER_MEMBER_ID, @POS, @TASK_FORCE_ID)";
					// A new connection and command are created for each division row, and the
					// connection is closed again right after the insert.
					SqlConnection sqlConInsertDivision = new SqlConnection(this.m_TargetCon);
					SqlCommand sqlCommInsertDivision = new SqlCommand(strInsertDivision, sqlConInsertDivision);
					sqlCommInsertDivision.Parameters.AddWithValue("@ID", id);
					sqlCommInsertDivision.Parameters.AddWithValue("@CUSTOMER_ID", customerID);
					sqlCommInsertDivision.Parameters.AddWithValue("@DIVISION_NO", divisionNO);
					sqlCommInsertDivision.Parameters.AddWithValue("@DESCRIPTION", description);
					sqlCommInsertDivision.Parameters.AddWithValue("@COST_KEY", costKey);
					sqlCommInsertDivision.Parameters.AddWithValue("@DOCKEY", docKey);
					sqlCommInsertDivision.Parameters.AddWithValue("@DOCSEPARATOR", docSeparator);
					sqlCommInsertDivision.Parameters.AddWithValue("@USEFORDOCNAME", useForDocName);
					sqlCommInsertDivision.Parameters.AddWithValue("@USEFORDOCNUMBER", useForDocNumber);
					sqlCommInsertDivision.Parameters.AddWithValue("@CUSTOMER_MEMBER_ID", customerMemberID);
					sqlCommInsertDivision.Parameters.AddWithValue("@POS", pos);
					sqlCommInsertDivision.Parameters.AddWithValue("@TASK_FORCE_ID", taskForceID);
					sqlCommInsertDivision.Connection.Open();
					try
					{
						// Errors are swallowed on purpose here. Divisions already present in the
						// target fail on their key and are left as they are, which makes a
						// repeated run harmless for this table.
						sqlCommInsertDivision.ExecuteNonQuery();
					}
					catch(Exception ex)
					{

					}
					sqlCommInsertDivision.Connection.Close();	
					// retStatus is reset to 0 for every row, so only an exception from the reader
					// can make the method report failure.
					retStatus=0;
					
				}
			}
			catch(Exception ex)
			{
				retStatus=-1;
			}

			// The source connection is closed only after the last division, so it stays open while
			// all the target inserts run.
			sqlComm.Connection.Close();

			return retStatus;
		}

		/// <summary>
		/// Insert Hierarchy and members of the selected customer
		/// </summary>
		/// <returns></returns>

		private int InsertHierarchy()
		{
			// The status starts at 0. It ends as -1 when the root read fails, the root insert
			// fails, the child read fails, or the last child or its subtree fails.
			int retStatus=0;
			int id=0;
			int customerID=-1;
			int divisionID=-1;
			int customerMemberID=-1;
			int parentID=-1;
			string textDE="";
			string shortText="";
			int flagGroupChief=0;
			int flagMainChief=0;
			int flagLeader=0;
			int flagHasLeader=0;
			string costKey="";
			string docKey="";
			string docSeparator="";
			int useForDocName=0;
			int useForDocNumber=0;
			string xmlDocKey="";
			// tempID holds the current child's ID for the call into InsertGB. tempparentID holds
			// first the root ID and later the current child's ID.
			int tempID=-1;
			// 0 means that no root was found. Because the insert below requires tempparentID above
			// 0, a root whose ID could not be read, and so became -1, is not inserted either.
			int tempparentID=0;

			// Root rows of a customer's hierarchy are those whose DIVISION_ID, CUSTOMER_MEMBER_ID
			// and PARENT_ID are all below zero. Every later level is found through PARENT_ID,
			// starting from this row's ID.
			string strQuery = "SELECT * FROM CIS_CUSTOMER_HIERARCHY WHERE CUSTOMER_ID = " + m_CustomerID + " AND DIVISION_ID < 0 AND CUSTOMER_MEMBER_ID < 0 AND PARENT_ID < 0";

			SqlConnection sqlCon=new SqlConnection(this.m_SourceCon);
			SqlCommand sqlComm = new SqlCommand(strQuery,sqlCon);
			sqlComm.Connection.Open();
			try
			{
				SqlDataReader dr = sqlComm.ExecuteReader();
				while (dr.Read())
				{
					try
					{
						id=Convert.ToInt32(dr["ID"].ToString());
					}
					catch
					{
						id=-1;
					}
					// The root ID is kept here because the next step fetches the root's children
					// by PARENT_ID. If several root rows match, each read overwrites the
					// variables, so only the last row's values and ID are used. For example, roots
					// 10 and 11 lead to only 11 being inserted and searched for children.
					tempparentID=id;
					try
					{
						customerID=Convert.ToInt32(dr["CUSTOMER_ID"].ToString());
					}
					catch
					{
						customerID=-1;
					}

					try
					{
						divisionID=Convert.ToInt32(dr["DIVISION_ID"].ToString());
					}
					catch
					{
						divisionID=-1;
					}

					try
					{
						customerMemberID=Convert.ToInt32(dr["CUSTOMER_MEMBER_ID"].ToString());
					}
					catch
					{
						customerMemberID=-1;
					}

					try
					{
						parentID=Convert.ToInt32(dr["PARENT_ID"].ToString());
					}
					catch
					{
						parentID=-1;
					}

					try
					{
						textDE=dr["TEXT_DE"].ToString();
					}
					catch
					{
						textDE="";
					}

					try
					{
						shortText=dr["SHORT_TEXT"].ToString();
					}
					catch
					{
						shortText="";
					}

					// The four flag reads are outside any small try. A missing flag column throws
					// to the catch below and sets -1, so no root is inserted and the child steps
					// do not run.
					if(dr["FLAG_GROUPCHIEF"].ToString()=="True")
					{
						flagGroupChief=1;
					}
					else
					{
						flagGroupChief=0;
					}

					if(dr["FLAG_MAINCHIEF"].ToString()=="True")
					{
						flagMainChief=1;
					}
					else
					{
						flagMainChief=0;
					}

					if(dr["FLAG_LEADER"].ToString()=="True")
					{
						flagLeader=1;
					}
					else
					{
						flagLeader=0;
					}

					if(dr["FLAG_HAS_LEADER"].ToString()=="True")
					{
						flagHasLeader=1;
					}
					else
					{
						flagHasLeader=0;
					}

					try
					{
						costKey=dr["COST_KEY"].ToString();
					}
					catch
					{
						costKey="";
					}

					try
					{
						// The column name is written in lower case here. Column lookups by name
						// fall back to a case-insensitive match, so this reads the same DOCKEY
						// column that is inserted as @DOCKEY.
						docKey=dr["dockey"].ToString();
					}
					catch
					{
						docKey="";
					}

					try
					{
						docSeparator=dr["DOCSEPARATOR"].ToString();
					}
					catch
					{
						docSeparator="";
					}

					try
					{
						useForDocName=Convert.ToInt32(dr["USEFORDOCNAME"].ToString());
					}
					catch
					{
						useForDocName=0;
					}

					try
					{
						useForDocNumber=Convert.ToInt32(dr["USEFORDOCNUMBER"].ToString());
					}
					catch
					{
						useForDocNumber=0;
					}

					try
					{
						// DOC_KEY is a separate column from DOCKEY. It is kept in xmlDocKey so
						// that the two values are not mixed up.
						xmlDocKey=dr["DOC_KEY"].ToString();
					}
					catch
					{
						xmlDocKey="";
					}
				}
				// retStatus is 0 here even when no root row was found. In that case tempparentID
				// stays 0, nothing is inserted below and the result stays 0.
				retStatus=0;
			}
			catch(Exception ex)
			{
				retStatus=-1;
			}

			sqlComm.Connection.Close();

			// The root row is inserted before its children so that a child's PARENT_ID never
			// points at a row missing from the target. Every deeper level keeps this
			// parent-before-child order.
			if(retStatus==0 && tempparentID>0)
			{
				string strInsertHierarchy="INSERT INTO CIS_CUSTOMER_HIERARCHY(ID, CUSTOMER_ID, DIVISION_ID, CUSTOMER_MEMBER_ID, PARENT_ID, TEXT_DE, SHORT_TEXT, FLAG_GROUPCHIEF, FLAG_MAINCHIEF, FLAG_LEADER, FLAG_HAS_LEADER, COST_KEY, DOCKEY, DOCSEPARATOR, USEFORDOCNAME, USEFORDOCNUMBER, DOC_KEY) VALUES(@ID, @CUSTOMER_ID, @DIVISION_ID, @CUSTOMER_MEMBER_ID, @PARENT_ID, @TEXT_DE, @SHORT_TEXT, @FLAG_GROUPCHIEF, @FLAG_MAINCHIEF, @FLAG_LEADER, @FLAG_HAS_LEADER, @COST_KEY, @DOCKEY, @DOCSEPARATOR, @USEFORDOCNAME, @USEFORDOCNUMBER, @DOC_KEY)";
				SqlConnection sqlConInsert = new SqlConnection(this.m_TargetCon);
				SqlCommand sqlCommInsert = new SqlCommand(strInsertHierarchy, sqlConInsert);
				sqlCommInsert.Parameters.AddWithValue("@ID", id);
				sqlCommInsert.Parameters.AddWithValue("@CUSTOMER_ID", customerID);
				sqlCommInsert.Parameters.AddWithValue("@DIVISION_ID", divisionID);
				sqlCommInsert.Parameters.AddWithValue("@CUSTOMER_MEMBER_ID", customerMemberID);
				sqlCommInsert.Parameters.AddWithValue("@PARENT_ID", parentID);
				sqlCommInsert.Parameters.AddWithValue("@TEXT_DE", textDE);
				sqlCommInsert.Parameters.AddWithValue("@SHORT_TEXT", shortText);
				sqlCommInsert.Parameters.AddWithValue("@FLAG_GROUPCHIEF", flagGroupChief);
				sqlCommInsert.Parameters.AddWithValue("@FLAG_MAINCHIEF", flagMainChief);
				sqlCommInsert.Parameters.AddWithValue("@FLAG_LEADER", flagLeader);
				sqlCommInsert.Parameters.AddWithValue("@FLAG_HAS_LEADER", flagHasLeader);
				sqlCommInsert.Parameters.AddWithValue("@COST_KEY", costKey);
				sqlCommInsert.Parameters.AddWithValue("@DOCKEY", docKey);
				sqlCommInsert.Parameters.AddWithValue("@DOCSEPARATOR", docSeparator);
				sqlCommInsert.Parameters.AddWithValue("@USEFORDOCNAME", useForDocName);
				sqlCommInsert.Parameters.AddWithValue("@USEFORDOCNUMBER", useForDocNumber);
				sqlCommInsert.Parameters.AddWithValue("@DOC_KEY", xmlDocKey);
				// This Open is outside the try. A failed Open throws out of InsertHierarchy and
				// through CopyData.
				sqlCommInsert.Connection.Open();
				try
				{
					sqlCommInsert.ExecuteNonQuery();
					retStatus=0;
				}
				catch(Exception ex)
				{
					// If the root insert fails, for example because the row already exists in the
					// target, the children are not read and -1 is returned.
					retStatus=-1;	
				}
				sqlCommInsert.Connection.Close();
				if(retStatus==0)
				{
					// This looks up the root's direct children in the source database, using the
					// same source connection that was closed just before.
					strQuery="SELECT * FROM CIS_CUSTOMER_HIERARCHY WHERE PARENT_ID = " + tempparentID + "";
					// The source connection object is reused here. Its connection string still
					// points at the source, so the children are read from the source and not from
					// the target.
					sqlComm = new SqlCommand(strQuery,sqlCon);
					// The source connection is reopened here. A failure to open it is not caught
					// by the try below.
					sqlComm.Connection.Open();
					try
					{
						// While this reader holds the source connection, InsertGB reads the next
						// level through connections of its own.
						SqlDataReader dr = sqlComm.ExecuteReader();
						while (dr.Read())
						{
							try
							{
								// A child ID that cannot be read becomes -1. The child is still
								// inserted with that ID, but the tempID>0 test below keeps its
								// subtree from being searched.
								id=Convert.ToInt32(dr["ID"].ToString());
							}
							catch
							{
								id=-1;
							}
							// Each child's subtree is passed on to InsertGB right after the child
							// is inserted. For example, children 20, 21 and 22 lead to InsertGB(20),
							// InsertGB(21) and InsertGB(22).
							tempparentID=id;
							tempID=id;
							try
							{
								customerID=Convert.ToInt32(dr["CUSTOMER_ID"].ToString());
							}
							catch
							{
								customerID=-1;
							}

							try
							{
								divisionID=Convert.ToInt32(dr["DIVISION_ID"].ToString());
							}
							catch
							{
								divisionID=-1;
							}

							try
							{
								customerMemberID=Convert.ToInt32(dr["CUSTOMER_MEMBER_ID"].ToString());
							}
							catch
							{
								customerMemberID=-1;
							}

							try
							{
								parentID=Convert.ToInt32(dr["PARENT_ID"].ToString());
							}
							catch
							{
								parentID=-1;
							}

							try
							{
								textDE=dr["TEXT_DE"].ToString();
							}
							catch
							{
								textDE="";
							}

							try
							{
								shortText=dr["SHORT_TEXT"].ToString();
							}
							catch
							{
								shortText="";
							}

							// As in the root read, a missing flag column throws to the outer catch
							// of the child loop. That gives -1 and leaves the remaining children
							// uncopied.
							if(dr["FLAG_GROUPCHIEF"].ToString()=="True")
							{
								flagGroupChief=1;
							}
							else
							{
								flagGroupChief=0;
							}

							if(dr["FLAG_MAINCHIEF"].ToString()=="True")
							{
								flagMainChief=1;
							}
							else
							{
								flagMainChief=0;
							}

							if(dr["FLAG_LEADER"].ToString()=="True")
							{
								flagLeader=1;
							}
							else
							{
								flagLeader=0;
							}

							if(dr["FLAG_HAS_LEADER"].ToString()=="True")
							{
								flagHasLeader=1;
							}
							else
							{
								flagHasLeader=0;
							}

							try
							{
								costKey=dr["COST_KEY"].ToString();
							}
							catch
							{
								costKey="";
							}

							try
							{
								docKey=dr["dockey"].ToString();
							}
							catch
							{
								docKey="";
							}

							try
							{
								docSeparator=dr["DOCSEPARATOR"].ToString();
							}
							catch
							{
								docSeparator="";
							}

							try
							{
								useForDocName=Convert.ToInt32(dr["USEFORDOCNAME"].ToString());
							}
							catch
							{
								useForDocName=0;
							}

							try
							{
								useForDocNumber=Convert.ToInt32(dr["USEFORDOCNUMBER"].ToString());
							}
							catch
							{
								useForDocNumber=0;
							}

							try
							{
								xmlDocKey=dr["DOC_KEY"].ToString();
							}
							catch
							{
								xmlDocKey="";
							}

							string strInsertHierarchy2="INSERT INTO CIS_CUSTOMER_HIERARCHY(ID, CUSTOMER_ID, DIVISION_ID, CUSTOMER_MEMBER_ID, PARENT_ID, TEXT_DE, SHORT_TEXT, FLAG_GROUPCHIEF, FLAG_MAINCHIEF, FLAG_LEADER, FLAG_HAS_LEADER, COST_KEY, DOCKEY, DOCSEPARATOR, USEFORDOCNAME, USEFORDOCNUMBER, DOC_KEY) VALUES(@ID, @CUSTOMER_ID, @DIVISION_ID, @CUSTOMER_MEMBER_ID, @PARENT_ID, @TEXT_DE, @SHORT_TEXT, @FLAG_GROUPCHIEF, @FLAG_MAINCHIEF, @FLAG_LEADER, @FLAG_HAS_LEADER, @COST_KEY, @DOCKEY, @DOCSEPARATOR, @USEFORDOCNAME, @USEFORDOCNUMBER, @DOC_KEY)";
							// Every child row is written through the target connection that
							// inserted the root. That connection is reopened for each row.
							SqlCommand sqlCommInsert2 = new SqlCommand(strInsertHierarchy2, sqlConInsert);
							sqlCommInsert2.Parameters.AddWithValue("@ID", id);
							sqlCommInsert2.Parameters.AddWithValue("@CUSTOMER_ID", customerID);
							sqlCommInsert2.Parameters.AddWithValue("@DIVISION_ID", divisionID);
							sqlCommInsert2.Parameters.AddWithValue("@CUSTOMER_MEMBER_ID", customerMemberID);
							sqlCommInsert2.Parameters.AddWithValue("@PARENT_ID", parentID);
							sqlCommInsert2.Parameters.AddWithValue("@TEXT_DE", textDE);
							sqlCommInsert2.Parameters.AddWithValue("@SHORT_TEXT", shortText);
							sqlCommInsert2.Parameters.AddWithValue("@FLAG_GROUPCHIEF", flagGroupChief);
							sqlCommInsert2.Parameters.AddWithValue("@FLAG_MAINCHIEF", flagMainChief);
							sqlCommInsert2.Parameters.AddWithValue("@FLAG_LEADER", flagLeader);
							sqlCommInsert2.Parameters.AddWithValue("@FLAG_HAS_LEADER", flagHasLeader);
							sqlCommInsert2.Parameters.AddWithValue("@COST_KEY", costKey);
							sqlCommInsert2.Parameters.AddWithValue("@DOCKEY", docKey);
							sqlCommInsert2.Parameters.AddWithValue("@DOCSEPARATOR", docSeparator);
							sqlCommInsert2.Parameters.AddWithValue("@USEFORDOCNAME", useForDocName);
							sqlCommInsert2.Parameters.AddWithValue("@USEFORDOCNUMBER", useForDocNumber);
							sqlCommInsert2.Parameters.AddWithValue("@DOC_KEY", xmlDocKey);
							sqlCommInsert2.Connection.Open();
							try
							{
								sqlCommInsert2.ExecuteNonQuery();
								// The status follows the last child and its subtree only.
								retStatus=0;
							}
							catch(Exception ex3)
							{
								retStatus=-1;	
							}
							sqlCommInsert2.Connection.Close();

							// The next level is entered only if the child was inserted and has a
							// positive ID. If the root has no children, the result stays 0.
							if(retStatus==0 && tempID>0)
							{
								// InsertGB's result replaces retStatus. For example, if child 20's
								// subtree returns -1 and child 21 and its subtree return 0,
								// InsertHierarchy returns 0.
								retStatus=InsertGB(tempID);
							}
						}
					}
					catch(Exception ex2)
					{
						retStatus=-1;	
					}
					// This Close runs even when the child read failed, because the catch above
					// does not rethrow.
					sqlComm.Connection.Close();
				}
			}

			return retStatus;
		}

		/// <summary>
		/// Copies the children of hierarchy row gfID from source to target, each followed one level
		/// deeper through InsertDiv. A node without children returns 0, as in InsertFB; a -1
		/// travels up through InsertHierarchy to CopyData and stops the member and role steps.
		/// </summary>
		private int InsertGB(int gfID)
		{
			int retStatus=0;
			int id=0;
			int customerID=-1;
			int divisionID=-1;
			int customerMemberID=-1;
			int parentID=-1;
			string textDE="";
			string shortText="";
			int flagGroupChief=0;
			int flagMainChief=0;
			int flagLeader=0;
			int flagHasLeader=0;
			string costKey="";
			string docKey="";
			string docSeparator="";
			int useForDocName=0;
			int useForDocNumber=0;
			string xmlDocKey="";
			int tempID=-1;

			// Unlike InsertFB, this query has no CUSTOMER_MEMBER_ID filter, so member rows hanging
			// directly under gfID are copied at this level too.
			string strQuery="SELECT * FROM CIS_CUSTOMER_HIERARCHY WHERE PARENT_ID = " + gfID + "";

			SqlConnection sqlCon=new SqlConnection(this.m_SourceCon);
			SqlCommand sqlComm = new SqlCommand(strQuery,sqlCon);
			// This Open is outside the try. A failure throws back into InsertHierarchy's child
			// loop, whose catch sets -1.
			sqlComm.Connection.Open();
			try
			{
				// This reader stays open while each row is inserted and while InsertDiv runs for
				// it, so deeper levels are read over their own source connections.
				SqlDataReader dr = sqlComm.ExecuteReader();
				while (dr.Read())
				{
					try
					{
						id=Convert.ToInt32(dr["ID"].ToString());
					}
					catch
					{
						id=-1;
					}
					// Each row's ID is passed to InsertDiv right after the row is inserted.
					tempID=id;
					try
					{
						customerID=Convert.ToInt32(dr["CUSTOMER_ID"].ToString());
					}
					catch
					{
						customerID=-1;
					}

					try
					{
						divisionID=Convert.ToInt32(dr["DIVISION_ID"].ToString());
					}
					catch
					{
						divisionID=-1;
					}

					try
					{
						customerMemberID=Convert.ToInt32(dr["CUSTOMER_MEMBER_ID"].ToString());
					}
					catch
					{
						customerMemberID=-1;
					}

					try
					{
						parentID=Convert.ToInt32(dr["PARENT_ID"].ToString());
					}
					catch
					{
						parentID=-1;
					}

					try
					{
						textDE=dr["TEXT_DE"].ToString();
					}
					catch
					{
						textDE="";
					}

					try
					{
						shortText=dr["SHORT_TEXT"].ToString();
					}
					catch
					{
						shortText="";
					}

					// A missing flag column throws to the outer catch and ends this level with -1,
					// leaving later siblings uncopied.
					if(dr["FLAG_GROUPCHIEF"].ToString()=="True")
					{
						flagGroupChief=1;
					}
					else
					{
						flagGroupChief=0;
					}

					if(dr["FLAG_MAINCHIEF"].ToString()=="True")
					{
						flagMainChief=1;
					}
					else
					{
						flagMainChief=0;
					}

					if(dr["FLAG_LEADER"].ToString()=="True")
					{
						flagLeader=1;
					}
					else
					{
						flagLeader=0;
					}

					if(dr["FLAG_HAS_LEADER"].ToString()=="True")
					{
						flagHasLeader=1;
					}
					else
					{
						flagHasLeader=0;
					}

					try
					{
						costKey=dr["COST_KEY"].ToString();
					}
					catch
					{
						costKey="";
					}

					try
					{
						docKey=dr["dockey"].ToString();
					}
					catch
					{
						docKey="";
					}

					try
					{
						docSeparator=dr["DOCSEPARATOR"].ToString();
					}
					catch
					{
						docSeparator="";
					}

					try
					{
						useForDocName=Convert.ToInt32(dr["USEFORDOCNAME"].ToString());
					}
					catch
					{
						useForDocName=0;
					}

					try
					{
						useForDocNumber=Convert.ToInt32(dr["USEFORDOCNUMBER"].ToString());
					}
					catch
					{
						useForDocNumber=0;
					}

					try
					{
						xmlDocKey=dr["DOC_KEY"].ToString();
					}
					catch
					{
						xmlDocKey="";
					}

					string strInsertHierarchy="INSERT INTO CIS_CUSTOMER_HIERARCHY(ID, CUSTOMER_ID, DIVISION_ID, CUSTOMER_MEMBER_ID, PARENT_ID, TEXT_DE, SHORT_TEXT, FLAG_GROUPCHIEF, FLAG_MAINCHIEF, FLAG_LEADER, FLAG_HAS_LEADER, COST_KEY, DOCKEY, DOCSEPARATOR, USEFORDOCNAME, USEFORDOCNUMBER, DOC_KEY) VALUES(@ID, @CUSTOMER_ID, @DIVISION_ID, @CUSTOMER_MEMBER_ID, @PARENT_ID, @TEXT_DE, @SHORT_TEXT, @FLAG_GROUPCHIEF, @FLAG_MAINCHIEF, @FLAG_LEADER, @FLAG_HAS_LEADER, @COST_KEY, @DOCKEY, @DOCSEPARATOR, @USEFORDOCNAME, @USEFORDOCNUMBER, @DOC_KEY)";
					// Each row gets its own target connection, which is opened and closed around
					// the single insert.
					SqlConnection sqlConInsert = new SqlConnection(this.m_TargetCon);
					SqlCommand sqlCommInsert = new SqlCommand(strInsertHierarchy, sqlConInsert);
					sqlCommInsert.Parameters.AddWithValue("@ID", id);
					sqlCommInsert.Parameters.AddWithValue("@CUSTOMER_ID", customerID);
					sqlCommInsert.Parameters.AddWithValue("@DIVISION_ID", divisionID);
					sqlCommInsert.Parameters.AddWithValue("@CUSTOMER_MEMBER_ID", customerMemberID);
					sqlCommInsert.Parameters.AddWithValue("@PARENT_ID", parentID);
					sqlCommInsert.Parameters.AddWithValue("@TEXT_DE", textDE);
					sqlCommInsert.Parameters.AddWithValue("@SHORT_TEXT", shortText);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_GROUPCHIEF", flagGroupChief);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_MAINCHIEF", flagMainChief);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_LEADER", flagLeader);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_HAS_LEADER", flagHasLeader);
					sqlCommInsert.Parameters.AddWithValue("@COST_KEY", costKey);
					sqlCommInsert.Parameters.AddWithValue("@DOCKEY", docKey);
					sqlCommInsert.Parameters.AddWithValue("@DOCSEPARATOR", docSeparator);
					sqlCommInsert.Parameters.AddWithValue("@USEFORDOCNAME", useForDocName);
					sqlCommInsert.Parameters.AddWithValue("@USEFORDOCNUMBER", useForDocNumber);
					sqlCommInsert.Parameters.AddWithValue("@DOC_KEY", xmlDocKey);
					sqlCommInsert.Connection.Open();
					try
					{
						sqlCommInsert.ExecuteNonQuery();
						retStatus=0;
					}
					catch(Exception ex)
					{
						retStatus=-1;	
					}
					sqlCommInsert.Connection.Close();
					// retStatus reflects only the last row and its subtree. An earlier failure is
					// hidden if a later row succeeds.
					if(retStatus==0 && tempID>0)
					{
						// The row's subtree is copied before the next sibling is read, so the walk
						// is depth first. For example, rows 30 and 31 under gfID give 30, then
						// 30's children, then 31, then 31's children.
						retStatus=InsertDiv(tempID);
					}
				}
			}
			catch(Exception ex)
			{
				retStatus=-1;	
			}
			sqlComm.Connection.Close();
			// A -1 returned here reaches InsertHierarchy, where a later child that succeeds can
			// still reset it.
			return retStatus;
		}


		/// <summary>
		/// Copies the children of hierarchy row gbID, calling InsertFB for each child read.
		/// As in InsertGB, having no children leaves the status at 0.
		/// </summary>
		private int InsertDiv(int gbID)
		{
			int retStatus=0;
			int id=0;
			int customerID=-1;
			int divisionID=-1;
			int customerMemberID=-1;
			int parentID=-1;
			string textDE="";
			string shortText="";
			int flagGroupChief=0;
			int flagMainChief=0;
			int flagLeader=0;
			int flagHasLeader=0;
			string costKey="";
			string docKey="";
			string docSeparator="";
			int useForDocName=0;
			int useForDocNumber=0;
			string xmlDocKey="";
			int tempID=-1;

			// As in InsertGB, there is no member filter, so member rows under gbID are copied at
			// this level as well.
			string strQuery="SELECT * FROM CIS_CUSTOMER_HIERARCHY WHERE PARENT_ID = " + gbID + "";

			SqlConnection sqlCon=new SqlConnection(this.m_SourceCon);
			SqlCommand sqlComm = new SqlCommand(strQuery,sqlCon);
			// This Open is outside the try. A failure propagates into InsertGB's outer catch,
			// which ends that level with -1.
			sqlComm.Connection.Open();
			try
			{
				SqlDataReader dr = sqlComm.ExecuteReader();
				while (dr.Read())
				{
					try
					{
						// An ID that cannot be read becomes -1. The row is still inserted, but
						// InsertFB is not called for it.
						id=Convert.ToInt32(dr["ID"].ToString());
					}
					catch
					{
						id=-1;
					}
					tempID=id;

					try
					{
						customerID=Convert.ToInt32(dr["CUSTOMER_ID"].ToString());
					}
					catch
					{
						customerID=-1;
					}

					try
					{
						divisionID=Convert.ToInt32(dr["DIVISION_ID"].ToString());
					}
					catch
					{
						divisionID=-1;
					}

					try
					{
						customerMemberID=Convert.ToInt32(dr["CUSTOMER_MEMBER_ID"].ToString());
					}
					catch
					{
						customerMemberID=-1;
					}

					try
					{
						parentID=Convert.ToInt32(dr["PARENT_ID"].ToString());
					}
					catch
					{
						parentID=-1;
					}

					try
					{
						textDE=dr["TEXT_DE"].ToString();
					}
					catch
					{
						textDE="";
					}

					try
					{
						shortText=dr["SHORT_TEXT"].ToString();
					}
					catch
					{
						shortText="";
					}

					// A missing flag column throws to the outer catch, ends this level with -1 and
					// leaves later siblings uncopied.
					if(dr["FLAG_GROUPCHIEF"].ToString()=="True")
					{
						flagGroupChief=1;
					}
					else
					{
						flagGroupChief=0;
					}

					if(dr["FLAG_MAINCHIEF"].ToString()=="True")
					{
						flagMainChief=1;
					}
					else
					{
						flagMainChief=0;
					}

					if(dr["FLAG_LEADER"].ToString()=="True")
					{
						flagLeader=1;
					}
					else
					{
						flagLeader=0;
					}

					if(dr["FLAG_HAS_LEADER"].ToString()=="True")
					{
						flagHasLeader=1;
					}
					else
					{
						flagHasLeader=0;
					}

					try
					{
						costKey=dr["COST_KEY"].ToString();
					}
					catch
					{
						costKey="";
					}

					try
					{
						docKey=dr["dockey"].ToString();
					}
					catch
					{
						docKey="";
					}

					try
					{
						docSeparator=dr["DOCSEPARATOR"].ToString();
					}
					catch
					{
						docSeparator="";
					}

					try
					{
						useForDocName=Convert.ToInt32(dr["USEFORDOCNAME"].ToString());
					}
					catch
					{
						useForDocName=0;
					}

					try
					{
						useForDocNumber=Convert.ToInt32(dr["USEFORDOCNUMBER"].ToString());
					}
					catch
					{
						useForDocNumber=0;
					}

					try
					{
						xmlDocKey=dr["DOC_KEY"].ToString();
					}
					catch
					{
						xmlDocKey="";
					}

					string strInsertHierarchy="INSERT INTO CIS_CUSTOMER_HIERARCHY(ID, CUSTOMER_ID, DIVISION_ID, CUSTOMER_MEMBER_ID, PARENT_ID, TEXT_DE, SHORT_TEXT, FLAG_GROUPCHIEF, FLAG_MAINCHIEF, FLAG_LEADER, FLAG_HAS_LEADER, COST_KEY, DOCKEY, DOCSEPARATOR, USEFORDOCNAME, USEFORDOCNUMBER, DOC_KEY) VALUES(@ID, @CUSTOMER_ID, @DIVISION_ID, @CUSTOMER_MEMBER_ID, @PARENT_ID, @TEXT_DE, @SHORT_TEXT, @FLAG_GROUPCHIEF, @FLAG_MAINCHIEF, @FLAG_LEADER, @FLAG_HAS_LEADER, @COST_KEY, @DOCKEY, @DOCSEPARATOR, @USEFORDOCNAME, @USEFORDOCNUMBER, @DOC_KEY)";
					SqlConnection sqlConInsert = new SqlConnection(this.m_TargetCon);
					SqlCommand sqlCommInsert = new SqlCommand(strInsertHierarchy, sqlConInsert);
					sqlCommInsert.Parameters.AddWithValue("@ID", id);
					sqlCommInsert.Parameters.AddWithValue("@CUSTOMER_ID", customerID);
					sqlCommInsert.Parameters.AddWithValue("@DIVISION_ID", divisionID);
					sqlCommInsert.Parameters.AddWithValue("@CUSTOMER_MEMBER_ID", customerMemberID);
					sqlCommInsert.Parameters.AddWithValue("@PARENT_ID", parentID);
					sqlCommInsert.Parameters.AddWithValue("@TEXT_DE", textDE);
					sqlCommInsert.Parameters.AddWithValue("@SHORT_TEXT", shortText);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_GROUPCHIEF", flagGroupChief);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_MAINCHIEF", flagMainChief);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_LEADER", flagLeader);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_HAS_LEADER", flagHasLeader);
					sqlCommInsert.Parameters.AddWithValue("@COST_KEY", costKey);
					sqlCommInsert.Parameters.AddWithValue("@DOCKEY", docKey);
					sqlCommInsert.Parameters.AddWithValue("@DOCSEPARATOR", docSeparator);
					sqlCommInsert.Parameters.AddWithValue("@USEFORDOCNAME", useForDocName);
					sqlCommInsert.Parameters.AddWithValue("@USEFORDOCNUMBER", useForDocNumber);
					sqlCommInsert.Parameters.AddWithValue("@DOC_KEY", xmlDocKey);
					sqlCommInsert.Connection.Open();
					try
					{
						sqlCommInsert.ExecuteNonQuery();
						retStatus=0;
					}
					catch(Exception ex)
					{
						retStatus=-1;	
					}
					sqlCommInsert.Connection.Close();
					if(retStatus==0 && tempID>0)
					{
						// InsertFB's result is not used, so a failure at the deepest level does not
						// change the status returned here.
						InsertFB(tempID);
					}
				}
			}
			catch(Exception ex)
			{
				retStatus=-1;	
			}
			sqlComm.Connection.Close();
			// The value returned is 0 when gbID has no children, or when the last child's insert
			// succeeded.
			return retStatus;
		}

		/// <summary>
		/// Copies the children of row divID that are not member rows (CUSTOMER_MEMBER_ID &lt; 0).
		/// This is the deepest structural level copied. Member rows are copied separately by
		/// InsertMember.
		/// </summary>
		private int InsertFB(int divID)
		{
			// Unlike the levels above, the status starts at -1. It becomes 0 for an empty level
			// through the HasRows test, and otherwise follows the last insert.
			int retStatus=-1;
			int id=0;
			int customerID=-1;
			int divisionID=-1;
			int customerMemberID=-1;
			int parentID=-1;
			string textDE="";
			string shortText="";
			int flagGroupChief=0;
			int flagMainChief=0;
			int flagLeader=0;
			int flagHasLeader=0;
			string costKey="";
			string docKey="";
			string docSeparator="";
			int useForDocName=0;
			int useForDocNumber=0;
			string xmlDocKey="";
			int tempID=-1;

			// The CUSTOMER_MEMBER_ID < 0 filter leaves member rows at this depth uncopied. Only
			// InsertMember can copy them, and only those of m_MemberID.
			string strQuery="SELECT * FROM CIS_CUSTOMER_HIERARCHY WHERE PARENT_ID = " + divID + " AND CUSTOMER_MEMBER_ID < 0";

			SqlConnection sqlCon=new SqlConnection(this.m_SourceCon);
			SqlCommand sqlComm = new SqlCommand(strQuery,sqlCon);
			// This Open is outside the try. A failure propagates into InsertDiv's outer catch and
			// gives -1 there.
			sqlComm.Connection.Open();
			try
			{
				SqlDataReader dr = sqlComm.ExecuteReader();
				// An empty level counts as success here, as in InsertGB and InsertDiv.
				if(dr.HasRows==false)
				{
					retStatus=0;
				}
				// No further level is entered from here. Rows found at this depth are inserted,
				// but their own children are not read.
				while (dr.Read())
				{
					try
					{
						id=Convert.ToInt32(dr["ID"].ToString());
					}
					catch
					{
						id=-1;
					}

					// divID is overwritten with each row's ID. It is not used again after the
					// query has been built.
					divID=id;
				
					try
					{
						customerID=Convert.ToInt32(dr["CUSTOMER_ID"].ToString());
					}
					catch
					{
						customerID=-1;
					}

					try
					{
						divisionID=Convert.ToInt32(dr["DIVISION_ID"].ToString());
					}
					catch
					{
						divisionID=-1;
					}

					try
					{
						customerMemberID=Convert.ToInt32(dr["CUSTOMER_MEMBER_ID"].ToString());
					}
					catch
					{
						customerMemberID=-1;
					}

					try
					{
						parentID=Convert.ToInt32(dr["PARENT_ID"].ToString());
					}
					catch
					{
						parentID=-1;
					}

					try
					{
						textDE=dr["TEXT_DE"].ToString();
					}
					catch
					{
						textDE="";
					}

					try
					{
						shortText=dr["SHORT_TEXT"].ToString();
					}
					catch
					{
						shortText="";
					}

					if(dr["FLAG_GROUPCHIEF"].ToString()=="True")
					{
						flagGroupChief=1;
					}
					else
					{
						flagGroupChief=0;
					}

					if(dr["FLAG_MAINCHIEF"].ToString()=="True")
					{
						flagMainChief=1;
					}
					else
					{
						flagMainChief=0;
					}

					if(dr["FLAG_LEADER"].ToString()=="True")
					{
						flagLeader=1;
					}
					else
					{
						flagLeader=0;
					}

					if(dr["FLAG_HAS_LEADER"].ToString()=="True")
					{
						flagHasLeader=1;
					}
					else
					{
						flagHasLeader=0;
					}

					try
					{
						costKey=dr["COST_KEY"].ToString();
					}
					catch
					{
						costKey="";
					}

					try
					{
						docKey=dr["dockey"].ToString();
					}
					catch
					{
						docKey="";
					}

					try
					{
						docSeparator=dr["DOCSEPARATOR"].ToString();
					}
					catch
					{
						docSeparator="";
					}

					try
					{
						useForDocName=Convert.ToInt32(dr["USEFORDOCNAME"].ToString());
					}
					catch
					{
						useForDocName=0;
					}

					try
					{
						useForDocNumber=Convert.ToInt32(dr["USEFORDOCNUMBER"].ToString());
					}
					catch
					{
						useForDocNumber=0;
					}

					try
					{
						xmlDocKey=dr["DOC_KEY"].ToString();
					}
					catch
					{
						xmlDocKey="";
					}

					string strInsertHierarchy="INSERT INTO CIS_CUSTOMER_HIERARCHY(ID, CUSTOMER_ID, DIVISION_ID, CUSTOMER_MEMBER_ID, PARENT_ID, TEXT_DE, SHORT_TEXT, FLAG_GROUPCHIEF, FLAG_MAINCHIEF, FLAG_LEADER, FLAG_HAS_LEADER, COST_KEY, DOCKEY, DOCSEPARATOR, USEFORDOCNAME, USEFORDOCNUMBER, DOC_KEY) VALUES(@ID, @CUSTOMER_ID, @DIVISION_ID, @CUSTOMER_MEMBER_ID, @PARENT_ID, @TEXT_DE, @SHORT_TEXT, @FLAG_GROUPCHIEF, @FLAG_MAINCHIEF, @FLAG_LEADER, @FLAG_HAS_LEADER, @COST_KEY, @DOCKEY, @DOCSEPARATOR, @USEFORDOCNAME, @USEFORDOCNUMBER, @DOC_KEY)";
					SqlConnection sqlConInsert = new SqlConnection(this.m_TargetCon);
					SqlCommand sqlCommInsert = new SqlCommand(strInsertHierarchy, sqlConInsert);
					sqlCommInsert.Parameters.AddWithValue("@ID", id);
					sqlCommInsert.Parameters.AddWithValue("@CUSTOMER_ID", customerID);
					sqlCommInsert.Parameters.AddWithValue("@DIVISION_ID", divisionID);
					sqlCommInsert.Parameters.AddWithValue("@CUSTOMER_MEMBER_ID", customerMemberID);
					sqlCommInsert.Parameters.AddWithValue("@PARENT_ID", parentID);
					sqlCommInsert.Parameters.AddWithValue("@TEXT_DE", textDE);
					sqlCommInsert.Parameters.AddWithValue("@SHORT_TEXT", shortText);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_GROUPCHIEF", flagGroupChief);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_MAINCHIEF", flagMainChief);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_LEADER", flagLeader);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_HAS_LEADER", flagHasLeader);
					sqlCommInsert.Parameters.AddWithValue("@COST_KEY", costKey);
					sqlCommInsert.Parameters.AddWithValue("@DOCKEY", docKey);
					sqlCommInsert.Parameters.AddWithValue("@DOCSEPARATOR", docSeparator);
					sqlCommInsert.Parameters.AddWithValue("@USEFORDOCNAME", useForDocName);
					sqlCommInsert.Parameters.AddWithValue("@USEFORDOCNUMBER", useForDocNumber);
					sqlCommInsert.Parameters.AddWithValue("@DOC_KEY", xmlDocKey);
					sqlCommInsert.Connection.Open();
					try
					{
						sqlCommInsert.ExecuteNonQuery();
						retStatus=0;
					}
					catch(Exception ex)
					{
						retStatus=-1;	
					}
					sqlCommInsert.Connection.Close();
				}
				
			}
			catch(Exception ex)
			{
				retStatus=-1;	
			}
			sqlComm.Connection.Close();
			return retStatus;
		}


		/// <summary>
		/// INSERT MEMBER BASED INFORMATION
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		private int InsertMember(int id)
		{
			// -1 at the start means that a member without hierarchy rows copies nothing at all:
			// neither member data nor logins.
			int retStatus=-1;
			int tempID=0;
			int customerID=-1;
			int divisionID=-1;
			int customerMemberID=-1;
			int parentID=-1;
			string textDE="";
			string shortText="";
			int flagGroupChief=0;
			int flagMainChief=0;
			int flagLeader=0;
			int flagHasLeader=0;
			string costKey="";
			string docKey="";
			string docSeparator="";
			int useForDocName=0;
			int useForDocNumber=0;
			string xmlDocKey="";

			// The query is not limited to m_CustomerID. Every hierarchy row that points at this
			// member is copied, whatever customer it belongs to.
			string strQuery="SELECT * FROM CIS_CUSTOMER_HIERARCHY WHERE CUSTOMER_MEMBER_ID = " + id + "";

			SqlConnection sqlCon=new SqlConnection(this.m_SourceCon);
			SqlCommand sqlComm = new SqlCommand(strQuery,sqlCon);
			sqlComm.Connection.Open();
			try
			{
				SqlDataReader dr = sqlComm.ExecuteReader();
				while (dr.Read())
				{
					try
					{
						// tempID is the hierarchy row's own ID. id stays the member ID that
						// selected the row.
						tempID=Convert.ToInt32(dr["ID"].ToString());
					}
					catch
					{
						tempID=-1;
					}

					try
					{
						customerID=Convert.ToInt32(dr["CUSTOMER_ID"].ToString());
					}
					catch
					{
						customerID=-1;
					}

					try
					{
						divisionID=Convert.ToInt32(dr["DIVISION_ID"].ToString());
					}
					catch
					{
						divisionID=-1;
					}

					try
					{
						customerMemberID=Convert.ToInt32(dr["CUSTOMER_MEMBER_ID"].ToString());
					}
					catch
					{
						customerMemberID=-1;
					}

					try
					{
						parentID=Convert.ToInt32(dr["PARENT_ID"].ToString());
					}
					catch
					{
						parentID=-1;
					}

					try
					{
						textDE=dr["TEXT_DE"].ToString();
					}
					catch
					{
						textDE="";
					}

					try
					{
						shortText=dr["SHORT_TEXT"].ToString();
					}
					catch
					{
						shortText="";
					}

					// A missing flag column throws to the outer catch, so the method returns -1
					// and neither member data nor logins are copied.
					if(dr["FLAG_GROUPCHIEF"].ToString()=="True")
					{
						flagGroupChief=1;
					}
					else
					{
						flagGroupChief=0;
					}

					if(dr["FLAG_MAINCHIEF"].ToString()=="True")
					{
						flagMainChief=1;
					}
					else
					{
						flagMainChief=0;
					}

					if(dr["FLAG_LEADER"].ToString()=="True")
					{
						flagLeader=1;
					}
					else
					{
						flagLeader=0;
					}

					if(dr["FLAG_HAS_LEADER"].ToString()=="True")
					{
						flagHasLeader=1;
					}
					else
					{
						flagHasLeader=0;
					}

					try
					{
						costKey=dr["COST_KEY"].ToString();
					}
					catch
					{
						costKey="";
					}

					try
					{
						docKey=dr["dockey"].ToString();
					}
					catch
					{
						docKey="";
					}

					try
					{
						docSeparator=dr["DOCSEPARATOR"].ToString();
					}
					catch
					{
						docSeparator="";
					}

					try
					{
						useForDocName=Convert.ToInt32(dr["USEFORDOCNAME"].ToString());
					}
					catch
					{
						useForDocName=0;
					}

					try
					{
						useForDocNumber=Convert.ToInt32(dr["USEFORDOCNUMBER"].ToString());
					}
					catch
					{
						useForDocNumber=0;
					}

					try
					{
						xmlDocKey=dr["DOC_KEY"].ToString();
					}
					catch
					{
						xmlDocKey="";
					}


					string strInsertHierarchy="INSERT INTO CIS_CUSTOMER_HIERARCHY(ID, CUSTOMER_ID, DIVISION_ID, CUSTOMER_MEMBER_ID, PARENT_ID, TEXT_DE, SHORT_TEXT, FLAG_GROUPCHIEF, FLAG_MAINCHIEF, FLAG_LEADER, FLAG_HAS_LEADER, COST_KEY, DOCKEY, DOCSEPARATOR, USEFORDOCNAME, USEFORDOCNUMBER, DOC_KEY) VALUES(@ID, @CUSTOMER_ID, @DIVISION_ID, @CUSTOMER_MEMBER_ID, @PARENT_ID, @TEXT_DE, @SHORT_TEXT, @FLAG_GROUPCHIEF, @FLAG_MAINCHIEF, @FLAG_LEADER, @FLAG_HAS_LEADER, @COST_KEY, @DOCKEY, @DOCSEPARATOR, @USEFORDOCNAME, @USEFORDOCNUMBER, @DOC_KEY)";
					SqlConnection sqlConInsert = new SqlConnection(this.m_TargetCon);
					SqlCommand sqlCommInsert = new SqlCommand(strInsertHierarchy, sqlConInsert);
					sqlCommInsert.Parameters.AddWithValue("@ID", tempID);
					sqlCommInsert.Parameters.AddWithValue("@CUSTOMER_ID", customerID);
					sqlCommInsert.Parameters.AddWithValue("@DIVISION_ID", divisionID);
					sqlCommInsert.Parameters.AddWithValue("@CUSTOMER_MEMBER_ID", customerMemberID);
					sqlCommInsert.Parameters.AddWithValue("@PARENT_ID", parentID);
					sqlCommInsert.Parameters.AddWithValue("@TEXT_DE", textDE);
					sqlCommInsert.Parameters.AddWithValue("@SHORT_TEXT", shortText);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_GROUPCHIEF", flagGroupChief);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_MAINCHIEF", flagMainChief);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_LEADER", flagLeader);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_HAS_LEADER", flagHasLeader);
					sqlCommInsert.Parameters.AddWithValue("@COST_KEY", costKey);
					sqlCommInsert.Parameters.AddWithValue("@DOCKEY", docKey);
					sqlCommInsert.Parameters.AddWithValue("@DOCSEPARATOR", docSeparator);
					sqlCommInsert.Parameters.AddWithValue("@USEFORDOCNAME", useForDocName);
					sqlCommInsert.Parameters.AddWithValue("@USEFORDOCNUMBER", useForDocNumber);
					sqlCommInsert.Parameters.AddWithValue("@DOC_KEY", xmlDocKey);
					sqlCommInsert.Connection.Open();
					try
					{
						// If InsertGB or InsertDiv already copied one of these rows, this insert
						// repeats its ID. If the target refuses it, retStatus becomes -1 for that
						// row.
						sqlCommInsert.ExecuteNonQuery();
						retStatus=0;
					}
					catch(Exception ex)
					{
						retStatus=-1;	
					}
					sqlCommInsert.Connection.Close();
				}
				// The member record is copied only if the last hierarchy insert succeeded.
				// customerMemberID is taken from the last row read.
				if(retStatus==0 && customerMemberID>0)
				{
					// The result of InsertMemberData is not used. A failed member insert leaves
					// this method's status unchanged.
					InsertMemberData(customerMemberID);
					// InsertSiteLogin runs even if InsertMemberData failed, and its result is also
					// discarded. For example, member 42 with rows 100 and 101 inserted gives
					// customerMemberID 42, so member 42's data and logins are copied.
					InsertSiteLogin(customerMemberID);
				}
			}
			catch(Exception ex)
			{
				retStatus=-1;
			}
			sqlComm.Connection.Close();
			return retStatus;
		
		}

		/// <summary>
		/// Reads one member row from the source and inserts it into the target with the same ID.
		/// The status becomes 0 only once a row has been read, so a missing member means no insert
		/// and a return of -1.
		/// </summary>
		private int InsertMemberData(int memberID)
		{
			int retStatus=-1;
			int id=0;
			int cusID=0;
			string division="";
			string firstName="";
			string surName="";
			string eMail="";
			string uid="";
			string pwd="";
			string memberState="";
			string bildpath="";
			string gender="";
			string title="";
			string rank="";
			string notice="";
			string phone="";
			string mobile="";
			string fax="";

			int flagCard=0;
			int isVerify=0;
			string room="";
			string etage="";
			string building="";
			int customerNo=0;
			// As with the customer dates, the fallback is today at midnight, so an empty BIRTHDATE
			// is stored as the date of the run.
			DateTime birthday=Convert.ToDateTime("00:00:00");
			string career="";
			string internet="";
			string jobTitle="";
			string title2="";
			string editor="";
			string hobby="";
			string substitute="";
			string secretary="";
			string phonePrivate="";
			int isDelete=0;
			string verbleib="";
			string internalPosition="";
			DateTime upDate=Convert.ToDateTime("00:00:00");
			string locationText="";
			int divisionID=0;
			int roomId=0;
			int iNoMail=0;
			int eventState=0;
			int cardCount=0;

			// Only the ID is filtered. The member is copied with its own CUSTOMER_ID from the
			// source, and that value is not compared with m_CustomerID.
			string strQuery="SELECT * FROM CIS_CUSTOMER_MEMBER WHERE ID = " + memberID + "";

			SqlConnection sqlCon=new SqlConnection(this.m_SourceCon);
			SqlCommand sqlComm = new SqlCommand(strQuery,sqlCon);
			sqlComm.Connection.Open();
			try
			{
				// The reader only fills the locals. The insert runs after the source connection is
				// closed, so only one connection is open at a time in this method.
				SqlDataReader dr = sqlComm.ExecuteReader();
				while (dr.Read())
				{
					try
					{
						// For any row this query returns, ID equals memberID. It is still read
						// from the row, and a value that cannot be read would be inserted as -1.
						id=Convert.ToInt32(dr["ID"].ToString());
					}
					catch
					{
						id=-1;
					}

					try
					{
						cusID=Convert.ToInt32(dr["CUSTOMER_ID"].ToString());
					}
					catch
					{
						cusID=-1;
					}

					try
					{
						division=dr["DIVISION"].ToString();
					}
					catch
					{
						division="";
					}

					try
					{
						firstName=dr["FIRSTNAME"].ToString();
					}
					catch
					{
						firstName="";
					}

					try
					{
						surName=dr["SURNAME"].ToString();
					}
					catch
					{
						surName="";
					}

					try
					{
						phone=dr["PHONE"].ToString();
					}
					catch
					{
						phone="";
					}

					try
					{
						mobile=dr["MOBILE"].ToString();
					}
					catch
					{
						mobile="";
					}

					try
					{
						fax=dr["FAX"].ToString();
					}
					catch
					{
						fax="";
					}

					try
					{
						eMail=dr["EMAIL"].ToString();
					}
					catch
					{
						eMail="";
					}

					try
					{
						gender=dr["GENDER"].ToString();
					}
					catch
					{
						gender="";
					}

					try
					{
						title=dr["TITLE"].ToString();
					}
					catch
					{
						title="";
					}

					try
					{
						rank=dr["RANK"].ToString();
					}
					catch
					{
						rank="";
					}

					try
					{
						notice=dr["NOTICE"].ToString();
					}
					catch
					{
						notice="";
					}

					try
					{
						// UID and PWD are copied in their text form, unchanged, like the other
						// text columns.
						uid=dr["UID"].ToString();
					}
					catch
					{
						uid="";
					}

					try
					{
						pwd=dr["PWD"].ToString();
					}
					catch
					{
						pwd="";
					}

					// A missing flag column throws to the outer catch. The status stays -1 and no
					// member row is inserted.
					if(dr["ISVERIFY"].ToString()=="True")
					{
						isVerify=1;
					}
					else
					{
						isVerify=0;
					}

					try
					{
						room=dr["ROOM"].ToString();
					}
					catch
					{
						room="";
					}

					try
					{
						etage=dr["ETAGE"].ToString();
					}
					catch
					{
						etage="";
					}

					try
					{
						building=dr["BUILDING"].ToString();
					}
					catch
					{
						building="";
					}

					try
					{
						customerNo=Convert.ToInt32(dr["CUSTOMER_NO"].ToString());
					}
					catch
					{
						customerNo=0;
					}

					try
					{
						birthday=Convert.ToDateTime(dr["BIRTHDATE"].ToString());
					}
					catch
					{
						birthday=Convert.ToDateTime("00:00:00");
					}

					try
					{
						career=dr["CAREER"].ToString();
					}
					catch
					{
						career="";
					}

					if(dr["FLAG_CARD"].ToString()=="True")
					{
						flagCard=1;
					}
					else
					{
						flagCard=0;
					}

					try
					{
						internet=dr["INTERNET"].ToString();
					}
					catch
					{
						internet="";
					}

					try
					{
						// The source column JOB is kept in jobTitle and written back to JOB. The
						// names differ only on the C# side.
						jobTitle=dr["JOB"].ToString();
					}
					catch
					{
						jobTitle="";
					}

					try
					{
						title2=dr["TITLE2"].ToString();
					}
					catch
					{
						title2="";
					}

					try
					{
						editor=dr["EDITOR"].ToString();
					}
					catch
					{
						editor="";
					}

					try
					{
						memberState=dr["MEMBER_STATE"].ToString();
					}
					catch
					{
						memberState="";
					}

					try
					{
						hobby=dr["HOBBY"].ToString();
					}
					catch
					{
						hobby="";
					}

					try
					{
						substitute=dr["SUBSTITUTE"].ToString();
					}
					catch
					{
						substitute="";
					}

					try
					{
						secretary=dr["SECRETARY"].ToString();
					}
					catch
					{
						secretary="";
					}

					try
					{
						phonePrivate=dr["PHONE_PRIVATE"].ToString();
					}
					catch
					{
						phonePrivate="";
					}

					if(dr["FLAG_DELETE"].ToString()=="True")
					{
						isDelete=1;
					}
					else
					{
						isDelete=0;
					}

					try
					{
						verbleib=dr["VERBLEIB"].ToString();
					}
					catch
					{
						verbleib="";
					}

					try
					{
						internalPosition=dr["INTPOSITION"].ToString();
					}
					catch
					{
						internalPosition="";
					}

					try
					{
						upDate=Convert.ToDateTime(dr["UP_DATE"].ToString());
					}
					catch
					{
						upDate=Convert.ToDateTime("00:00:00");
					}

					try
					{
						locationText=dr["LOCATION_TEXT"].ToString();
					}
					catch
					{
						locationText="";
					}

					try
					{
						divisionID=Convert.ToInt32(dr["DIVISION_ID"].ToString());
					}
					catch
					{
						divisionID=0;
					}

					try
					{
						roomId=Convert.ToInt32(dr["ROOM_ID"].ToString());
					}
					catch
					{
						roomId=0;
					}

					if(dr["FLAG_NOMAIL"].ToString()=="True")
					{
						iNoMail=1;
					}
					else
					{
						iNoMail=0;
					}

					try
					{
						eventState=Convert.ToInt32(dr["EVENT_STATE"].ToString());
					}
					catch
					{
						eventState=0;
					}

					try
					{
						cardCount=Convert.ToInt32(dr["CARD_COUNT"].ToString());
					}
					catch
					{
						cardCount=0;
					}

					

					// This marks that at least one row was read. It is what allows the insert
					// below.
					retStatus=0;
				}
			}
			catch(Exception ex)
			{
				retStatus=-1;
			}
			sqlComm.Connection.Close();

			if(retStatus==0)
			{
				// As with the customer insert, the column list and the parameters must match one
				// to one and in order.
				string strInsertMember="INSERT INTO CIS_CUSTOMER_MEMBER(ID, CUSTOMER_ID, DIVISION, FIRSTNAME, SURNAME, PHONE, MOBILE, FAX, EMAIL, GENDER, TITLE, RANK, NOTICE, UID, PWD, ISVERIFY, ROOM, ETAGE, BUILDING, CUSTOMER_NO, BIRTHDATE, CAREER, FLAG_CARD, INTERNET, JOB, TITLE2, EDITOR, MEMBER_STATE, HOBBY, SUBSTITUTE, SECRETARY, PHONE_PRIVATE, FLAG_DELETE, VERBLEIB, INTPOSITION, UP_DATE, LOCATION_TEXT, DIVISION_ID, ROOM_ID, FLAG_NOMAIL, EVENT_STATE, CARD_COUNT) VALUES(@ID, @CUSTOMER_ID, @DIVISION, @FIRSTNAME, @SURNAME, @PHONE, @MOBILE, @FAX, @EMAIL, @GENDER, @TITLE, @RANK, @NOTICE, @UID, @PWD, @ISVERIFY, @ROOM, @ETAGE, @BUILDING, @CUSTOMER_NO, @BIRTHDATE, @CAREER, @FLAG_CARD, @INTERNET, @JOB, @TITLE2, @EDITOR, @MEMBER_STATE, @HOBBY, @SUBSTITUTE, @SECRETARY, @PHONE_PRIVATE, @FLAG_DELETE, @VERBLEIB, @INTPOSITION, @UP_DATE, @LOCATION_TEXT, @DIVISION_ID, @ROOM_ID, @FLAG_NOMAIL, @EVENT_STATE, @CARD_COUNT)";
				SqlConnection sqlConInsert = new SqlConnection(this.m_TargetCon);
				SqlCommand sqlCommInsert = new SqlCommand(strInsertMember, sqlConInsert);
				sqlCommInsert.Parameters.AddWithValue("@ID", id);
				sqlCommInsert.Parameters.AddWithValue("@CUSTOMER_ID", cusID);
				sqlCommInsert.Parameters.AddWithValue("@DIVISION", division);
				sqlCommInsert.Parameters.AddWithValue("@FIRSTNAME", firstName);
				sqlCommInsert.Parameters.AddWithValue("@SURNAME", surName);
				sqlCommInsert.Parameters.AddWithValue("@PHONE", phone);
				sqlCommInsert.Parameters.AddWithValue("@MOBILE", mobile);
				sqlCommInsert.Parameters.AddWithValue("@FAX", fax);
				sqlCommInsert.Parameters.AddWithValue("@EMAIL", eMail);
				sqlCommInsert.Parameters.AddWithValue("@GENDER", gender);
				sqlCommInsert.Parameters.AddWithValue("@TITLE", title);
				sqlCommInsert.Parameters.AddWithValue("@RANK", rank);
				sqlCommInsert.Parameters.AddWithValue("@NOTICE", notice);
				sqlCommInsert.Parameters.AddWithValue("@UID", uid);
				sqlCommInsert.Parameters.AddWithValue("@PWD", pwd);
				sqlCommInsert.Parameters.AddWithValue("@ISVERIFY", isVerify);
				sqlCommInsert.Parameters.AddWithValue("@ROOM", room);
				sqlCommInsert.Parameters.AddWithValue("@ETAGE", etage);
				sqlCommInsert.Parameters.AddWithValue("@BUILDING", building);
				sqlCommInsert.Parameters.AddWithValue("@CUSTOMER_NO", customerNo);
				sqlCommInsert.Parameters.AddWithValue("@BIRTHDATE", birthday);
				sqlCommInsert.Parameters.AddWithValue("@CAREER", career);
				sqlCommInsert.Parameters.AddWithValue("@FLAG_CARD", flagCard);
				sqlCommInsert.Parameters.AddWithValue("@INTERNET", internet);
				sqlCommInsert.Parameters.AddWithValue("@JOB", jobTitle);
				sqlCommInsert.Parameters.AddWithValue("@TITLE2", title2);
				sqlCommInsert.Parameters.AddWithValue("@EDITOR", editor);
				sqlCommInsert.Parameters.AddWithValue("@MEMBER_STATE", memberState);
				sqlCommInsert.Parameters.AddWithValue("@HOBBY", hobby);
				sqlCommInsert.Parameters.AddWithValue("@SUBSTITUTE", substitute);
				sqlCommInsert.Parameters.AddWithValue("@SECRETARY", secretary);
				sqlCommInsert.Parameters.AddWithValue("@PHONE_PRIVATE", phonePrivate);
				sqlCommInsert.Parameters.AddWithValue("@FLAG_DELETE", isDelete);
				sqlCommInsert.Parameters.AddWithValue("@VERBLEIB", verbleib);
				sqlCommInsert.Parameters.AddWithValue("@INTPOSITION", internalPosition);
				sqlCommInsert.Parameters.AddWithValue("@UP_DATE", upDate);
				sqlCommInsert.Parameters.AddWithValue("@LOCATION_TEXT", locationText);
				sqlCommInsert.Parameters.AddWithValue("@DIVISION_ID", divisionID);
				sqlCommInsert.Parameters.AddWithValue("@ROOM_ID", roomId);
				sqlCommInsert.Parameters.AddWithValue("@FLAG_NOMAIL", iNoMail);
				sqlCommInsert.Parameters.AddWithValue("@EVENT_STATE", eventState);
				sqlCommInsert.Parameters.AddWithValue("@CARD_COUNT", cardCount);
				// This Open is outside the try. A failure throws into InsertMember's catch, which
				// skips InsertSiteLogin and returns -1; CopyData ignores that value.
				sqlCommInsert.Connection.Open();
				try
				{
					sqlCommInsert.ExecuteNonQuery();
					retStatus=0;
				}
				catch(Exception ex)
				{
					retStatus=-1;	
				}
				sqlCommInsert.Connection.Close();

			}

			// 0 means the row was read and inserted. -1 means there was no row, the read failed,
			// or the target refused the insert.
			return retStatus;
		}

		/// <summary>
		/// Copies all login rows of a member from CIS_SITE_LOGIN. Each row is inserted as soon as
		/// it has been read, and retStatus reflects the last row. With no rows the method returns
		/// -1.
		/// </summary>
		private int InsertSiteLogin(int memberID)
		{
			int retStatus=-1;
			int id=0;
			int customerMemberID=0;
			string userName="";
			string password="";
			string company="";
			string trade="";
			string firstName="";
			string surName="";
			string title="";
			string rank="";
			string division="";
			string address="";
			string zip="";
			string city="";
			string phone="";
			string mobile="";
			string fax="";
			string eMail="";
			string internet="";
			DateTime entryDate=Convert.ToDateTime("00:00:00");
			int flagConfirmed=0;
			int flagAdmin=0;
			int flagRead=0;
			int flagWrite=0;
			int flagDelete=0;
			int flagNew=0;
			int flagSupport=0;
			int flagCustomer=0;
			int flagOwner=0;
			string areaNo="";
			int flagIsLogin=0;
			int elfNo=0;
			int personalNo=0;
			string backColor="";
			string foreColor="";
			string userPath="";
			int fileCount=0;
			int alarmCount=0;

			// All login rows of the member are read. Each one becomes its own target row and keeps
			// its source ID.
			string strQuery="SELECT * FROM CIS_SITE_LOGIN WHERE CUSTOMER_MEMBER_ID = " + memberID + "";
			SqlConnection sqlCon=new SqlConnection(this.m_SourceCon);
			SqlCommand sqlComm = new SqlCommand(strQuery,sqlCon);
			// This Open is outside the try. A failure propagates into InsertMember's catch.
			sqlComm.Connection.Open();
			try
			{
				// Each row is inserted while this reader is still open, through a new target
				// connection for each row.
				SqlDataReader dr = sqlComm.ExecuteReader();
				while (dr.Read())
				{
					try
					{
						id=Convert.ToInt32(dr["ID"].ToString());
					}
					catch
					{
						id=-1;
					}

					try
					{
						customerMemberID=Convert.ToInt32(dr["CUSTOMER_MEMBER_ID"].ToString());
					}
					catch
					{
						customerMemberID=-1;
					}

					try
					{
						// The columns of this table use mixed case. The insert below names the
						// same columns, so each value goes back where it came from.
						userName=dr["UserName"].ToString();
					}
					catch
					{
						userName="";
					}

					try
					{
						password=dr["Password"].ToString();
					}
					catch
					{
						password="";
					}

					try
					{
						company=dr["Company"].ToString();
					}
					catch
					{
						company="";
					}

					try
					{
						trade=dr["Trade"].ToString();
					}
					catch
					{
						trade="";
					}

					try
					{
						// The source column Name is kept in firstName and written back to Name.
						firstName=dr["Name"].ToString();
					}
					catch
					{
						firstName="";
					}

					try
					{
						surName=dr["Surname"].ToString();
					}
					catch
					{
						surName="";
					}

					try
					{
						title=dr["Title"].ToString();
					}
					catch
					{
						title="";
					}

					try
					{
						rank=dr["Rank"].ToString();
					}
					catch
					{
						rank="";
					}

					try
					{
						division=dr["Division"].ToString();
					}
					catch
					{
						division="";
					}

					try
					{
						address=dr["Address"].ToString();
					}
					catch
					{
						address="";
					}

					try
					{
						zip=dr["Zip"].ToString();
					}
					catch
					{
						zip="";
					}

					try
					{
						city=dr["City"].ToString();
					}
					catch
					{
						city="";
					}

					try
					{
						phone=dr["Phone"].ToString();
					}
					catch
					{
						phone="";
					}

					try
					{
						mobile=dr["Mobile"].ToString();
					}
					catch
					{
						mobile="";
					}

					try
					{
						fax=dr["Fax"].ToString();
					}
					catch
					{
						fax="";
					}

					try
					{
						eMail=dr["Email"].ToString();
					}
					catch
					{
						eMail="";
					}

					try
					{
						internet=dr["Internet"].ToString();
					}
					catch
					{
						internet="";
					}

					try
					{
						entryDate=Convert.ToDateTime(dr["EntryDate"].ToString());
					}
					catch
					{
						entryDate=Convert.ToDateTime("00:00:00");
					}

					// The flag reads are outside any small try. A missing flag column throws to
					// the outer catch, giving -1 and leaving the remaining login rows uncopied.
					if(dr["Flag_Confirmed"].ToString()=="True")
					{
						flagConfirmed=1;
					}
					else
					{
						flagConfirmed=0;
					}

					if(dr["FLAG_ADMIN"].ToString()=="True")
					{
						flagAdmin=1;
					}
					else
					{
						flagAdmin=0;
					}

					if(dr["FLAG_READ"].ToString()=="True")
					{
						flagRead=1;
					}
					else
					{
						flagRead=0;
					}

					if(dr["FLAG_WRITE"].ToString()=="True")
					{
						flagWrite=1;
					}
					else
					{
						flagWrite=0;
					}

					if(dr["FLAG_DELETE"].ToString()=="True")
					{
						flagDelete=1;
					}
					else
					{
						flagDelete=0;
					}

					if(dr["FLAG_NEW"].ToString()=="True")
					{
						flagNew=1;
					}
					else
					{
						flagNew=0;
					}

					if(dr["FLAG_SUPPORT"].ToString()=="True")
					{
						flagSupport=1;
					}
					else
					{
						flagSupport=0;
					}

					if(dr["FLAG_CUSTOMER"].ToString()=="True")
					{
						flagCustomer=1;
					}
					else
					{
						flagCustomer=0;
					}

					if(dr["FLAG_OWNER"].ToString()=="True")
					{
						flagOwner=1;
					}
					else
					{
						flagOwner=0;
					}

					try
					{
						areaNo=dr["AREA_NO"].ToString();
					}
					catch
					{
						areaNo="";
					}

					if(dr["FLAG_ISLOGIN"].ToString()=="True")
					{
						flagIsLogin=1;
					}
					else
					{
						flagIsLogin=0;
					}

					try
					{
						// The column is ELV_NO. The local name differs, but the same column is
						// read and written.
						elfNo=Convert.ToInt32(dr["ELV_NO"].ToString());
					}
					catch
					{
						elfNo=0;
					}

					try
					{
						personalNo=Convert.ToInt32(dr["PERSONAL_NO"].ToString());
					}
					catch
					{
						personalNo=0;
					}

					try
					{
						backColor=dr["BackColor"].ToString();
					}
					catch
					{
						backColor="";
					}

					try
					{
						foreColor=dr["ForeColor"].ToString();
					}
					catch
					{
						foreColor="";
					}

					try
					{
						userPath=dr["USER_PATH"].ToString();
					}
					catch
					{
						userPath="";
					}

					try
					{
						fileCount=Convert.ToInt32(dr["FILE_COUNT"].ToString());
					}
					catch
					{
						fileCount=0;
					}

					try
					{
						alarmCount=Convert.ToInt32(dr["ALARM_COUNT"].ToString());
					}
					catch
					{
						alarmCount=0;
					}

					
					// Setting 0 before the insert means that a row which has been read counts as
					// success until its insert fails.
					retStatus=0;

					// As with the other inserts, the column list and the parameters must match one
					// to one and in order.
					string strInsertSite="INSERT INTO CIS_SITE_LOGIN(ID, CUSTOMER_MEMBER_ID, UserName, Password, Company, Trade, Name, Surname, Title, Rank, Division, Address, Zip, City, Phone, Mobile, Fax, Email, Internet, EntryDate, Flag_Confirmed, FLAG_ADMIN, FLAG_READ, FLAG_WRITE, FLAG_DELETE, FLAG_NEW, FLAG_SUPPORT, FLAG_CUSTOMER, FLAG_OWNER, AREA_NO, FLAG_ISLOGIN, ELV_NO, PERSONAL_NO, BackColor, ForeColor, USER_PATH, FILE_COUNT, ALARM_COUNT) VALUES(@ID, @CUSTOMER_MEMBER_ID, @UserName, @Password, @Company, @Trade, @Name, @Surname, @Title, @Rank, @Division, @Address, @Zip, @City, @Phone, @Mobile, @Fax, @Email, @Internet, @EntryDate, @Flag_Confirmed, @FLAG_ADMIN, @FLAG_READ, @FLAG_WRITE, @FLAG_DELETE, @FLAG_NEW, @FLAG_SUPPORT, @FLAG_CUSTOMER, @FLAG_OWNER, @AREA_NO, @FLAG_ISLOGIN, @ELV_NO, @PERSONAL_NO, @BackColor, @ForeColor, @USER_PATH, @FILE_COUNT, @ALARM_COUNT)";
					SqlConnection sqlConInsert = new SqlConnection(this.m_TargetCon);
					SqlCommand sqlCommInsert = new SqlCommand(strInsertSite, sqlConInsert);
					sqlCommInsert.Parameters.AddWithValue("@ID", id);
					sqlCommInsert.Parameters.AddWithValue("@CUSTOMER_MEMBER_ID", customerMemberID);
					sqlCommInsert.Parameters.AddWithValue("@UserName", userName);
					sqlCommInsert.Parameters.AddWithValue("@Password", password);
					sqlCommInsert.Parameters.AddWithValue("@Company", company);
					sqlCommInsert.Parameters.AddWithValue("@Trade", trade);
					sqlCommInsert.Parameters.AddWithValue("@Name", firstName);
					sqlCommInsert.Parameters.AddWithValue("@Surname", surName);
					sqlCommInsert.Parameters.AddWithValue("@Title", title);
					sqlCommInsert.Parameters.AddWithValue("@Rank", rank);
					sqlCommInsert.Parameters.AddWithValue("@Division", division);
					sqlCommInsert.Parameters.AddWithValue("@Address", address);
					sqlCommInsert.Parameters.AddWithValue("@Zip", zip);
					sqlCommInsert.Parameters.AddWithValue("@City", city);
					sqlCommInsert.Parameters.AddWithValue("@Phone", phone);
					sqlCommInsert.Parameters.AddWithValue("@Mobile", mobile);
					sqlCommInsert.Parameters.AddWithValue("@Fax", fax);
					sqlCommInsert.Parameters.AddWithValue("@Email", eMail);
					sqlCommInsert.Parameters.AddWithValue("@Internet", internet);
					sqlCommInsert.Parameters.AddWithValue("@EntryDate", entryDate);
					sqlCommInsert.Parameters.AddWithValue("@Flag_Confirmed", flagConfirmed);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_ADMIN", flagAdmin);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_READ", flagRead);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_WRITE", flagWrite);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_DELETE", flagDelete);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_NEW", flagNew);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_SUPPORT", flagSupport);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_CUSTOMER", flagCustomer);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_OWNER", flagOwner);
					sqlCommInsert.Parameters.AddWithValue("@AREA_NO", areaNo);
					sqlCommInsert.Parameters.AddWithValue("@FLAG_ISLOGIN", flagIsLogin);
					sqlCommInsert.Parameters.AddWithValue("@ELV_NO", elfNo);
					sqlCommInsert.Parameters.AddWithValue("@PERSONAL_NO", personalNo);
					sqlCommInsert.Parameters.AddWithValue("@BackColor", backColor);
					sqlCommInsert.Parameters.AddWithValue("@ForeColor", foreColor);
					sqlCommInsert.Parameters.AddWithValue("@USER_PATH", userPath);
					sqlCommInsert.Parameters.AddWithValue("@FILE_COUNT", fileCount);
					sqlCommInsert.Parameters.AddWithValue("@ALARM_COUNT", alarmCount);
					sqlCommInsert.Connection.Open();
					try
					{
						sqlCommInsert.ExecuteNonQuery();
						retStatus=0;
					}
					catch(Exception ex)
					{
						retStatus=-1;	
					}
					sqlCommInsert.Connection.Close();
				}
			}
			catch(Exception ex)
			{
				retStatus=-1;
			}
			sqlComm.Connection.Close();
			return retStatus;
		}


		/// <summary>
		/// Copies the customer's roles from the source that are not yet in the target. For each
		/// newly copied role it adds the member's assignment and the role's permissions. Only a
		/// failure of the outer role query gives -1. Failures of individual inserts are ignored.
		/// </summary>
		private int InsertRoles(int customerID,int memberID)
		{
			// The status starts at 0, so a customer without roles reports success.
			int retStatus=0;
			int id=0;
			int cusID=0;
			int projectID=0;
			string roleName="";
			string xmlQuery="";
			bool exist=false;
			
			// Roles are chosen by customerID, but every role copied is assigned to the single
			// memberID passed in.
			string strQuery="SELECT * FROM ADM_ROLES WHERE CUSTOMER_ID = " + customerID + "";
			SqlConnection sqlCon=new SqlConnection(this.m_SourceCon);
			SqlCommand sqlComm = new SqlCommand(strQuery,sqlCon);
			// This Open is outside the try, so a failure leaves InsertRoles and CopyData as an
			// exception, and the finally below does not run for it.
			sqlComm.Connection.Open();

			try
			{
				SqlDataReader dr = sqlComm.ExecuteReader();
				while (dr.Read())
				{
					//Insert user roles

					try
					{
						id=Convert.ToInt32(dr["ID"].ToString());
					}
					catch
					{
						id=-1;
					}

					// exist is only refreshed for positive IDs. For a non-positive ID it keeps the
					// previous value, but the id>0 test below rejects that row anyway.
					if(id>0)
					{
						// CheckTargetRole opens a separate target connection while this reader
						// keeps the source connection busy.
						exist=CheckTargetRole(id);
					}

					try
					{
						cusID=Convert.ToInt32(dr["CUSTOMER_ID"].ToString());
					}
					catch
					{
						cusID=-1;
					}

					try
					{
						projectID=Convert.ToInt32(dr["PROJECT_ID"].ToString());
					}
					catch
					{
						projectID=-1;
					}

					try
					{
						roleName=dr["ROLE_NAME"].ToString();
					}
					catch
					{
						roleName="";
					}

					try
					{
						xmlQuery=dr["XML_QUERYS"].ToString();
					}
					catch
					{
						xmlQuery="";
					}

					

					
					// A role that already exists in the target is skipped together with its
					// assignment and permissions. A repeated run therefore adds nothing for that
					// role, even if permissions are missing in the target.
					if(id>0 && cusID>0 && exist==false)
					{
						string strInsert="INSERT INTO ADM_ROLES(ID, CUSTOMER_ID, PROJECT_ID, ROLE_NAME, XML_QUERYS) VALUES(@ID, @CUSTOMER_ID, @PROJECT_ID, @ROLE_NAME, @XML_QUERYS)";

						SqlConnection sqlCon2=new SqlConnection(m_TargetCon);
						SqlCommand sqlComm2 = new SqlCommand(strInsert,sqlCon2);
						sqlComm2.Parameters.AddWithValue("@ID", id);
						sqlComm2.Parameters.AddWithValue("@CUSTOMER_ID", cusID);
						sqlComm2.Parameters.AddWithValue("@PROJECT_ID", projectID);
						sqlComm2.Parameters.AddWithValue("@ROLE_NAME", roleName);
						sqlComm2.Parameters.AddWithValue("@XML_QUERYS", xmlQuery);
						sqlComm2.Connection.Open();
						try
						{
							// A failed role insert is ignored. The assignment and the permissions
							// below are still attempted.
							sqlComm2.ExecuteNonQuery();
						}
						catch
						{

						}
						sqlComm2.Connection.Close();
						exist=false;

						//Check role assign
						exist=CheckRoleAssign(id,memberID);
						if(exist==false)
						{
							// The IDs are written directly into the SQL text. Both are ints here,
							// so only digits and a minus sign can appear.
							strInsert="INSERT INTO ADM_ROLE_ASSIGN(CUSTOMER_MEMBER_ID, ROLE_ID) VALUES(" + memberID + ", " + id + ")";					
							// The target connection of the role insert is reused for the
							// assignment. It was closed just before and is opened again here.
							sqlComm2 = new SqlCommand(strInsert,sqlCon2);
							sqlComm2.Connection.Open();
							try
							{
								sqlComm2.ExecuteNonQuery();
							}
							catch
							{

							}
							sqlComm2.Connection.Close();
						}

						exist=false;

						//Insert user role permissions
						strQuery="SELECT * FROM ADM_ROLE_PERMISSIONS WHERE ROLE_ID = " + id + "";
						// These locals are declared inside each copied role's block, so values
						// from one role's permissions never carry over to the next role.
						int objectID=0;
						string fieldName="";
						int flagAdm=0;
						int flagRead=0;
						int flagWrite=0;
						int flagDelete=0;
						int flagNew=0;
						string tableName="";
						string xType="";

						// Permissions are read through a third connection, because dr still holds
						// sqlCon for the role rows.
						SqlConnection sqlCon3=new SqlConnection(this.m_SourceCon);
						SqlCommand sqlComm3 = new SqlCommand(strQuery,sqlCon3);
						sqlComm3.Connection.Open();
						// An error in this inner read ends up in the empty catch below. The role
						// loop then goes on with the next role, and retStatus does not change.
						try
						{
							SqlDataReader dr2 = sqlComm3.ExecuteReader();
							while (dr2.Read())
							{
								try
								{
									objectID=Convert.ToInt32(dr2["OBJECT_ID"].ToString());
								}
								catch
								{
									objectID=-1;
								}

								try
								{
									fieldName=dr2["FIELD_NAME"].ToString();
								}
								catch
								{
									fieldName="";
								}

								// A missing flag column throws out of this loop into the inner
								// catch. The rest of this role's permissions are not copied, while
								// later roles still are.
								if(dr2["FLAG_ADMIN"].ToString()=="True")
								{
									flagAdm=1;
								}
								else
								{
									flagAdm=0;
								}

								if(dr2["FLAG_READ"].ToString()=="True")
								{
									flagRead=1;
								}
								else
								{
									flagRead=0;
								}

								if(dr2["FLAG_WRITE"].ToString()=="True")
								{
									flagWrite=1;
								}
								else
								{
									flagWrite=0;
								}

								if(dr2["FLAG_DELETE"].ToString()=="True")
								{
									flagDelete=1;
								}
								else
								{
									flagDelete=0;
								}

								if(dr2["FLAG_NEW"].ToString()=="True")
								{
									flagNew=1;
								}
								else
								{
									flagNew=0;
								}

								try
								{
									tableName=dr2["TABLE_NAME"].ToString();									
								}
								catch
								{
									tableName="";
								}

								try
								{
									xType=dr2["XTYPE"].ToString();
								}
								catch
								{
									xType="";
								}

								// Permission rows without a positive OBJECT_ID are skipped. This
								// includes rows where OBJECT_ID is NULL or not numeric, because
								// those get -1 from the fallback.
								if(objectID>0)
								{
									string strInsert2="INSERT INTO ADM_ROLE_PERMISSIONS(ROLE_ID, OBJECT_ID, FIELD_NAME, FLAG_ADMIN, FLAG_READ, FLAG_WRITE, FLAG_DELETE, FLAG_NEW, TABLE_NAME, XTYPE) VALUES(@ROLE_ID, @OBJECT_ID, @FIELD_NAME, @FLAG_ADMIN, @FLAG_READ, @FLAG_WRITE, @FLAG_DELETE, @FLAG_NEW, @TABLE_NAME, @XTYPE)";
							
									SqlConnection sqlCon4=new SqlConnection(m_TargetCon);
									SqlCommand sqlComm4 = new SqlCommand(strInsert2,sqlCon4);
									// Each permission is written under the role's own ID. The
									// insert gives the permission row no ID of its own.
									sqlComm4.Parameters.AddWithValue("@ROLE_ID", id);
									sqlComm4.Parameters.AddWithValue("@OBJECT_ID", objectID);
									sqlComm4.Parameters.AddWithValue("@FIELD_NAME", fieldName);
									sqlComm4.Parameters.AddWithValue("@FLAG_ADMIN", flagAdm);
									sqlComm4.Parameters.AddWithValue("@FLAG_READ", flagRead);
									sqlComm4.Parameters.AddWithValue("@FLAG_WRITE", flagWrite);
									sqlComm4.Parameters.AddWithValue("@FLAG_DELETE", flagDelete);
									sqlComm4.Parameters.AddWithValue("@FLAG_NEW", flagNew);
									sqlComm4.Parameters.AddWithValue("@TABLE_NAME", tableName);
									sqlComm4.Parameters.AddWithValue("@XTYPE", xType);
									sqlComm4.Connection.Open();
									try
									{
										// A failed permission insert is ignored, and the next
										// permission row is still processed.
										sqlComm4.ExecuteNonQuery();
									}
									catch
									{

									}
									sqlComm4.Connection.Close();

								}
								

							}
						}
						catch
						{

						}
						// This Close runs whether or not the permission read failed, because the
						// inner catch does not rethrow.
						sqlComm3.Connection.Close();
					}

				}				
			}
			catch(Exception ex)
			{
				// Besides a failed role read, a failed Open ends the loop here with -1. This
				// covers the role or assignment insert connections, CheckTargetRole,
				// CheckRoleAssign and the permission source connection.
				retStatus=-1;
			}
			finally
			{
				// The outer source connection is closed here even when reading fails.
				sqlComm.Connection.Close();
			}
			return retStatus;
		}
		#endregion
	}
}
