/*
 * Holds one customer member's site login and permission flags, loaded from CIS_SITE_LOGIN. The
 * constructors that take a member ID call FillPermissionData at once. That method copies one row
 * into the properties and builds a RolesCollection holding the member's per-project roles. The
 * parameterless constructor only sets defaults and reads nothing.
 */
using System;
using System.Data.SqlClient;
using PlanetTools;
using System.ComponentModel;

namespace CustomerInformationLib
{
		[Serializable]
		public class PermissionData 
		{
			private bool _AutoUpdate;
			private string _Password;
			private string _Username;
			private string conName;
			private string _UserPath;
			/// <summary>
			/// No constructor sets this field, so it stays null until FillPermissionData reads a
			/// row.
			/// </summary>
			private string _PersonalNo;
			[NonSerialized]
			Connector CTlz = new Connector();
			private RolesCollection _Roles;
			private bool _New;
			private bool _Delete;
			private bool _Write;
			private bool _Read;
			private bool _Admin;
			private bool _RC_Tables_Only;
			private bool _Reports;

			/// <summary>
			/// This is the key FillPermissionData queries by. The parameterless constructor leaves
			/// it at 0.
			/// </summary>
			private int _CustomerMemberID;
			private int _SiteLoginID;
			
		public PermissionData()
			{
				//
				// Constructor Logic
				//
				_Admin = false;
				_AutoUpdate = false;
				_Delete = false;
				_New = false;
				_Password = "";
				_Read = false;
				_Roles = new RolesCollection();
				// -1 stands for "no site login". It stays -1 when no row is found or the row's ID
				// is NULL.
				_SiteLoginID = -1;
				_Username = "";
				_UserPath = "";
				_Write = false;
				// This is the connection name passed to ConnStringSQL. The two-argument
				// constructor takes it from the caller.
				conName = "CIS";
			}
			public PermissionData(int CustomerMemberID)
			{
				//
				// Constructor Logic
				//
				_CustomerMemberID= CustomerMemberID;
				_Admin = false;
				_AutoUpdate = false;
				_Delete = false;
				_New = false;
				_Password = "";
				_Read = false;
				_Roles = new RolesCollection();
				_SiteLoginID = -1;
				_Username = "";
				_UserPath = "";
				_Write = false;
				conName = "CIS";
				// If the connection cannot be opened, loading ends quietly and the defaults above
				// remain.
				FillPermissionData();
			}
			public PermissionData(int CustomerMemberID,string _conName)
			{
				//
				// Constructor Logic
				//
				_CustomerMemberID= CustomerMemberID;
				_Admin = false;
				_AutoUpdate = false;
				_Delete = false;
				_New = false;
				_Password = "";
				_Read = false;
				_Roles = new RolesCollection();
				_SiteLoginID = -1;
				_Username = "";
				_UserPath = "";
				_Write = false;

				conName = _conName;
				FillPermissionData();


			}
			/// <summary>
			/// Selects the login rows for CustomerMemberID and copies every column into the
			/// matching property. A NULL column becomes "", false or -1. Each row overwrites the
			/// previous one, so with several rows the last one wins; with no rows nothing changes.
			/// Roles are reloaded through the one-argument RolesCollection constructor, which uses
			/// the connection name "CIS" whatever conName holds.
			/// </summary>
			public void FillPermissionData()
			{

				
				SqlCommand Command = new SqlCommand("Select ID, USERNAME, PASSWORD, FLAG_ADMIN, " +
													"FLAG_READ, FLAG_WRITE, FLAG_DELETE, FLAG_NEW, " +
													"USER_PATH, PERSONAL_NO, FLAG_RCTABLES_ONLY, FLAG_REPORTS " +
													"FROM CIS_SITE_LOGIN WHERE CUSTOMER_MEMBER_ID = " +CustomerMemberID+";", 
													new SqlConnection(CTlz.ConnStringSQL(conName)));

				
				// If Open fails, the method returns without an error and every field keeps its
				// current value.
				try
				{
					Command.Connection.Open();
				}
				catch(Exception)
				{
					return;
				}
				SqlDataReader Reader = Command.ExecuteReader();

				
				if (Reader.HasRows ==true)
				{
					while(Reader.Read())
					{	
						
						// Columns are checked by position in the SELECT list, 0 being ID, and read
						// by name. Reordering the query therefore means changing both.
						if (!Reader.IsDBNull(0)) /* hat nur eine Site Login und wird ID = -1 ist kein SiteLogin vorhadnen So IST die Logik*/ 
						{
							SiteLoginID =  Convert.ToInt32(Reader["ID"]);
						}
						else
						{
							SiteLoginID =  -1;
						}

						if (!Reader.IsDBNull(1))
						{
							Username = Reader["USERNAME"].ToString();
						}
						else
						{
							Username = "";
						}
						if (!Reader.IsDBNull(2))
						{
							Password = Reader["PASSWORD"].ToString();
						}
						else
						{
							Password = "";
						}

						if (!Reader.IsDBNull(3))
						{
							// Convert.ToBoolean turns a SQL bit, or any nonzero number, into true;
							// 0 gives false.
							Admin = Convert.ToBoolean(Reader["FLAG_ADMIN"]);
						}
						else
						{
							Admin = false;
						}
						if (!Reader.IsDBNull(4))
						{
							Read = Convert.ToBoolean(Reader["FLAG_READ"]);
						}
						else
						{
							Read = false;
						}
						if (!Reader.IsDBNull(5))
						{
							Write = Convert.ToBoolean(Reader["FLAG_WRITE"]);
						}
						else
						{
							Write = false;
						}
						if (!Reader.IsDBNull(6))
						{
							Delete = Convert.ToBoolean(Reader["FLAG_DELETE"]);
						}
						else
						{
							Delete = false;
						}
						if (!Reader.IsDBNull(7))
						{
							New = Convert.ToBoolean(Reader["FLAG_NEW"]);
						}
						else
						{
							New = false;
						}
						if (!Reader.IsDBNull(8))
						{
							_UserPath = Reader["USER_PATH"].ToString();
						}
						else
						{
							_UserPath = "";
						}
						if (!Reader.IsDBNull(9))
						{
							_PersonalNo = Reader["PERSONAL_NO"].ToString();
						}
						else
						{
							_PersonalNo = "";
						}
						if (!Reader.IsDBNull(10))
						{
							RC_Tables_Only = Convert.ToBoolean(Reader["FLAG_RCTABLES_ONLY"]);
						}
						else
						{
							RC_Tables_Only = false;
						}
						if (!Reader.IsDBNull(11))
						{
							_Reports = Convert.ToBoolean(Reader["FLAG_REPORTS"]);
						}
						else
						{
							_Reports = false;
						}
						// The member ID is read again here for each row, so the roles are queried
						// once per login row.
						Roles = new RolesCollection(CustomerMemberID);
					}
				}
				
			
				Command.Connection.Close();
			}
				/// <summary>
				/// Browsable(false) hides this flag from the property grid. FillPermissionData
				/// never sets it.
				/// </summary>
				[Browsable(false),
				Description(""),
				Category("")]
				public bool autoUpdate
				{
					get{return _AutoUpdate;}
					set{_AutoUpdate=value;}
				}
				[Category(""),
				Description("")]
				public string Password
				{
					get{return  _Password;}
					set{_Password=value;}
				}
				[Category(""),
				Description("")]
				public string Username
				{
					get { return _Username;}
					set{_Username=value;}
				}
				/// <summary>
				/// This is read-only; the connection name can be set only through a constructor.
				/// </summary>
				public string m_conName
				{
					get{return conName;}
				}
					
