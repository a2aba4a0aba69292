/*
 * Signature for NewHyperlinkClicked subscribers: sender plus the event's argument object.
 */
namespace AxPLMMultiView
{
    public delegate void _DMViewEvents_NewHyperlinkClickedEventHandler(object sender, _DMViewEvents_NewHyperlinkClickedEvent e);
}
