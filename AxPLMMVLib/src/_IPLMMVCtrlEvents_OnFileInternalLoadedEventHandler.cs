/*
 * Handler signature for the file-loaded event: the sender plus an event object carrying the
 * callback's values.
 */
namespace AxPLMMVLib
{
    public delegate void _IPLMMVCtrlEvents_OnFileInternalLoadedEventHandler(object sender, _IPLMMVCtrlEvents_OnFileInternalLoadedEvent e);
}
