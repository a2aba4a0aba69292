/*
 * Holds a property name, a set of ID values and a set of types, all exposed as plain read-write
 * properties; the parameterless constructor starts with an empty name and empty arrays.
 */
using System;

namespace PCDViewer
{
	public class DisplayFilter
	{
		private string m_PropertyName;
		private object[] m_IDs;
		private System.Type[] m_ApplyToTypes;

		public DisplayFilter()
		{
			m_PropertyName = "";
			m_IDs = new object[0];
			m_ApplyToTypes = new System.Type[0];
		}

		/// <summary>
		/// Passes an empty type array, so ApplyToTypes is empty rather than null.
		/// </summary>
		public DisplayFilter(string PropertyName, object[] IDs)
			: this(PropertyName, IDs, new System.Type[0]) { }

		/// <summary>
		/// Keeps the given references as they are, with no copying or null checks.
		/// </summary>
		public DisplayFilter(string PropertyName, object[] IDs, System.Type[] ApplyToTypes)
		{
			m_PropertyName = PropertyName;
			m_IDs = IDs;
			m_ApplyToTypes = ApplyToTypes;
		}

		public string PropertyName
		{
			get { return m_PropertyName; }
			set { m_PropertyName = value; }
		}

		public object[] IDs
		{
			get { return m_IDs; }
			set { m_IDs = value; }
		}
	
		public System.Type[] ApplyToTypes
		{
			get { return m_ApplyToTypes; }
			set { m_ApplyToTypes = value; }
		}
	}
}
