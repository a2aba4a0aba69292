/*
 * Holds one role, its name and the project it applies to. RolesCollection.FillCollection sets only
 * RoleName and ProjectID, so ID stays 0 for roles loaded from the database.
 */
using System;
using System.ComponentModel;

namespace CustomerInformationLib
{
	[Serializable]
	public class Role 
	{
		private string _RoleName;
		private string conName;
		private int _ProjectID;
		private int _ID;
		private bool _New;
		private bool _Delete;
		private bool _Write;
		private bool _Read;
		private bool _Admin;
		[Category(""),
		Description("")]
		public string RoleName
		{
			get{return _RoleName;}
			set{_RoleName=value;}
		}
		public string m_conName
		{
			get{return conName;}
		}
		[Category(""),
		Description("")]
		public int ProjectID
		{
			get{return _ProjectID;}
			set{_ProjectID=value;}
		}
		[Category(""),
		Description("")]
		public int ID
		{
			get{return _ID;}
			set{_ID=value;}
		}
		/// <summary>
		/// The permission flags are private and no member of the class sets them. Outside code sees
		/// only RoleName, ProjectID, ID and m_conName.
		/// </summary>
		[Category(""),
		Description("")]
		private bool New
		{
			get{return _New;}
			set{_New=value;}
		}
		
		[Description(""),
		Category("")]
		private bool Delete
		{
			get{return _Delete;}
			set{_Delete=value;}
		}
		[Category(""),
		Description("")]
		private bool Write
		{
			get{return _Write;}
			set{_Write=value;}
		}
		
		[Category(""),
		Description("")]
		private bool Read
		{
			get{return _Read;}
			set{_Read=value;}
		}
		
		[Description(""),
		Category("")]
		private bool Admin
		{
			get{return _Admin;}
			set{_Admin=value;}
		}

	
	}
}
