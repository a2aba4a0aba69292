/*
 * Defines the contracts for export items. The base set is custom properties, comment and
 * delete/modify flags. Containers extend it with an add flag, a frontpage, directory and file
 * collections, add/remove operations, template filling and a progress event.
 */
using CompoundDocumentAccess;

namespace CompoundDocumentExport
{
    public interface IExportBaseItem
    {
        PropertyCollection CustomProperties { get; set; }
        string Comment { get; set; }
        bool AllowDelete { get; set; }
        bool AllowModify { get; set; }
    }

    /// <summary>
    /// ExportDocument implements this; its path-based AddFile reports progress through FileAdding.
    /// </summary>
    public interface IExportParentItem : IExportBaseItem
    {
        bool AllowAdd { get; set; }

        Frontpage Frontpage { get; set; }

        ExportDirectoryCollection Directories { get; }
        ExportFileCollection Files { get; }

        void RemoveDirectory(string DisplayText);
        void RemoveFile(string Filename);

        ExportDirectory AddDirectory(string DisplayText);
        ExportDirectory AddDirectory(string DisplayText, PropertyCollection Properties);
        ExportDirectory AddDirectory(string Path, string DisplayText, PropertyCollection Properties);

        ExportFile AddFile(byte[] Content, string Filename, PropertyCollection Properties, string ExtendedFileProperties);
        ExportFile AddFile(byte[] Content, string Filename, PropertyCollection Properties);
        ExportFile AddFile(string Filepath, PropertyCollection Properties);

        string FillTemplate(string Template);

        event Global.FileAddingDelegate FileAdding;
    }
}
