/*
 * Signature for HyperlinkClicked subscribers: sender plus the event's argument object.
 */
namespace AxPLMMultiView
{
    public delegate void _DMViewEvents_HyperlinkClickedEventHandler(object sender, _DMViewEvents_HyperlinkClickedEvent e);
}
