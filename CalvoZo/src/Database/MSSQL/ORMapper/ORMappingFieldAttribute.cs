using System;
using System.Data;
using System.Windows.Forms;

namespace CalvoZo.Database.MSSQL.ORMapper
{
    // This attribute is used to specify how a class field should be mapped to a database field
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ORMappingFieldAttribute : ORMappingBaseAttribute
    {
        /// <summary>
        /// Gives the connection, table, column and key flag explicitly; all four are passed
        /// unchanged to the base attribute.
        /// </summary>
        public ORMappingFieldAttribute(string connectionString, string table, string field, bool isKey)
            : base(connectionString, table, field, isKey)
        {
        }

        public ORMappingFieldAttribute(string table, string field, bool isKey)
            : base(table, field, isKey)
        {
        }

        /// <summary>
        /// Only the column and key flag are given here.
        /// </summary>
        public ORMappingFieldAttribute(string field, bool isKey)
            : base(field, isKey)
        {
        }
    }
}
