/*
 * Static helpers. One pair converts between the umlauts ä, ö and ü (both cases) and their HTML
 * entities. The other pair reads and writes a file's document properties through
 * RCDSOFile.OleDocumentPropertiesClass as plain text. The text form is a header line followed by
 * Name=Value lines, so output from GetExtendedFileProperties can be fed to
 * SetExtendedFileProperties.
 */
using System;

namespace CompoundDocumentExport
{
	public class Tools
	{
		public static string ReverseSpecialChars(string Input)
		{
			// Each replacement runs over the whole string in turn; other entities and characters
			// pass through unchanged.
			string ResultString = Input.Replace("&ouml;", "ö").Replace("&Ouml;", "Ö").Replace("&auml;", "ä").Replace("&Auml;", "Ä").Replace("&uuml;", "ü").Replace("&Uuml;", "Ü");
			return ResultString;
		}

		public static string ReplaceSpecialChars(string Input)
		{
			string ResultString = Input.Replace("ö", "&ouml;").Replace("Ö", "&Ouml;").Replace("ä", "&auml;").Replace("Ä", "&Auml;").Replace("ü", "&uuml;").Replace("Ü", "&Uuml;");
			return ResultString;
		}

		public static string GetExtendedFileProperties(string Filepath)
		{
			// A missing file gives null rather than an empty string.
			if(!System.IO.File.Exists(Filepath))
				return null;
			try{
				System.Text.StringBuilder SB = new System.Text.StringBuilder();
				RCDSOFile.OleDocumentPropertiesClass PO = new RCDSOFile.OleDocumentPropertiesClass();
				try{
					PO.Open(Filepath, true, RCDSOFile.dsoFileOpenOptions.dsoOptionDefault);
					Type t = PO.GetType();
					// Reflection lists the properties declared on the SummaryProperties type, and
					// only those with a non-null value are written, for example "Title=Report\n".
					System.Reflection.PropertyInfo[] info = t.GetProperty("SummaryProperties").PropertyType.GetProperties();
					SB.Append("SummaryProperties");
					SB.Append("\n");
					foreach(System.Reflection.PropertyInfo pi in info)
					{
						object Value = pi.GetValue(PO.SummaryProperties, null);
						if(Value!=null)
						{
							SB.Append(pi.Name);
							SB.Append("=");
							SB.Append(Value);
							SB.Append("\n");
						}
					}
				}
				catch(Exception)
				{
				}


				// A failure while reading summary properties is ignored so that custom properties
				// are still tried, but a failure here makes the whole result null.
				try{
					if(PO.CustomProperties.Count>0)
					{
						SB.Append("CustomProperties");
						SB.Append("\n");
						for(int x=0; x<PO.CustomProperties.Count; x++)
						{
							SB.Append(PO.CustomProperties[x].Name);
							SB.Append("=");
							SB.Append(PO.CustomProperties[x].Value);
							SB.Append("\n");
						}
					}
					PO.Close(false);
					return SB.ToString();
				}
				catch(Exception)
				{
					return null;
				}
				finally{PO.Close(false);}
			}
			catch(Exception){
				return null;
			}
		}

		/// <summary>
		/// Writes the properties back that GetExtendedFileProperties read: "Name=Value" lines under
		/// the headers "SummaryProperties" and "CustomProperties".
		/// </summary>
		public static void SetExtendedFileProperties(string Filepath, string Properties)
		{
			if(!System.IO.File.Exists(Filepath) || Properties == null)
				return;
			try{
				RCDSOFile.OleDocumentPropertiesClass PO = new RCDSOFile.OleDocumentPropertiesClass();
				PO.Open(Filepath, false, RCDSOFile.dsoFileOpenOptions.dsoOptionDefault);
				string Section = "";
				foreach(string Line in Properties.Split('\n'))
				{
					// Splitting at the first '=' keeps any later ones in the value, so "Title=A=B"
					// sets Title to "A=B". A line without '=' becomes the current section, so
					// lines before any header or under an unknown header are skipped.
					int Pos = Line.IndexOf("=");
					if(Pos < 0)
						Section = Line;
					else if(Section == "SummaryProperties")
					{
						System.Reflection.PropertyInfo pi = PO.SummaryProperties.GetType().GetProperty(Line.Substring(0, Pos));
						// Names that don't match a writable property are skipped; the text is
						// converted to the property's type with Convert.ChangeType.
						if(pi != null && pi.CanWrite)
							pi.SetValue(PO.SummaryProperties, Convert.ChangeType(Line.Substring(Pos + 1), pi.PropertyType), null);
					}
					else if(Section == "CustomProperties")
					{
						object Value = Line.Substring(Pos + 1);
						// Custom values are always stored as strings.
						PO.CustomProperties.Add(Line.Substring(0, Pos), ref Value);
					}
				}
				// Changes are saved only here; an exception before this line skips the save and is
				// swallowed.
				PO.Close(true);
			}
			catch(Exception){
			}
		}
	}
}
