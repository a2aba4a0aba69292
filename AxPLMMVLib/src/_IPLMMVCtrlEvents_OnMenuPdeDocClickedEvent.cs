/*
 * Holds the seven values of the control's OnMenuPdeDocClicked callback as public fields, in the
 * interop callback's parameter order. The first three ids are specific to this event. The last
 * four have the same shape as the hyperlink event: three ids and a URL.
 */
namespace AxPLMMVLib
{
    public class _IPLMMVCtrlEvents_OnMenuPdeDocClickedEvent
    {
        public int lPDE_DOC_ID;

        public int lPDE_FOLDER_ID;

        public int lPDE_DOC_OBJ_TYPE;

        public int lRCID;

        public int lBmkID;

        public int lDocID;

        public string bstrURL;

        public _IPLMMVCtrlEvents_OnMenuPdeDocClickedEvent(int lPDE_DOC_ID, int lPDE_FOLDER_ID, int lPDE_DOC_OBJ_TYPE, int lRCID, int lBmkID, int lDocID, string bstrURL)
        {
            this.lPDE_DOC_ID = lPDE_DOC_ID;
            this.lPDE_FOLDER_ID = lPDE_FOLDER_ID;
            this.lPDE_DOC_OBJ_TYPE = lPDE_DOC_OBJ_TYPE;
            this.lRCID = lRCID;
            this.lBmkID = lBmkID;
            this.lDocID = lDocID;
            this.bstrURL = bstrURL;
        }
    }
}
