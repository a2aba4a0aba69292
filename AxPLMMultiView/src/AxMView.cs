/*
 * Hosts a COM ActiveX viewer control inside Windows Forms by deriving from AxHost, which uses the
 * class ID passed to the base constructor to create the control. Once AxHost calls
 * AttachInterfaces, the ocx field holds the control's _DMView interface. Every property and method
 * here forwards its call to that field, and throws InvalidActiveXStateException while the field is
 * still null. CreateSink then connects a sink object to the control's _DMViewEvents connection
 * point and keeps the cookie, so DetachSink can disconnect it later. The two events store their
 * subscribers in delegate fields, which the internal RaiseOn methods invoke.
 */
namespace AxPLMMultiView
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// DefaultEvent makes the designer pick HyperlinkClicked when the control is double-clicked,
    /// and the class ID here is the same one the constructor passes to AxHost.
    /// </summary>
    [DefaultEvent("HyperlinkClicked"), AxHost.ClsidAttribute("{f73aaaad-0de5-45cf-8fe6-53159d32b1a5}"), DesignTimeVisible(true)]
    public class AxMView : AxHost
    {
        /// <summary>
        /// Interface of the running control, which stays null until AttachInterfaces succeeds; each
        /// property and method below checks it before use.
        /// </summary>
        private PLMMultiView._DMView ocx;
        private AxMViewEventMulticaster eventMulticaster;
        /// <summary>
        /// Connection made by CreateSink, which DetachSink disconnects through; it stays null if
        /// the connection attempt failed.
        /// </summary>
        private ConnectionPointCookie cookie;
        /// <summary>
        /// Subscriber list for NewHyperlinkClicked; it is null while nobody is subscribed, because
        /// Delegate.Remove returns null once the last handler is removed.
        /// </summary>
        private _DMViewEvents_NewHyperlinkClickedEventHandler newHyperlinkClickedHandler;
        private _DMViewEvents_HyperlinkClickedEventHandler hyperlinkClickedHandler;

        /// <summary>
        /// AxHost uses this class ID to create the underlying ActiveX control.
        /// </summary>
        public AxMView() : base("f73aaaad-0de5-45cf-8fe6-53159d32b1a5")
        {

        }

        #region bstrFilename
        /// <summary>ファイル名</summary>
        [DispId(6), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string bstrFilename
        {
            // Hidden serialization keeps the designer from writing this value into generated code,
            // so it is set only at run time, once ocx exists.
            get
            {
                // A null ocx means the control's interface is not attached yet or the cast in
                // AttachInterfaces failed; the exception names the property and records whether it
                // was a get or a set.
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("bstrFilename", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.bstrFilename;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("bstrFilename", ActiveXInvokeKind.PropertySet);
                }
                ocx.bstrFilename = value;
            }
        }

        #endregion
        #region lDocID
        /// <summary>ドキュメントID</summary>
        [DispId(0xc), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int lDocID
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("lDocID", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.lDocID;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("lDocID", ActiveXInvokeKind.PropertySet);
                }
                ocx.lDocID = value;
            }
        }

        #endregion
        #region strDocID
        /// <summary>ドキュメントID(文字列型)</summary>
        [DispId(13), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string strDocID
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("strDocID", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.strDocID;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("strDocID", ActiveXInvokeKind.PropertySet);
                }
                ocx.strDocID = value;
            }
        }

        #endregion
        #region NewHyperlinkClicked
        public event _DMViewEvents_NewHyperlinkClickedEventHandler NewHyperlinkClicked
        {
            // Synchronized locks on this instance, so concurrent add and remove calls cannot lose
            // a handler while the combined delegate is rebuilt.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Delegate.Combine with a null field simply returns value, so the first
                // subscription needs no special case.
                this.newHyperlinkClickedHandler = (_DMViewEvents_NewHyperlinkClickedEventHandler) Delegate.Combine(this.newHyperlinkClickedHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.newHyperlinkClickedHandler = (_DMViewEvents_NewHyperlinkClickedEventHandler) Delegate.Remove(this.newHyperlinkClickedHandler, value);
            }
        }
        #endregion
        #region HyperlinkClicked
        public event _DMViewEvents_HyperlinkClickedEventHandler HyperlinkClicked
        {
            // Same locking and combine rules as NewHyperlinkClicked, applied to the separate
            // hyperlinkClickedHandler field.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.hyperlinkClickedHandler = (_DMViewEvents_HyperlinkClickedEventHandler) Delegate.Combine(this.hyperlinkClickedHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.hyperlinkClickedHandler = (_DMViewEvents_HyperlinkClickedEventHandler) Delegate.Remove(this.hyperlinkClickedHandler, value);
            }
        }
        #endregion
        #region ShowPDF
        /// <summary>PDF形式で表示</summary>
        public virtual void ShowPDF(string bstrTargetFilePath)
        {
            // Same guard as the properties: a call made before the interface is attached fails
            // here with a named exception instead of a null reference.
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ShowPDF", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ShowPDF(bstrTargetFilePath);
        }
        #endregion
        #region LoadWithIE
        /// <summary>IEに表示</summary>
        public virtual void LoadWithIE(string bstrTargetFile, string bstrEnding)
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("LoadWithIE", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.LoadWithIE(bstrTargetFile, bstrEnding);
        }
        #endregion
        #region LoadPicture
        /// <summary>画像を表示する</summary>
        public virtual void LoadPicture(string bstrPath)
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("LoadPicture", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.LoadPicture(bstrPath);
        }
        #endregion
        #region SaveMarkup
        /// <summary>マークアップを保存</summary>
        public virtual void SaveMarkup(string bstrTargetFile)
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("SaveMarkup", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SaveMarkup(bstrTargetFile);
        }
        #endregion
        #region SetIETarget
        /// <summary>IEで表示する対象と拡張子を指定する</summary>
        public virtual void SetIETarget(string bstrTarget, string bstrEnding)
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("SetIETarget", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SetIETarget(bstrTarget, bstrEnding);
        }
        #endregion
        #region SwitchViewer
        /// <summary>ビューアを切り替える</summary>
        public virtual void SwitchViewer(int lViewer)
        {
            // lViewer is passed unchanged, and no range check happens on this side.
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("SwitchViewer", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SwitchViewer(lViewer);
        }
        #endregion
        #region ShowNamedViewsDialog
        /// <summary>名前付きビューのダイアログを表示</summary>
        public virtual void ShowNamedViewsDialog()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ShowNamedViewsDialog", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ShowNamedViewsDialog();
        }
        #endregion
        #region ZoomToCoordinates
        /// <summary>座標を指定して表示</summary>
        public virtual void ZoomToCoordinates(int left, int right, int top, int bottom)
        {
            // The edges go in the order left, right, top, bottom, which differs from the left,
            // top, right, bottom order of a rectangle, so callers must match it.
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ZoomToCoordinates", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ZoomToCoordinates(left, right, top, bottom);
        }
        #endregion
        #region ShowNamedView
        /// <summary>名前付きビューをビューアに表示</summary>
        public virtual void ShowNamedView(string bstrViewName)
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ShowNamedView", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ShowNamedView(bstrViewName);
        }
        #endregion
        #region LoadDrawing
        /// <summary>図面を表示</summary>
        public virtual void LoadDrawing(string bstrFullDrawingpath)
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("LoadDrawing", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.LoadDrawing(bstrFullDrawingpath);
        }
        #endregion

        protected override void CreateSink()
        {
            try
            {
                // Uses ocx, so this relies on AttachInterfaces having run first; any failure is
                // swallowed, leaving cookie null and no events connected.
                this.eventMulticaster = new AxMViewEventMulticaster(this);
                // Advises the control's _DMViewEvents connection point with the sink; the cookie
                // returned is what DetachSink needs to disconnect.
                this.cookie = new ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(PLMMultiView._DMViewEvents));
            }
            catch (Exception)
            {
            }
        }

        protected override void DetachSink()
        {
            try
            {
                // If CreateSink failed, cookie is null and this throws, but the empty catch
                // absorbs it, so detaching never propagates an error.
                this.cookie.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        protected override void AttachInterfaces()
        {
            try
            {
                // If the cast to _DMView fails, the exception is swallowed and ocx stays null, so
                // every later property or method call throws InvalidActiveXStateException.
                this.ocx = (PLMMultiView._DMView) base.GetOcx();
            }
            catch (Exception)
            {
            }
        }

        internal void RaiseOnNewHyperlinkClicked(object sender, _DMViewEvents_NewHyperlinkClickedEvent e)
        {
            // With no subscribers the field is null, and this check skips the call instead of
            // throwing.
            if (this.newHyperlinkClickedHandler != null)
            {
                // Sender and arguments are passed through unchanged to every subscribed handler.
                this.newHyperlinkClickedHandler(sender, e);
            }
        }

        internal void RaiseOnHyperlinkClicked(object sender, _DMViewEvents_HyperlinkClickedEvent e)
        {
            // Same null check for the HyperlinkClicked subscribers.
            if (this.hyperlinkClickedHandler != null)
            {
                this.hyperlinkClickedHandler(sender, e);
            }
        }
    }
}
