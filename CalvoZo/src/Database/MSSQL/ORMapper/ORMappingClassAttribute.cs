using System;

namespace CalvoZo.Database.MSSQL.ORMapper
{
    /// <summary>
    /// Klasse, die die ORMapping-Eigenschaften einer Klasse festlegt.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ORMappingClassAttribute : Attribute
    {
        /// <summary>
        /// The attribute applies to classes only and, without AllowMultiple, at most once per
        /// class.
        /// </summary>
        private string m_ConnectionString = string.Empty; 
        private string m_Table = string.Empty;

        /// <summary>
        /// Initialisiert eine neue Instanz der ORMappingClassAttribute-Klasse.
        /// </summary>
        /// <param name="connectionString">ConnectionString</param>
        /// <param name="table">Tabellenname</param>
        public ORMappingClassAttribute(string connectionString, string table)
        {
            m_ConnectionString = connectionString;
            m_Table = table;
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der ORMappingClassAttribute-Klasse.
        /// </summary>
        /// <param name="connectionString">ConnectionString</param>
        ///<remarks>
        /// Erwartet, dass im Namen der Klasse der Tabellenname beinhaltet ist.
        /// </remarks>
        public ORMappingClassAttribute(string connectionString)
        {
            // Table stays string.Empty with this constructor.
            m_ConnectionString = connectionString;
        }

        /// <summary>
        /// Ruft den ConnectionString ab.
        /// </summary>
        public string ConnectionString
        {
            get { return m_ConnectionString; }
        }

        /// <summary>
        /// Ruft den Tabellenname ab.
        /// </summary>
        public string Table
        {
            get { return m_Table; }
        }
    }
}
