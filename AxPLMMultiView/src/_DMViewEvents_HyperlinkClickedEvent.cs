/*
 * Carries a HyperlinkClicked event's two arguments, an ID and a URL string, as public fields.
 */
namespace AxPLMMultiView
{
    public class _DMViewEvents_HyperlinkClickedEvent
    {
        public int lRCID;

        public string bstrURL;

        public _DMViewEvents_HyperlinkClickedEvent(int lRCID, string bstrURL)
        {
            this.lRCID = lRCID;
            this.bstrURL = bstrURL;
        }
    }
}
