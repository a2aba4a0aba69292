using System;
using CompoundDocumentExport;
using System.Windows.Forms;

namespace PCSViewerPluginBase
{
    /// <summary>
    /// File type dependent Plugins for the PCSVIewer should implement this interface.
    /// This interface gets called by the PCSViewer when a specific event occurs.
    /// </summary>
    public interface IPCSViewerPlugin
    {
        #region properties

        /// <summary>
        /// Gets a value determining the name of the Plugin.
        /// </summary>
        string Name{ get; }

        /// <summary>
        /// Gets a value determining the description of the Plugin.
        /// </summary>
        string Description{ get; }

        /// <summary>
        /// Gets a value determining the version of the plugin.
        /// </summary>
        string Version{ get; }

        /// <summary>
        /// Gets or sets a value determining if this PCSViewerPlugin is Active, that means if the
        /// Plugin will receive the events listed in IPCSViewerPlugin.
        /// </summary>
        bool IsActive
        {
            get;
            // PCSViewerPlugin raises IsActiveChanged on every set, including when the value stays
            // the same.
            set;
        }

        /// <summary>
        /// Gets the <see cref="MenuItem"/> object that is the main menu entry for the Plugin.
        /// </summary>
        MenuItem MenuEntry
        {
            // PCSViewerPlugin creates this item once in its constructor and always returns that
            // same instance.
            get;
        }

        #endregion

        #region interface functions

        /// <summary>
        /// Called by PCSViewer when a new plugin gets connected.
        /// </summary>
        /// <param name="Parent"> A reference to the PCSViewer MDI form.</param>
        void OnConnect( IPCSViewer Parent );
        
        /// <summary>
        /// Called by PCSViewer when a new file is opened in the PCSViewer.
        /// </summary>
        /// <param name="File"> A reference to the opened file.</param>
        bool OnOpen( ExportDocument Document );

        /// <summary>
        /// Called by PCSViewer before a file is closed.
        /// </summary>
        /// <param name="File"> A reference to the file that gets closed. </param>
        void OnClose( ExportDocument Document );

        /// <summary>
        /// Called before the application gets closed. This way the plugin may stop this.
        /// </summary>
        /// <returns> True to let the application close, false to prevent this. </returns>
        bool OnExit();

        #endregion

    }
}
