/*
 * Declares the COM interop surface of a native viewer control and its event plumbing. Callers
 * create the control through MView, which maps to MViewClass, and each call is sent to the native
 * object by its dispatch id. The control raises events through the _DMViewEvents source interface.
 * A _DMViewEvents_SinkHelper registered at the connection point receives them and hands the
 * arguments to whichever delegate is set. Finalize later uses each sink's cookie to disconnect it,
 * then releases the connection point, so it belongs after the sinks have been advised.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PLMMultiView
{
    /// <summary>
    /// The body has no implementation: every extern member is routed by the runtime to the wrapped
    /// COM object. The ComSourceInterfaces string is a null-separated list of event interface
    /// names, ended by a double null.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("F73AAAAD-0DE5-45CF-8FE6-53159D32B1A5"), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl), ComSourceInterfaces("PLMMultiView._DMViewEvents\0\0")]
    [ComImport]
    public class MViewClass : _DMView, MView, _DMViewEvents_Event
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void LoadDrawing([MarshalAs(UnmanagedType.BStr), In] string bstrFullDrawingpath);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void ShowNamedView([MarshalAs(UnmanagedType.BStr), In] string bstrViewName);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void ZoomToCoordinates([In] int Left, [In] int Right, [In] int Top, [In] int Bottom);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void ShowNamedViewsDialog();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void SwitchViewer([In] int lViewer);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern void SetIETarget([MarshalAs(UnmanagedType.BStr), In] string bstrTarget, [MarshalAs(UnmanagedType.BStr), In] string bstrEnding);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern void SaveMarkup([MarshalAs(UnmanagedType.BStr), In] string bstrTargetFile);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void LoadPicture([MarshalAs(UnmanagedType.BStr), In] string bstrPath);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void LoadWithIE([MarshalAs(UnmanagedType.BStr), In] string bstrTargetFile, [MarshalAs(UnmanagedType.BStr), In] string bstrEnding);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void ShowPDF([MarshalAs(UnmanagedType.BStr), In] string bstrTargetFilePath);
        /// <summary>
        /// The dispatch ids here must match those in _DMView, because both declare the same members
        /// of the control.
        /// </summary>
        [DispId(6)]
        public virtual extern string bstrFilename { get; set; }
        [DispId(12)]
        public virtual extern int lDocID { get; set; }
        [DispId(13)]
        public virtual extern string strDocID { get; set; }
    }

    /// <summary>
    /// A dispatch-only source interface: the control invokes these callbacks by DispId 1 and 2, so
    /// changing an id breaks delivery of that event.
    /// </summary>
    [Guid("DB2D6A91-AD8B-41AE-A47E-74B5577737BA"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface _DMViewEvents
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        void HyperlinkClicked([In] int lRCID, [MarshalAs(UnmanagedType.BStr), In] string bstrURL);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        void NewHyperlinkClicked([In] int lRCID, [In] int lBmkID, [In] int lDrawingID, [MarshalAs(UnmanagedType.BStr), In] string bstrComplURL);
    }

    /// <summary>
    /// Not visible to COM; its parameters mirror the matching event method, so the sink can pass
    /// arguments through unchanged.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DMViewEvents_HyperlinkClickedEventHandler([In] int lRCID, [MarshalAs(UnmanagedType.BStr), In] string bstrURL);

    [ComVisible(false)]
    public delegate void _DMViewEvents_NewHyperlinkClickedEventHandler([In] int lRCID, [In] int lBmkID, [In] int lDrawingID, [MarshalAs(UnmanagedType.BStr), In] string bstrComplURL);

    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DMViewEvents_SinkHelper : _DMViewEvents
    {
        /// <summary>
        /// Both delegate fields stay null until a handler is attached, and they are public so the
        /// event provider can set them directly.
        /// </summary>
        public _DMViewEvents_NewHyperlinkClickedEventHandler m_NewHyperlinkClickedDelegate;
        public _DMViewEvents_HyperlinkClickedEventHandler m_HyperlinkClickedDelegate;
        /// <summary>
        /// Holds the cookie from the connection point's advise call and is zero until then.
        /// Finalize passes it back to Unadvise, so it must not be changed while the sink is
        /// connected.
        /// </summary>
        public int m_dwCookie;

        public void NewHyperlinkClicked(int lRCID, int lBmkID, int lDrawingID, string bstrComplURL)
        {
            // With no handler attached the callback is dropped, and the control still sees the
            // call return normally.
            if (m_NewHyperlinkClickedDelegate != null)
            {
                m_NewHyperlinkClickedDelegate(lRCID, lBmkID, lDrawingID, bstrComplURL);
                return;
            }
        }

        public void HyperlinkClicked(int lRCID, string bstrURL)
        {
            if (m_HyperlinkClickedDelegate != null)
            {
                m_HyperlinkClickedDelegate(lRCID, bstrURL);
                return;
            }
        }

        /// <summary>
        /// The constructor is internal, so only this assembly creates sinks. It starts with no
        /// cookie and no handlers.
        /// </summary>
        internal _DMViewEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_NewHyperlinkClickedDelegate = null;
            m_HyperlinkClickedDelegate = null;
        }
    }

    /// <summary>
    /// Dispatch interface of the control. The properties use DispIds 6, 12 and 13, so new members
    /// must not assume consecutive ids.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("25D0D728-D16D-4E46-B6D6-F69381BFDBDA")]
    [ComImport]
    public interface _DMView
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        void LoadDrawing([MarshalAs(UnmanagedType.BStr), In] string bstrFullDrawingpath);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        void ShowNamedView([MarshalAs(UnmanagedType.BStr), In] string bstrViewName);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(3)]
        void ZoomToCoordinates([In] int Left, [In] int Right, [In] int Top, [In] int Bottom);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(4)]
        void ShowNamedViewsDialog();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(5)]
        void SwitchViewer([In] int lViewer);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(7)]
        void SetIETarget([MarshalAs(UnmanagedType.BStr), In] string bstrTarget, [MarshalAs(UnmanagedType.BStr), In] string bstrEnding);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(8)]
        void SaveMarkup([MarshalAs(UnmanagedType.BStr), In] string bstrTargetFile);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(9)]
        void LoadPicture([MarshalAs(UnmanagedType.BStr), In] string bstrPath);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(10)]
        void LoadWithIE([MarshalAs(UnmanagedType.BStr), In] string bstrTargetFile, [MarshalAs(UnmanagedType.BStr), In] string bstrEnding);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(11)]
        void ShowPDF([MarshalAs(UnmanagedType.BStr), In] string bstrTargetFilePath);
        [DispId(6)]
        string bstrFilename { get; set; }
        [DispId(12)]
        int lDocID { get; set; }
        [DispId(13)]
        string strDocID { get; set; }
    }

    /// <summary>
    /// Shares its Guid with _DMView; the CoClass attribute lets C# code write new MView(), which
    /// actually creates MViewClass.
    /// </summary>
    [ComImport, Guid("25D0D728-D16D-4E46-B6D6-F69381BFDBDA"), CoClass(typeof(MViewClass))]
    public interface MView : _DMView
    {
    }

    /// <summary>
    /// Empty, because MViewClass declares no events; the event provider adds them by add_/remove_.
    /// </summary>
    [ComVisible(false)]
    public interface _DMViewEvents_Event
    {
    }

    internal sealed partial class _DMViewEvents_EventProvider
    {
        /// <summary>
        /// Unadvises every sink still connected and releases the connection point.
        /// </summary>
        public void Finalize()
        {
            // Locks on the provider instance, so this teardown cannot interleave with other code
            // that locks the same object.
            lock(this)
            {
                // A null connection point means teardown already ran or nothing was ever
                // connected, so a second call does nothing.
                if(m_ConnectionPoint == null)
                    return;
                // Each sink is disconnected by its cookie, so the control stops calling into
                // managed sinks that are about to be dropped.
                foreach(_DMViewEvents_SinkHelper tmp in m_aEventSinkHelpers)
                    m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                // Releases this wrapper's reference to the connection point. Clearing both fields
                // afterwards makes any later call stop at the null check above.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }
}
