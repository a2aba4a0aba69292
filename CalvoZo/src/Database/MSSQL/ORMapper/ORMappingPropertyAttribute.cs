using System;

namespace CalvoZo.Database.MSSQL.ORMapper {
	/// <summary>
	/// Represents additional design time information about a property that 
	/// maps to a column.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ORMappingPropertyAttribute : ORMappingBaseAttribute {
		/// <summary>
		/// Only one may go on a property, as AllowMultiple defaults to false; every overload passes
		/// its arguments unchanged to the base.
		/// </summary>
		public ORMappingPropertyAttribute (string connectionString, string table, string field, bool isKey) :
			base (connectionString, table, field, isKey) {}

		public ORMappingPropertyAttribute (string table, string field, bool isKey) :
			base (table, field, isKey) {}

		public ORMappingPropertyAttribute (string field, bool isKey) :
			base (field, isKey) {}
	}
}
