namespace AxPLMMVLib
{
    /// <summary>
    /// Signature every handler of the OnHyperlinkClicked event has to match.
    /// </summary>
    public delegate void _IPLMMVCtrlEvents_OnHyperlinkClickedEventHandler(object sender, _IPLMMVCtrlEvents_OnHyperlinkClickedEvent e);
}
