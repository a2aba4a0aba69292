/*
 * COM interop for the viewer control's outgoing events. _IPLMMVCtrlEvents is the dispatch
 * interface the control calls back on. Each sink helper implements it and forwards one callback to
 * a delegate that takes the raw arguments. The event provider keeps the advised sinks with their
 * cookies. Its Finalize unadvises all of them and releases the connection point.
 */
using System;
using System.Runtime.InteropServices;

namespace PLMMVLib
{
    /// <summary>
    /// Outgoing event interface of the viewer control (IID as _IPLMMVCtrlEvents_EventProvider looks
    /// it up).
    /// </summary>
    [Guid("B680AEE0-59AA-4AD1-AC32-D922B12C98E4"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface _IPLMMVCtrlEvents
    {
        /// <summary>
        /// Method order and parameter types must match the control's event interface. The
        /// AxPLMMVLib event classes store the same values in the same order.
        /// </summary>
        void OnHyperlinkClicked(int lRCID, int lBmkID, int lDocID, string bstrURL);
        void OnMenuPdeDocClicked(int lPDE_DOC_ID, int lPDE_FOLDER_ID, int lPDE_DOC_OBJ_TYPE, int lRCID, int lBmkID, int lDocID, string bstrURL);
        void OnFileInternalLoaded(string bstrFile, int lDocID, int lApplID);
        void OnPCDRedliningCreated(string bstrOrigFile, int lDocID, int lApplID, string bstrRMLFile);
    }

    /// <summary>
    /// The add_ and remove_ pairs are the event accessors of the four events in interface form. The
    /// interface is kept out of COM.
    /// </summary>
    [ComVisible(false)]
    public interface _IPLMMVCtrlEvents_Event
    {
        void add_OnHyperlinkClicked(_IPLMMVCtrlEvents_OnHyperlinkClickedEventHandler handler);
        void remove_OnHyperlinkClicked(_IPLMMVCtrlEvents_OnHyperlinkClickedEventHandler handler);
        void add_OnMenuPdeDocClicked(_IPLMMVCtrlEvents_OnMenuPdeDocClickedEventHandler handler);
        void remove_OnMenuPdeDocClicked(_IPLMMVCtrlEvents_OnMenuPdeDocClickedEventHandler handler);
        void add_OnFileInternalLoaded(_IPLMMVCtrlEvents_OnFileInternalLoadedEventHandler handler);
        void remove_OnFileInternalLoaded(_IPLMMVCtrlEvents_OnFileInternalLoadedEventHandler handler);
        void add_OnPCDRedliningCreated(_IPLMMVCtrlEvents_OnPCDRedliningCreatedEventHandler handler);
        void remove_OnPCDRedliningCreated(_IPLMMVCtrlEvents_OnPCDRedliningCreatedEventHandler handler);
    }

    /// <summary>
    /// These delegates take the callback's arguments directly. Their AxPLMMVLib namesakes instead
    /// take a sender and an event object.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IPLMMVCtrlEvents_OnHyperlinkClickedEventHandler(int lRCID, int lBmkID, int lDocID, string bstrURL);

    [ComVisible(false)]
    public delegate void _IPLMMVCtrlEvents_OnMenuPdeDocClickedEventHandler(int lPDE_DOC_ID, int lPDE_FOLDER_ID, int lPDE_DOC_OBJ_TYPE, int lRCID, int lBmkID, int lDocID, string bstrURL);

    [ComVisible(false)]
    public delegate void _IPLMMVCtrlEvents_OnFileInternalLoadedEventHandler(string bstrFile, int lDocID, int lApplID);

    [ComVisible(false)]
    public delegate void _IPLMMVCtrlEvents_OnPCDRedliningCreatedEventHandler(string bstrOrigFile, int lDocID, int lApplID, string bstrRMLFile);

    /// <summary>
    /// One sink per Advise; it forwards the control's callback to the one delegate it carries.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IPLMMVCtrlEvents_SinkHelper : _IPLMMVCtrlEvents
    {
        /// <summary>
        /// A sink sets only one of these four fields. The other three stay null.
        /// </summary>
        public _IPLMMVCtrlEvents_OnHyperlinkClickedEventHandler m_OnHyperlinkClickedDelegate;
        public _IPLMMVCtrlEvents_OnMenuPdeDocClickedEventHandler m_OnMenuPdeDocClickedDelegate;
        public _IPLMMVCtrlEvents_OnFileInternalLoadedEventHandler m_OnFileInternalLoadedDelegate;
        public _IPLMMVCtrlEvents_OnPCDRedliningCreatedEventHandler m_OnPCDRedliningCreatedDelegate;
        /// <summary>
        /// The cookie from Advise for this sink. Finalize passes it back to Unadvise.
        /// </summary>
        public int m_dwCookie;

        public void OnHyperlinkClicked(int lRCID, int lBmkID, int lDocID, string bstrURL)
        {
            // The null check lets a sink built for another event ignore this callback.
            if (this.m_OnHyperlinkClickedDelegate != null)
            {
                this.m_OnHyperlinkClickedDelegate(lRCID, lBmkID, lDocID, bstrURL);
            }
        }

        public void OnMenuPdeDocClicked(int lPDE_DOC_ID, int lPDE_FOLDER_ID, int lPDE_DOC_OBJ_TYPE, int lRCID, int lBmkID, int lDocID, string bstrURL)
        {
            if (this.m_OnMenuPdeDocClickedDelegate != null)
            {
                this.m_OnMenuPdeDocClickedDelegate(lPDE_DOC_ID, lPDE_FOLDER_ID, lPDE_DOC_OBJ_TYPE, lRCID, lBmkID, lDocID, bstrURL);
            }
        }

        public void OnFileInternalLoaded(string bstrFile, int lDocID, int lApplID)
        {
            if (this.m_OnFileInternalLoadedDelegate != null)
            {
                this.m_OnFileInternalLoadedDelegate(bstrFile, lDocID, lApplID);
            }
        }

        public void OnPCDRedliningCreated(string bstrOrigFile, int lDocID, int lApplID, string bstrRMLFile)
        {
            if (this.m_OnPCDRedliningCreatedDelegate != null)
            {
                this.m_OnPCDRedliningCreatedDelegate(bstrOrigFile, lDocID, lApplID, bstrRMLFile);
            }
        }
    }

    internal sealed partial class _IPLMMVCtrlEvents_EventProvider
    {
        /// <summary>
        /// Unadvises every sink still connected and releases the connection point.
        /// </summary>
        public void Finalize()
        {
            // Locks the provider so Finalize cannot run alongside other code that locks on it.
            lock (this)
            {
                // Null means there is nothing to release: either no connection was made or
                // Finalize has already run, so a second call returns here.
                if ((this.m_ConnectionPoint == null))
                {
                    return;
                }
                // Each sink holds its own cookie, so each advised sink is unadvised separately.
                foreach (_IPLMMVCtrlEvents_SinkHelper tmpSinkHelper in this.m_aEventSinkHelpers)
                {
                    this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                }
                // Releases the runtime's reference to the COM connection point.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                // Clearing both fields makes a later call stop at the null check above.
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
            }
        }
    }
}
