/*
 * Loads viewer plugins from a folder under the application's startup path, and holds shared
 * settings and file-counting helpers. PluginManager builds a PluginCollection when its shared
 * instance is first used, and RefreshPlugins rebuilds it. LoadPlugins takes the folder name from
 * Global.PluginDir. Global's static fields hold paths, keys and flags.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using PCSViewerPluginBase;

namespace PCDViewer
{
	public class PluginManager
	{
		private class Nested
		{
			internal static readonly PluginManager Instance;

			/// <summary>
			/// This runs on first access to Nested.Instance, so plugins load only when
			/// PluginManager.Instance is first read.
			/// </summary>
			static Nested()
			{
				Instance = new PluginManager();
			}

			public Nested() { }
		}

		public static PluginManager Instance
		{
			get { return Nested.Instance; }
		}

		private PluginCollection m_Plugins;

		public PluginManager()
		{
			m_Plugins = LoadPlugins();
		}

		public PluginCollection Plugins
		{
			get { return m_Plugins; }
		}

		public void RefreshPlugins()
		{
			// This assigns a new collection, so callers still holding the earlier Plugins
			// reference keep the old set.
			m_Plugins = LoadPlugins();
		}

		private PluginCollection LoadPlugins()
		{
			string pluginFolder = Path.Combine(Application.StartupPath, Global.PluginDir);
			PluginCollection plugins = new PluginCollection();
			// A missing folder yields an empty collection.
			if (!Directory.Exists(pluginFolder))
				return plugins;
			string[] dlls = Directory.GetFiles(pluginFolder, "*.dll");
			for (int i = 0; i < dlls.Length; i++)
			{
				// Any failure while loading or instantiating skips the rest of that DLL silently,
				// and plugins already added from it stay.
				try
				{
					Assembly assembly = Assembly.LoadFile(dlls[i]);
					Type[] types = assembly.GetTypes();
					foreach (Type type in types)
					{
						if (type.IsClass && !type.IsNotPublic)
						{
							Type[] interfaces = type.GetInterfaces();
							// Only public classes implementing IPCSViewerPlugin are created, using
							// their parameterless constructor.
							if (Array.IndexOf(interfaces, typeof(IPCSViewerPlugin)) > -1)
							{
								IPCSViewerPlugin plugin = (IPCSViewerPlugin)Activator.CreateInstance(type);
								plugins.Add(plugin);
							}
						}
					}
				}
				catch (Exception) { }
			}
			return plugins;
		}
	}

	public class Global
	{
		public static string TempPath = (System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData)).TrimEnd('\\') + "\\PCDViewer\\";
		public static string DefaultExtension = ".pcs";
		public static frmProperties EditProperties = new frmProperties();
		public static Keys DelKey = Keys.Delete;
		public static Keys InsKey = Keys.Insert;
		public static Keys RenameKey = Keys.F2;
		public static bool DesignerMode = false;
		public static bool ClearTempDir = false;
		public static bool DefragOnExit = false;
		public static bool ShowFilesInTree = false;
		public static string PluginDir = @"Plugins\PCS\";

		/// <summary>
		/// Recurses into every subdirectory; two files plus a subfolder holding three gives 5.
		/// </summary>
		public static int GetFileCount(string Path)
		{
			int count = 0;
			count = Directory.GetFiles(Path).Length;
			string[] dirs = Directory.GetDirectories(Path);
			for (int i = 0; i < dirs.Length; i++)
			{
				count += GetFileCount(dirs[i]);
			}
			return count;
		}
		/// <summary>
		/// A directory adds its nested files, an existing file adds one, and any other path adds
		/// nothing.
		/// </summary>
		public static int GetFileCountFromMultiple(string[] Paths)
		{
			int count = 0;
			for (int i = 0; i < Paths.Length; i++)
			{
				if (Directory.Exists(Paths[i]))
				{
					count += GetFileCount(Paths[i]);
				}
				else if (File.Exists(Paths[i]))
				{
					count++;
				}
			}
			return count;
		}
	}
}
