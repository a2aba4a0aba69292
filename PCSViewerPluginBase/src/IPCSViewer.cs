using System.Windows.Forms;

using CompoundDocumentExport;

namespace PCSViewerPluginBase
{
	/// <summary>
	/// What an add-on sees of the host: the main form, the open documents, and the active document.
	/// </summary>
	public interface IPCSViewer
	{		        
        /// <summary>
        /// Gets a reference to the MDIContainer Form. Important to all the neccessary
        /// functions that a Plugin might need.
        /// </summary>
        Form MDIContainer
        {
            get;
        }

        /// <summary>
        /// Gets a reference to the Exportdocumentcollection.
        /// </summary>
        ExportDocumentCollection Documents
        {
            get;
        }

        /// <summary>
        /// Gets a reference to the Active document at this moment.
        /// </summary>
        ExportDocument ActiveDocument
        {
            get;
        }
    }
}
