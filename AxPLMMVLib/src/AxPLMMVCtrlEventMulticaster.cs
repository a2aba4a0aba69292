/*
 * Receives callbacks through the PLMMVLib._IPLMMVCtrlEvents interface and relays them to the
 * AxPLMMVCtrl given at construction. Each callback packs its arguments, in the same order, into a
 * matching event object. It then calls the parent's corresponding Raise method, with the parent as
 * the sender, so handlers see the control as the source.
 */
namespace AxPLMMVLib
{
    /// <summary>
    /// With ClassInterfaceType.None, COM gets no class interface, so callers reach this object only
    /// through the implemented event interface.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxPLMMVCtrlEventMulticaster : PLMMVLib._IPLMMVCtrlEvents
    {
        /// <summary>
        /// Set only by the constructor; every callback dereferences it, so a null parent makes each
        /// callback throw NullReferenceException.
        /// </summary>
        private AxPLMMVLib.AxPLMMVCtrl parent;

        public AxPLMMVCtrlEventMulticaster(AxPLMMVLib.AxPLMMVCtrl parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Being virtual, a derived multicaster can override a callback and alter or suppress what
        /// reaches the parent.
        /// </summary>
        public virtual void OnHyperlinkClicked(int lRCID, int lBmkID, int lDocID, string bstrURL)
        {
            AxPLMMVLib._IPLMMVCtrlEvents_OnHyperlinkClickedEvent e = new AxPLMMVLib._IPLMMVCtrlEvents_OnHyperlinkClickedEvent(lRCID, lBmkID, lDocID, bstrURL);
            this.parent.RaiseOnOnHyperlinkClicked(this.parent, e);
        }

        public virtual void OnMenuPdeDocClicked(int lPDE_DOC_ID, int lPDE_FOLDER_ID, int lPDE_DOC_OBJ_TYPE, int lRCID, int lBmkID, int lDocID, string bstrURL)
        {
            AxPLMMVLib._IPLMMVCtrlEvents_OnMenuPdeDocClickedEvent e = new AxPLMMVLib._IPLMMVCtrlEvents_OnMenuPdeDocClickedEvent(lPDE_DOC_ID, lPDE_FOLDER_ID, lPDE_DOC_OBJ_TYPE, lRCID, lBmkID, lDocID, bstrURL);
            this.parent.RaiseOnOnMenuPdeDocClicked(this.parent, e);
        }

        public virtual void OnFileInternalLoaded(string bstrFile, int lDocID, int lApplID)
        {
            AxPLMMVLib._IPLMMVCtrlEvents_OnFileInternalLoadedEvent e = new AxPLMMVLib._IPLMMVCtrlEvents_OnFileInternalLoadedEvent(bstrFile, lDocID, lApplID);
            this.parent.RaiseOnOnFileInternalLoaded(this.parent, e);
        }

        public virtual void OnPCDRedliningCreated(string bstrOrigFile, int lDocID, int lApplID, string bstrRMLFile)
        {
            AxPLMMVLib._IPLMMVCtrlEvents_OnPCDRedliningCreatedEvent e = new AxPLMMVLib._IPLMMVCtrlEvents_OnPCDRedliningCreatedEvent(bstrOrigFile, lDocID, lApplID, bstrRMLFile);
            this.parent.RaiseOnOnPCDRedliningCreated(this.parent, e);
        }
    }
}
