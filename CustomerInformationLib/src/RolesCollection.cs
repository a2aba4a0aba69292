/*
 * Provides a typed list of Role objects for one customer member, together with a hashtable that
 * finds a role by project ID. The constructors that take a member ID fill both from
 * ADM_ROLE_ASSIGN joined with ADM_ROLES. The parameterless constructor leaves the collection
 * empty.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.ComponentModel;
using PlanetTools;
namespace CustomerInformationLib
{
	[Serializable]
	public class RolesCollection : System.Collections.CollectionBase
	{
		// Implementation of strongly-typed index:
		public Role this[int index]
		{
			get{return (Role) List[index];}
			set{List[index] = value;}
		}

		// Implementation of type-safe, strongly-typed Add:
		public virtual void Add(Role Item)
		{
			List.Add(Item);
		}

		// Implementation of strong-typed Insert:
		public void Insert(int index, Role Item)
		{
			List.Insert(index, Item);
		}
		public virtual void Remove(Role Item)
		{
			List.Remove(Item);
		}
		public bool Contains(Role Item)
		{
			return List.Contains(Item);
		}
		public int IndexOf(Role Item)
		{
			return List.IndexOf(Item);
		}

// Implementation of type-safe, strongly-typed CopyTo:
		public void CopyTo(Role[] array, int index)
		{
			List.CopyTo(array, index);
		}
		[NonSerialized]
		Connector CTlz = new Connector();
		/// <summary>
		/// Maps a boxed ProjectID to a Role. Only FillCollection writes it, so Add, Insert and
		/// Remove do not update it.
		/// </summary>
		private Hashtable Keys = new Hashtable();
		private int _CustomerMemberID;
		
		
		private string conName;
		public RolesCollection()
		{	
			conName = "CIS";
		}
		public RolesCollection(int CustomerMemberID)
		{	
			_CustomerMemberID = CustomerMemberID;
			conName = "CIS";
			FillCollection();
		}
		public RolesCollection(int CustomerMemberID,string _conName)
		{	
			_CustomerMemberID = CustomerMemberID;
			conName = _conName;
			FillCollection();
		}
		public Role GetInformationForProjectID(int ProjectID)
		{
			// Returns null when no role is stored for the project. If two roles share a project,
			// for example (5, "A") then (5, "B"), the later one is returned.
			return (Role) Keys[ProjectID];
		}

		/// <summary>
		/// CollectionBase calls this before every insert, set and remove. The base call rejects
		/// null, and the check below rejects anything that is not a Role.
		/// </summary>
		protected override void OnValidate(object value)
		{
			base.OnValidate(value);

			if (!(value is Role))
			{
				throw new ArgumentException("Collection only supports Role objects.");
			}

		}

		[Category(""),
		Description("")]
		private int CustomerMemberID
		{
			get{return _CustomerMemberID;}
			set{_CustomerMemberID=value;}
		}
		public string m_conName
		{
			get{return conName;}
		}
		public void FillCollection()
		{
			// DISTINCT removes duplicate (name, project) assignments, so a role assigned twice to
			// the member produces a single Role.
			SqlCommand Command = new SqlCommand("SELECT DISTINCT ADM_ROLES.ROLE_NAME, "+
												"ADM_ROLES.PROJECT_ID, ADM_ROLE_ASSIGN.CUSTOMER_MEMBER_ID "+
												"FROM         ADM_ROLE_ASSIGN "+
												"INNER JOIN ADM_ROLES ON "+
												"ADM_ROLE_ASSIGN.ROLE_ID = ADM_ROLES.ID where "+
												"ADM_ROLE_ASSIGN.CUSTOMER_MEMBER_ID = "+CustomerMemberID+";" ,
												new SqlConnection(CTlz.ConnStringSQL(conName)));
			// If the connection cannot be opened, the collection stays empty and no error is
			// raised.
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
					Role RoleWork = new Role();
					RoleWork.ProjectID = Convert.ToInt32(Reader["PROJECT_ID"]);
					RoleWork.RoleName = Reader["ROLE_NAME"].ToString();
										
					Add(RoleWork);
					// A later row for the same project replaces the earlier entry here, while the
					// list keeps both.
					Keys[RoleWork.ProjectID] = RoleWork;
				}
			}
			Command.Connection.Close();
		}
	}
}
