/*
 * Holds the values of the control's OnHyperlinkClicked callback as public fields: three integer
 * ids and the URL, in the interop callback's parameter order.
 */
namespace AxPLMMVLib
{
    public class _IPLMMVCtrlEvents_OnHyperlinkClickedEvent
    {
        public int lRCID;

        public int lBmkID;

        public int lDocID;

        public string bstrURL;

        public _IPLMMVCtrlEvents_OnHyperlinkClickedEvent(int lRCID, int lBmkID, int lDocID, string bstrURL)
        {
            this.lRCID = lRCID;
            this.lBmkID = lBmkID;
            this.lDocID = lDocID;
            this.bstrURL = bstrURL;
        }
    }
}
