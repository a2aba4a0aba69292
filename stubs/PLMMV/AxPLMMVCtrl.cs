// Stand-in for the viewer ActiveX control (PLMMVCtrl) and its AxHost wrapper AxPLMMVLib.AxPLMMVCtrl.
// Mono has no ActiveX (an AxHost cannot be shown), so this is a plain Control that shows the loaded
// file itself: an image as an image, a text file as text, any other file by its name. Its events
// are raised by AxPLMMVCtrlEventMulticaster, as the wrapper's are.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AxPLMMVLib
{
    public class AxPLMMVCtrl : Control, ISupportInitialize
    {
        public event _IPLMMVCtrlEvents_OnHyperlinkClickedEventHandler OnHyperlinkClicked;
        public event _IPLMMVCtrlEvents_OnMenuPdeDocClickedEventHandler OnMenuPdeDocClicked;
        public event _IPLMMVCtrlEvents_OnFileInternalLoadedEventHandler OnFileInternalLoaded;
        public event _IPLMMVCtrlEvents_OnPCDRedliningCreatedEventHandler OnPCDRedliningCreated;

        public ContainerControl ContainingControl { get; set; }

        public AxHost.State OcxState { get; set; }

        public bool PCDFileMode { get; set; }

        public void BeginInit() { }

        public void EndInit() { }

        public void ClearView()
        {
            while (this.Controls.Count > 0)
            {
                (this.Controls[0] as PictureBox)?.Image?.Dispose();
                this.Controls[0].Dispose();
            }
        }

        public void LoadFile(string bstrFile, int lDocID, int lApplID)
        {
            this.ClearView();
            byte[] data = File.ReadAllBytes(bstrFile);
            Control view;
            try
            {
                view = new PictureBox { Image = Image.FromStream(new MemoryStream(data)), SizeMode = PictureBoxSizeMode.Zoom };
            }
            catch (ArgumentException)
            {
                if (Array.IndexOf(data, (byte)0) < 0)
                    view = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Text = File.ReadAllText(bstrFile) };
                else
                    view = new Label { Text = bstrFile.Substring(bstrFile.LastIndexOfAny(new[] { '\\', '/' }) + 1), TextAlign = ContentAlignment.MiddleCenter };
            }
            view.Dock = DockStyle.Fill;
            this.Controls.Add(view);
        }

        internal void RaiseOnOnHyperlinkClicked(object sender, _IPLMMVCtrlEvents_OnHyperlinkClickedEvent e)
        {
            this.OnHyperlinkClicked?.Invoke(sender, e);
        }

        internal void RaiseOnOnMenuPdeDocClicked(object sender, _IPLMMVCtrlEvents_OnMenuPdeDocClickedEvent e)
        {
            this.OnMenuPdeDocClicked?.Invoke(sender, e);
        }

        internal void RaiseOnOnFileInternalLoaded(object sender, _IPLMMVCtrlEvents_OnFileInternalLoadedEvent e)
        {
            this.OnFileInternalLoaded?.Invoke(sender, e);
        }

        internal void RaiseOnOnPCDRedliningCreated(object sender, _IPLMMVCtrlEvents_OnPCDRedliningCreatedEvent e)
        {
            this.OnPCDRedliningCreated?.Invoke(sender, e);
        }
    }
}
