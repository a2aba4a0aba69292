/*
 * Restricts BinaryFormatter reads of export document streams to a fixed list of type names. A
 * formatter that uses this binder calls BindToType for each type named in the stream. An unlisted
 * name throws SerializationException, which ends the read. A listed name returns null, so the
 * formatter resolves the type itself.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace CompoundDocumentExport
{
	/// <summary>
	/// Lets the BinaryFormatter build only the types that the streams of an export document hold:
	/// property collections with their values and front pages. The formatter then loads an admitted
	/// type as before; any other type in a stream is refused.
	/// </summary>
	internal class DocumentBinder : SerializationBinder
	{
		/// <summary>
		/// Each entry has the form "Namespace.Type, SimpleAssemblyName". Array.IndexOf compares the
		/// whole string exactly and case-sensitively. A new type written into a stream therefore
		/// needs an entry spelled exactly as the stream names it, or reading fails.
		/// </summary>
		private static readonly string[] DocumentTypes = new string[]
		{
			"CompoundDocumentExport.PropertyCollection, CompoundDocumentExport",
			"CompoundDocumentExport.Property, CompoundDocumentExport",
			"CompoundDocumentExport.AdditionalPropertyCollection, CompoundDocumentExport",
			"CompoundDocumentExport.Frontpage, CompoundDocumentExport",
			"CustomerInformationLib.CustomerMember, CustomerInformationLib",
			"CustomerInformationLib.CustomerMemberCollection, CustomerInformationLib",
			"CustomerInformationLib.CustomerMainInfos, CustomerInformationLib",
			"CustomerInformationLib.DivisionInformation, CustomerInformationLib",
			"CustomerInformationLib.FBInformation, CustomerInformationLib",
			"CustomerInformationLib.ContactInformation, CustomerInformationLib",
			"CustomerInformationLib.PermissionData, CustomerInformationLib",
			"CustomerInformationLib.RolesCollection, CustomerInformationLib",
			"CustomerInformationLib.Role, CustomerInformationLib",
			"CustomerInformationLib.LocationInformation, CustomerInformationLib",
			"CustomerInformationLib.CustomerMemberAdditionCollection, CustomerInformationLib",
			"CustomerInformationLib.CustomerMemberAdddition, CustomerInformationLib",
			"CustomerInformationLib.CustomerMemberAdditionType, CustomerInformationLib",
			"CalvoZo.TRTree, CalvoZo",
			"CalvoZo.TRTreeNodeCollection, CalvoZo",
			"CalvoZo.TRTreeNode, CalvoZo",
			"System.Object, mscorlib",
			"System.Collections.ArrayList, mscorlib",
			"System.Collections.Hashtable, mscorlib",
			"System.Drawing.Bitmap, System.Drawing",
			"System.Drawing.Point, System.Drawing",
			"System.Drawing.Color, System.Drawing",
			"System.Drawing.Font, System.Drawing",
			"System.Drawing.FontStyle, System.Drawing",
			"System.Drawing.GraphicsUnit, System.Drawing"
		};

		public override Type BindToType(string assemblyName, string typeName)
		{
			// The stream's assembly name may be a full name with version, culture and key.
			// AssemblyName reduces it to the simple name. For example,
			// "System.Collections.ArrayList" from a full mscorlib name becomes
			// "System.Collections.ArrayList, mscorlib", which is in the list. Version and key are
			// not compared.
			if(Array.IndexOf(DocumentTypes, typeName + ", " + new AssemblyName(assemblyName).Name) < 0)
				throw new SerializationException("The type " + typeName + " is not part of an export document.");
			// Null tells the formatter to resolve the type by its usual rules.
			return null;
		}
	}
}
