/*
 * Holds the server name, instance name, version and clustered flag of a SQL Server, as given to
 * the constructor or set later. ToString formats them as the usual server\instance name.
 */
using System;

namespace CalvoZo.Database.MSSQL.ConnectionData
{
    /// <summary>
    /// Class of data on the application memory.
    /// </summary>
    public sealed class SqlServer
    {       

        private bool m_IsClustered;
        /// <summary>
        /// Defaults to empty, but the constructor overwrites every field with whatever is passed,
        /// null included.
        /// </summary>
        private string m_ServerName = String.Empty;
        private string m_InstanceName = String.Empty;
        private string m_Version = String.Empty;

        public SqlServer(string serverName, string instanceName, string version, bool isClustered)
        {
            m_ServerName = serverName;
            m_InstanceName = instanceName;
            m_Version = version;
            m_IsClustered = isClustered;
        }

        public string ServerName
        {
            get
            {
                return m_ServerName;
            }
            set
            {
                m_ServerName = value;
            }
        }

        public string InstanceName
        {
            get
            {
                return m_InstanceName;
            }
            set
            {
                m_InstanceName = value;
            }
        }

        public string Version
        {
            get
            {
                return m_Version;
            }
            set
            {
                m_Version = value;
            }
        }

        public bool IsClustered
        {
            get
            {
                return m_IsClustered;
            }
            set
            {
                m_IsClustered = value;
            }
        }

        public override string ToString()
        {
            // The instance part is added only when it is set. For example, server DB1 with
            // instance SQL01 gives DB1\SQL01, and with an empty or null instance it gives just
            // DB1.
            return ServerName + ((String.IsNullOrEmpty(InstanceName)) ? "" : "\\" + InstanceName);
        }
        
    }
}
