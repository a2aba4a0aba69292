/*
 * Holds one named value whose name is fixed once built while the value can be replaced; the
 * parameterless constructor gives an empty name and a null value.
 */
using System.Windows.Forms;

namespace CompoundDocumentExport
{
	public class AdditionalProperty
	{
		#region Private Variablen
		private string			m_Name;
		private object			m_Value;
		#endregion

		#region Constructors
		public AdditionalProperty()
		{
			m_Name		= "";
			m_Value		= null;
		}

		public AdditionalProperty(string Name, object Value)
		{
			m_Name		= Name;
			m_Value		= Value;
		}
		#endregion
		
		#region Public Properties
		public string Name
		{
			get { return m_Name; }
		}
		
		public object Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}
		#endregion
	}
}
