using System;

namespace CalvoZo.Database.MSSQL.ORMapper
{
    /// <summary>
    /// Klasse, die die ORMapping-Basis sichert.
    /// </summary>
    public abstract class ORMappingBaseAttribute : Attribute
    {
        /// <summary>
        /// This is the abstract base for mapping attributes. Values not passed to a constructor
        /// stay string.Empty rather than null.
        /// </summary>
        private bool m_IsKey;

        private string m_ConnectionString = string.Empty;
        private string m_Table = string.Empty;
        private string m_Field = string.Empty;

        /// <summary>
        /// Initialisiert eine neue Instanz der ORMappingBaseAttribute-Klasse.
        /// </summary>
        /// <param name="connectionString">ConnectionString</param>
        /// <param name="table">Tabellenname</param>
        /// <param name="field">Feldname</param>
        /// <param name="isKey">Gibt an, ob das Feld der Key ist (um Updateanweisungen zu generieren</param>
        public ORMappingBaseAttribute(string connectionString, string table, string field, bool isKey)
        {
            m_ConnectionString = connectionString;
            m_Table = table;
            m_Field = field;
            m_IsKey = isKey;
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der ORMappingBaseAttribute-Klasse.
        /// </summary>
        /// <param name="table">Tabellenname</param>
        /// <param name="field">Feldname</param>
        /// <param name="isKey">Gibt an, ob das Feld der Key ist (um Updateanweisungen zu generieren</param>
        public ORMappingBaseAttribute(string table, string field, bool isKey)
        {
            // ConnectionString stays empty with this constructor.
            m_Table = table;
            m_Field = field;
            m_IsKey = isKey;
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der ORMappingBaseAttribute-Klasse.
        /// </summary>
        /// <param name="field">Feldname</param>
        /// <param name="isKey">Gibt an, ob das Feld der Key ist (um Updateanweisungen zu generieren</param>
        public ORMappingBaseAttribute(string field, bool isKey)
        {
            // ConnectionString and Table stay empty with this constructor.
            m_Field = field;
            m_IsKey = isKey;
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

        /// <summary>
        /// Ruft den Feldname ab.
        /// </summary>
        public string Field
        {
            get { return m_Field; }
        }

        /// <summary>
        /// Ruft einen Wert ab, der angibt, ob das Property der Key ist (bestimmt das Generieren der Updateanweisung).
        /// </summary>
        public bool IsKey
        {
            // IsKey marks the field used to build update statements.
            get { return m_IsKey; }
        }
    }
}
