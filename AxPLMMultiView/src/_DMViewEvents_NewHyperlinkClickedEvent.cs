/*
 * Carries a NewHyperlinkClicked event's four arguments as public fields: three integer IDs and a
 * URL string, each copied by the constructor.
 */
namespace AxPLMMultiView
{
    public class _DMViewEvents_NewHyperlinkClickedEvent
    {
        public int lRCID;

        public int lBmkID;

        public int lDrawingID;

        public string bstrComplURL;

        public _DMViewEvents_NewHyperlinkClickedEvent(int lRCID, int lBmkID, int lDrawingID, string bstrComplURL)
        {
            this.lRCID = lRCID;
            this.lBmkID = lBmkID;
            this.lDrawingID = lDrawingID;
            this.bstrComplURL = bstrComplURL;
        }
    }
}
