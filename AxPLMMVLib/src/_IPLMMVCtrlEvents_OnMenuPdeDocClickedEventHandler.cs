/*
 * Handler signature for the menu event: the sender plus an event object carrying the callback's
 * values.
 */
namespace AxPLMMVLib
{
    public delegate void _IPLMMVCtrlEvents_OnMenuPdeDocClickedEventHandler(object sender, _IPLMMVCtrlEvents_OnMenuPdeDocClickedEvent e);
}
