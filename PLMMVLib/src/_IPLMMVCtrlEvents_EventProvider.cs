/*
 * Connects .NET event subscriptions to a COM connection point. Each add_ method finds the
 * connection point on the wrapped container the first time it is needed, advises a new sink helper
 * that carries only that handler, and records the helper in a shared list. Each remove_ method
 * finds the first helper holding an equal delegate for its event and unadvises it by cookie. If
 * that helper was the last one in the list, it releases the connection point and drops the list,
 * so the next add starts over through Init. All four events share the one list and connection
 * point, and every add and remove body locks on the instance.
 */
#pragma warning disable 1591

namespace PLMMVLib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    internal sealed partial class _IPLMMVCtrlEvents_EventProvider : 
        _IPLMMVCtrlEvents_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor; Init asks it for the connection point again whenever the
        /// point has been released.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// One sink helper per subscribed handler, across all four events; null before the first
        /// add and after the last helper has been removed.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null means not connected; the add_ methods test this to decide whether Init must run
        /// first.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up the connection point for the event interface whose id is built from the byte
        /// array, then starts an empty helper list, replacing any earlier one.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmpConnectionPoint = null;
            Guid _uuid = new Guid(new Byte[] { 224, 174, 128, 182, 170, 89, 209, 74, 172, 50, 217, 34, 177, 44, 152, 228});
            // The ComTypes signature returns void, so a failing lookup surfaces as a COMException
            // through interop rather than as a null point.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref _uuid, out tmpConnectionPoint);
            this.m_ConnectionPoint = tmpConnectionPoint;
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public void add_OnHyperlinkClicked(_IPLMMVCtrlEvents_OnHyperlinkClickedEventHandler handler)
        {
            lock (this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                // Each handler gets its own helper and its own Advise call, so adding the same
                // delegate twice makes two connections that need two removes.
                _IPLMMVCtrlEvents_SinkHelper tmpSinkHelper = new _IPLMMVCtrlEvents_SinkHelper();
                int tmpCookie;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                // The cookie stays on the helper because Unadvise needs it to end exactly this
                // connection.
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnHyperlinkClickedDelegate = handler;
                // Added only after Advise returns, so an Advise that throws leaves no helper in
                // the list.
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }

        public void remove_OnHyperlinkClicked(_IPLMMVCtrlEvents_OnHyperlinkClickedEventHandler handler)
        {
            // Nothing has been subscribed since the last full teardown, so there is nothing to
            // unadvise.
            if ((this.m_aEventSinkHelpers == null))
            {
                return;
            }
            lock (this)
            {
                int tmpCount;
                // This counts helpers for all events, not only this one.
                tmpCount = this.m_aEventSinkHelpers.Count;
                for (int i = 0; (i < tmpCount); i = (i + 1))
                {
                    _IPLMMVCtrlEvents_SinkHelper tmpSinkHelper = ((_IPLMMVCtrlEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    // Helpers made for other events leave this field null and are skipped; the
                    // loop stops at the first equal delegate, so only one subscription is removed
                    // per call.
                    if (((tmpSinkHelper.m_OnHyperlinkClickedDelegate != null) 
                                && tmpSinkHelper.m_OnHyperlinkClickedDelegate.Equals(handler)))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                        // More than one helper before removal means others remain, so the
                        // connection point is kept; for example, a count of 3 drops to 2 and the
                        // loop ends.
                        if ((tmpCount > 1))
                        {
                            break;
                        }
                        else
                        {
                            // This was the last helper, so the COM connection point is released
                            // and both fields are cleared; the next add_ call then runs Init
                            // again.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnHyperlinkClicked, storing the handler in the menu-click field of its
        /// helper.
        /// </summary>
        public void add_OnMenuPdeDocClicked(_IPLMMVCtrlEvents_OnMenuPdeDocClickedEventHandler handler)
        {
            lock (this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IPLMMVCtrlEvents_SinkHelper tmpSinkHelper = new _IPLMMVCtrlEvents_SinkHelper();
                int tmpCookie;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnMenuPdeDocClickedDelegate = handler;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }

        /// <summary>
        /// Same search, unadvise and teardown as remove_OnHyperlinkClicked, matching on the
        /// menu-click delegate field.
        /// </summary>
        public void remove_OnMenuPdeDocClicked(_IPLMMVCtrlEvents_OnMenuPdeDocClickedEventHandler handler)
        {
            if ((this.m_aEventSinkHelpers == null))
            {
                return;
            }
            lock (this)
            {
                int tmpCount;
                tmpCount = this.m_aEventSinkHelpers.Count;
                for (int i = 0; (i < tmpCount); i = (i + 1))
                {
                    _IPLMMVCtrlEvents_SinkHelper tmpSinkHelper = ((_IPLMMVCtrlEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((tmpSinkHelper.m_OnMenuPdeDocClickedDelegate != null) 
                                && tmpSinkHelper.m_OnMenuPdeDocClickedDelegate.Equals(handler)))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                        if ((tmpCount > 1))
                        {
                            break;
                        }
                        else
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnHyperlinkClicked, storing the handler in the file-loaded field of
        /// its helper.
        /// </summary>
        public void add_OnFileInternalLoaded(_IPLMMVCtrlEvents_OnFileInternalLoadedEventHandler handler)
        {
            lock (this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IPLMMVCtrlEvents_SinkHelper tmpSinkHelper = new _IPLMMVCtrlEvents_SinkHelper();
                int tmpCookie;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnFileInternalLoadedDelegate = handler;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }

        /// <summary>
        /// Same search, unadvise and teardown as remove_OnHyperlinkClicked, matching on the
        /// file-loaded delegate field.
        /// </summary>
        public void remove_OnFileInternalLoaded(_IPLMMVCtrlEvents_OnFileInternalLoadedEventHandler handler)
        {
            if ((this.m_aEventSinkHelpers == null))
            {
                return;
            }
            lock (this)
            {
                int tmpCount;
                tmpCount = this.m_aEventSinkHelpers.Count;
                for (int i = 0; (i < tmpCount); i = (i + 1))
                {
                    _IPLMMVCtrlEvents_SinkHelper tmpSinkHelper = ((_IPLMMVCtrlEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((tmpSinkHelper.m_OnFileInternalLoadedDelegate != null) 
                                && tmpSinkHelper.m_OnFileInternalLoadedDelegate.Equals(handler)))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                        if ((tmpCount > 1))
                        {
                            break;
                        }
                        else
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnHyperlinkClicked, storing the handler in the redlining-created field
        /// of its helper.
        /// </summary>
        public void add_OnPCDRedliningCreated(_IPLMMVCtrlEvents_OnPCDRedliningCreatedEventHandler handler)
        {
            lock (this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IPLMMVCtrlEvents_SinkHelper tmpSinkHelper = new _IPLMMVCtrlEvents_SinkHelper();
                int tmpCookie;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnPCDRedliningCreatedDelegate = handler;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }

        /// <summary>
        /// Same search, unadvise and teardown as remove_OnHyperlinkClicked, matching on the
        /// redlining-created delegate field.
        /// </summary>
        public void remove_OnPCDRedliningCreated(_IPLMMVCtrlEvents_OnPCDRedliningCreatedEventHandler handler)
        {
            if ((this.m_aEventSinkHelpers == null))
            {
                return;
            }
            lock (this)
            {
                int tmpCount;
                tmpCount = this.m_aEventSinkHelpers.Count;
                for (int i = 0; (i < tmpCount); i = (i + 1))
                {
                    _IPLMMVCtrlEvents_SinkHelper tmpSinkHelper = ((_IPLMMVCtrlEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((tmpSinkHelper.m_OnPCDRedliningCreatedDelegate != null) 
                                && tmpSinkHelper.m_OnPCDRedliningCreatedDelegate.Equals(handler)))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                        if ((tmpCount > 1))
                        {
                            break;
                        }
                        else
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// No connection is made here; the first add_ call does that through Init.
        /// </summary>
        public _IPLMMVCtrlEvents_EventProvider(object container)
        {
            // A non-null container that does not implement IConnectionPointContainer throws
            // InvalidCastException at this cast.
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }

        public void Dispose()
        {
            // Runs the finalizer's cleanup directly; SuppressFinalize then keeps the garbage
            // collector from running it a second time.
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