				[Description(""),
				Category("")]
				public string UserPath
				{
					get{return _UserPath;}
					set{_UserPath=value;}
				}
				[Description(""),
				Category("")]
				public string PersonalNo
				{
					get{return _PersonalNo;}
					set{_PersonalNo=value;}
				}
				[Category(""),
				Description("")]
				public RolesCollection Roles
				{
					get{return _Roles;}
					set{_Roles=value;}
				}
			
				/// <summary>
				/// Obsolete with false causes only compiler warnings for callers.
				/// FillPermissionData still fills this flag and the other flags marked this way.
				/// </summary>
				[Description(""),
				Obsolete("Wird umgestellt auf rollenbezogene Rechte",false),
				Category("")]
				public bool New
				{
					get{return _New;}
					set{_New=value;}
				}
				
				[Category(""),
				Description(""),
				Obsolete("Wird umgestellt auf rollenbezogene Rechte",false)]
				public bool Delete
				{
					get{return _Delete;}
					set{_Delete=value;}
				}
				[Description(""),
				Obsolete("Wird umgestellt auf rollenbezogene Rechte",false),
				Category("")]
				public bool Write
				{
					get{return _Write;}
					set{_Write=value;}
				}
				
				[Description(""),
					Obsolete("Wird umgestellt auf rollenbezogene Rechte",false),
				Category("")]
				public bool Read
				{
					get{return _Read;}
					set{_Read=value;}
				}
				
				[Obsolete("Wird umgestellt auf rollenbezogene Rechte",false),
				Description(""),
				Category("")]
				public bool Admin
				{
					get{return _Admin;}
					set{_Admin=value;}
				}

				[Obsolete("Wird umgestellt auf rollenbezogene Rechte",false),
				Description(""),
				Category("")]
				public bool RC_Tables_Only
				{
					get{return _RC_Tables_Only;}
					set{_RC_Tables_Only=value;}
				}
				[Description(""),
					Obsolete("Wird umgestellt auf rollenbezogene Rechte",false),
				Category("")]
				public bool Reports
				{
					get{return _Reports;}
					set{_Reports=value;}
				}

				
			
				
				/// <summary>
				/// The property is private, so the member ID can be set only through a constructor.
				/// </summary>
				[Description(""),
				Category("")]
				private int CustomerMemberID
				{
					get{return _CustomerMemberID;}
					set{_CustomerMemberID=value;}
				}
				[Category(""),
				Description("")]
				public int SiteLoginID
				{
					get{return _SiteLoginID;}
					set{_SiteLoginID=value;}
				}
				
	}
}
