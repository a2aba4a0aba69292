// Stand-in for System.Management (WMI), which Mono does not implement: only the
// "select * from Win32_LogicalDisk where <Property> = '<value>'" query of FileTools.GetDeviceType,
// answered from DriveInfo (DeviceID is the drive name without its trailing backslash; DriveInfo's
// DriveType numbers are those of Win32_LogicalDisk).
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
	public class ManagementPath
	{
		public static ManagementPath DefaultPath { get { return new ManagementPath(); } }
	}

	public class ManagementScope
	{
		public ManagementScope(ManagementPath path) { }
	}

	public class SelectQuery
	{
		public string QueryString;

		public SelectQuery(string queryString) { QueryString = queryString; }
	}

	public class ManagementObject : Dictionary<string, object>
	{
	}

	public class ManagementObjectSearcher
	{
		private SelectQuery query;

		public ManagementObjectSearcher(ManagementScope scope, SelectQuery query) { this.query = query; }

		public List<ManagementObject> Get()
		{
			Match m = Regex.Match(query.QueryString, @"from\s+Win32_LogicalDisk\s+where\s+(\w+)\s*=\s*'((?:[^'\\]|\\.)*)'\s*$", RegexOptions.IgnoreCase);
			if (!m.Success)
				throw new NotSupportedException(query.QueryString);
			string value = Regex.Replace(m.Groups[2].Value, @"\\(.)", "$1");
			List<ManagementObject> result = new List<ManagementObject>();
			foreach (DriveInfo d in DriveInfo.GetDrives())
			{
				ManagementObject o = new ManagementObject();
				o["DeviceID"] = d.Name.TrimEnd('\\');
				o["DriveType"] = (uint)d.DriveType;
				if (o.TryGetValue(m.Groups[1].Value, out object v) && string.Equals(v.ToString(), value, StringComparison.OrdinalIgnoreCase))
					result.Add(o);
			}
			return result;
		}
	}
}
