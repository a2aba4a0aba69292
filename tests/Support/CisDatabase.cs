using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// Forms and the stand-in's connections share one process: the test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PCDViewer.Tests.Support
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer) on a free port with a fresh database from
    /// sql/CIS.sql and points the "CIS" connection string of the loaded configuration,
    /// which PlanetTools.Connector reads, at it. A test class gets its own database with
    /// [Collection("CIS")] and IClassFixture&lt;CisDatabase&gt;; the collection keeps such classes
    /// from running at the same time.
    /// </summary>
    public sealed class CisDatabase : IDisposable
    {
        readonly Process server;
        readonly ConnectionStringSettings previous = ConfigurationManager.ConnectionStrings["CIS"];
        readonly string file = Path.Combine(Path.GetTempPath(), "cis-" + Guid.NewGuid().ToString("N") + ".db");

        public CisDatabase()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "sql", "CIS.sql")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            string dll = Directory.GetFiles(Path.Combine(root, "stubs", "SqlServer", "bin"), "SqlServer.dll", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
            server = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet",
                $"\"{dll}\" --port 0 --schema \"{Path.Combine(root, "sql", "CIS.sql")}\" --db \"{file}\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            string line = server.StandardOutput.ReadLine() ?? throw new InvalidOperationException("The SQL Server stand-in did not start.");
            ConnectionString = "Data Source=127.0.0.1," + line.Substring(line.LastIndexOf(':') + 1) + ";Initial Catalog=CIS";

            // Mono's RefreshSection does not reread the file, so the loaded collection is changed.
            ConnectionStringSettingsCollection settings = ConfigurationManager.ConnectionStrings;
            (typeof(ConfigurationElement).GetField("readOnly", BindingFlags.NonPublic | BindingFlags.Instance)
                ?? typeof(ConfigurationElement).GetField("_bReadOnly", BindingFlags.NonPublic | BindingFlags.Instance)).SetValue(settings, false);
            settings.Remove("CIS");
            settings.Add(new ConnectionStringSettings("CIS", ConnectionString));
        }

        public string ConnectionString { get; }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
            File.Delete(file);
            // A second database (e.g. a copy's target) hands "CIS" back to the one before it.
            ConfigurationManager.ConnectionStrings.Remove("CIS");
            if (previous != null)
                ConfigurationManager.ConnectionStrings.Add(previous);
        }
    }

    [CollectionDefinition("CIS")]
    public class CisCollection
    {
    }
}
