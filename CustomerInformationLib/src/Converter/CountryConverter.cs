/*
 * Supplies the list of country names offered for a string property in a designer or property grid.
 * Each time the values are requested, it reads them from CIS_COUNTRY in sorted order and returns
 * them as strings.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data.SqlClient;
using PlanetTools;

namespace CustomerInformationLib.Converter
{
	/// <summary>
	/// Summary description for CountryConverter.
	/// </summary>
	[Serializable]	
	public class CountryConverter : System.ComponentModel.StringConverter 
	{
		[NonSerialized]
		Connector CTlz = new Connector();
		public CountryConverter()
		{
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Returning true makes the grid show a drop-down. GetStandardValuesExclusive keeps its
			// default of false, so typed values that are not in the list are still accepted.
			return true;		//indicates that GetStandardValues method should be called
		}
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			SqlConnection objConnection = new SqlConnection(CTlz.ConnStringSQL("CIS"));
			SqlCommand objCommand = new SqlCommand("", objConnection);
			SqlDataReader Daten; // Variable zum Öffnen des Datapaketes der Datenbank (SELECT)
			ArrayList ar = new ArrayList();
			
			// Rows with an empty or NULL COUNTRY_DE are left out, and the query runs again on
			// every call.
			objCommand.CommandText="SELECT COUNTRY_DE FROM CIS_COUNTRY WHERE COUNTRY_DE != '' order by COUNTRY_DE";
			objConnection.Open();
			Daten = objCommand.ExecuteReader();
			if (Daten.HasRows == true)
			{
				while (Daten.Read())
				{
					ar.Add(Daten[0]);
				}
			}
			Daten.Close();

			objConnection.Close(); objConnection.Dispose();
			objCommand.Dispose();
			
			string[] strTemp = new string[ar.Count];
			for (int i=0; i<ar.Count; i++)
			{
				strTemp[i]=ar[i].ToString();
			}
			
			return new StandardValuesCollection(strTemp);
		}
	}
}
