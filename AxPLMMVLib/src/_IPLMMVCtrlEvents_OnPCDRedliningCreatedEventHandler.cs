/*
 * Handler signature for the redlining event: the sender plus an event object carrying the
 * callback's values.
 */
namespace AxPLMMVLib
{
    public delegate void _IPLMMVCtrlEvents_OnPCDRedliningCreatedEventHandler(object sender, _IPLMMVCtrlEvents_OnPCDRedliningCreatedEvent e);
}
