/*
 * Connects .NET delegates to the COM connection point that raises the two hyperlink-click events
 * of a view. The constructor only stores the connection point container. The first add looks up
 * the connection point and creates the sink list. Each add registers its own sink helper with the
 * connection point and keeps it with its cookie. A remove unregisters the matching helper, and
 * removing the last one releases the connection point, so a later add starts over. All of this
 * state is changed only under a lock on the instance.
 */
namespace PLMMultiView
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;

    internal sealed partial class _DMViewEvents_EventProvider :_DMViewEvents_Event,IDisposable
    {
        /// <summary>
        /// Set once by the constructor and queried by Init each time the connection point has to be
        /// found again.
        /// </summary>
        private UCOMIConnectionPointContainer m_ConnectionPointContainer; 
        /// <summary>
        /// One sink helper per added handler; each helper stores its own cookie and the delegate
        /// for one of the two events.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null before the first add and after the last remove; add tests it to decide whether Init
        /// must run.
        /// </summary>
        private UCOMIConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Finds the connection point for the event interface named by the GUID and starts an empty
        /// helper list; it must run before any Advise.
        /// </summary>
        void Init()
        {
            UCOMIConnectionPoint tmp = null;
            Guid tmpGUID = new Guid(new Byte[]{145,106,45,219,139,173,174,65,164,126,116,181,87,119,55,186});
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGUID,out tmp);
            m_ConnectionPoint = tmp;
            m_aEventSinkHelpers = new ArrayList();
        }
            

        public void add_NewHyperlinkClicked(_DMViewEvents_NewHyperlinkClickedEventHandler handler)
        {
            lock(this)
            {
                if(m_ConnectionPoint == null)
                {
                    Init();
                }
                
                _DMViewEvents_SinkHelper tmp = new _DMViewEvents_SinkHelper();
                int cookie = 0;
                // The cookie returned by Advise is the only handle Unadvise accepts, so it is
                // stored on the helper that remove later finds.
                m_ConnectionPoint.Advise(tmp,out cookie);
                tmp.m_dwCookie = cookie;
                tmp.m_NewHyperlinkClickedDelegate = handler;
                m_aEventSinkHelpers.Add(tmp);
            }
        }

        public void remove_NewHyperlinkClicked(_DMViewEvents_NewHyperlinkClickedEventHandler handler)
        {
            lock(this)
            {
                // The list is null until the first add and after the last remove.
                if(m_aEventSinkHelpers == null)
                    return;
                // The count is taken before RemoveAt; the loop breaks right after removing, so
                // shifted entries are never read, and count==1 means the removed helper was the
                // only one.
                int count = m_aEventSinkHelpers.Count ;
                for (int i = 0 ; i < count ; i++)
                {
                    _DMViewEvents_SinkHelper tmp = (_DMViewEvents_SinkHelper)m_aEventSinkHelpers[i];
                    // Helpers made for the other event hold null here and are skipped; only the
                    // first helper whose delegate equals the handler is removed.
                    if(tmp.m_NewHyperlinkClickedDelegate != null && tmp.m_NewHyperlinkClickedDelegate.Equals(handler) )
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(tmp.m_dwCookie);

                        //if this is last one kill the connection point
                        if(count==1)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }


        public void add_HyperlinkClicked(_DMViewEvents_HyperlinkClickedEventHandler handler)
        {
            lock(this)
            {
                if(m_ConnectionPoint == null)
                {
                    Init();
                }
                
                _DMViewEvents_SinkHelper tmp = new _DMViewEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(tmp,out cookie);
                tmp.m_dwCookie = cookie;
                tmp.m_HyperlinkClickedDelegate = handler;
                m_aEventSinkHelpers.Add(tmp);
            }
        }

        public void remove_HyperlinkClicked(_DMViewEvents_HyperlinkClickedEventHandler handler)
        {
            lock(this)
            {
                // The list is null until the first add and after the last remove.
                if(m_aEventSinkHelpers == null)
                    return;
                int count = m_aEventSinkHelpers.Count ;
                for (int i = 0 ; i < count ; i++)
                {
                    _DMViewEvents_SinkHelper tmp = (_DMViewEvents_SinkHelper)m_aEventSinkHelpers[i];
                    // Same matching as the other remove: helpers made for NewHyperlinkClicked hold
                    // null here, and only the first equal delegate is removed.
                    if(tmp.m_HyperlinkClickedDelegate != null && tmp.m_HyperlinkClickedDelegate.Equals(handler) )
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(tmp.m_dwCookie);

                        //if this is last one kill the connection point
                        if(count==1)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the object does not implement
        /// UCOMIConnectionPointContainer.
        /// </summary>
        public _DMViewEvents_EventProvider(object container)
        {
            m_ConnectionPointContainer = (UCOMIConnectionPointContainer)container;
        }

        #region IDisposable Members

        /// <summary>
        /// Runs Finalize directly, then GC.SuppressFinalize keeps the garbage collector from
        /// running it a second time.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
