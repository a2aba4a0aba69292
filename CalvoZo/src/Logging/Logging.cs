using System.Data.SqlClient;

namespace CalvoZo.Logging
{
    /// <summary>
    /// Describes the logging destinations.
    /// </summary>
    public enum LogDestinations
    {
        /// <summary>
        /// Indicates that logs should be written to a database table.
        /// </summary>
        Database,

        /// <summary>
        /// Indicates that the logs should be written to a file.
        /// </summary>
        Filesystem
    }

    /// <summary>
    /// Describes the options with which a log file should be split.
    /// </summary>
    public enum LogFileSplitOptions
    {
        /// <summary>
        /// Indicates that the log file will never be split.
        /// </summary>
        Never,

        /// <summary>
        /// Indicates that the log file will be split at the end of each day.
        /// </summary>
        Daily,

        /// <summary>
        /// Indicates that the log file will be split at the beginning of a month.
        /// </summary>
        Monthly,

        /// <summary>
        /// Indicates that the log file will be split at the beginning of each year.
        /// </summary>
        Yearly
    }
}
