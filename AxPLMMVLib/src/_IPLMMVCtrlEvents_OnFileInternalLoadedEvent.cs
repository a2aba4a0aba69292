/*
 * Holds the arguments of the viewer control's OnFileInternalLoaded callback as public fields: the
 * file name, a document id and an application id.
 */
namespace AxPLMMVLib
{
    public class _IPLMMVCtrlEvents_OnFileInternalLoadedEvent
    {
        public string bstrFile;

        public int lDocID;

        public int lApplID;

        public _IPLMMVCtrlEvents_OnFileInternalLoadedEvent(string bstrFile, int lDocID, int lApplID)
        {
            this.bstrFile = bstrFile;
            this.lDocID = lDocID;
            this.lApplID = lApplID;
        }
    }
}
