/*
 * A Windows Forms dialog for editing a customer member's signature text, with a toolbar that
 * saves, clears, or inserts fixed text and angle-bracket placeholder tokens at the caret. The
 * member is passed to the constructor, which sets its RawSignature flag and fills the text box
 * from its Signature. Each toolbar click goes to one handler, which switches on the clicked tool's
 * key. Saving writes the text back to the member, with autoUpdate set true only around that
 * assignment, and then closes the form. Only the constructor that takes a member stores one, so
 * the save path needs an instance built that way.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;

namespace CustomerInformationLib
{
    public class CustomerMemberSignaturConfig : System.Windows.Forms.Form
    {
        #region Private Variable
        /// <summary>
        /// The member whose signature is edited; it is set only by the constructor that takes a
        /// member and is used by the save branch.
        /// </summary>
        private CustomerMember m_currentCustomerMember;
        /// <summary>
        /// Holds the caret position read before the text box's Text is replaced, so the caret can
        /// be put back just after the inserted token.
        /// </summary>
        private int currentSelectionStart;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager utmMain;
        private System.Windows.Forms.Panel CustomerMemberSignaturConfig_Fill_Panel;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _CustomerMemberSignaturConfig_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _CustomerMemberSignaturConfig_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _CustomerMemberSignaturConfig_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _CustomerMemberSignaturConfig_Toolbars_Dock_Area_Bottom;
        private plmTextBox.TBox txtSignature;
        private System.ComponentModel.IContainer components;
        
        #endregion
        /// <summary>
        /// The components container owns utmMain, so disposing it also releases the toolbar
        /// manager.
        /// </summary>
        protected override void Dispose(bool disposing) //Methode sorgt für das korrekte Entladen der Daten nach Gebrauch
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The tool keys given here ("save", "clear", "mfg", "Name", "PLZ" and so on) are the exact
        /// strings the ToolClick switch matches, so renaming a key here needs the matching case
        /// changed too. The visible toolbar holds save, clear and the "textmarken" popup, and the
        /// popup lists sixteen insert buttons.
        /// </summary>
        private void InitializeComponent() //Methode erstellt das eigentliche Fenster
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("tbMain");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("save");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("clear");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("textmarken");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("save");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.Resources.ResourceManager manager = new System.Resources.ResourceManager(typeof(CustomerMemberSignaturConfig));
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("clear");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("mfg");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Name");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("firstname");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("surname");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("customer");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("street");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("PLZ");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("City");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("division");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("customerphone");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("cmemberphone");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("customerfax");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool17 = new Infragistics.Win.UltraWinToolbars.ButtonTool("cmemberfax");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool18 = new Infragistics.Win.UltraWinToolbars.ButtonTool("email");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("textmarken");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool19 = new Infragistics.Win.UltraWinToolbars.ButtonTool("mfg");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Name");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool21 = new Infragistics.Win.UltraWinToolbars.ButtonTool("firstname");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool22 = new Infragistics.Win.UltraWinToolbars.ButtonTool("surname");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool23 = new Infragistics.Win.UltraWinToolbars.ButtonTool("position");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool24 = new Infragistics.Win.UltraWinToolbars.ButtonTool("intposition");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool25 = new Infragistics.Win.UltraWinToolbars.ButtonTool("cmemberphone");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool26 = new Infragistics.Win.UltraWinToolbars.ButtonTool("cmemberfax");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool27 = new Infragistics.Win.UltraWinToolbars.ButtonTool("email");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool28 = new Infragistics.Win.UltraWinToolbars.ButtonTool("division");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool29 = new Infragistics.Win.UltraWinToolbars.ButtonTool("customer");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool30 = new Infragistics.Win.UltraWinToolbars.ButtonTool("street");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool31 = new Infragistics.Win.UltraWinToolbars.ButtonTool("PLZ");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool32 = new Infragistics.Win.UltraWinToolbars.ButtonTool("City");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool33 = new Infragistics.Win.UltraWinToolbars.ButtonTool("customerphone");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool34 = new Infragistics.Win.UltraWinToolbars.ButtonTool("customerfax");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool35 = new Infragistics.Win.UltraWinToolbars.ButtonTool("position");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool36 = new Infragistics.Win.UltraWinToolbars.ButtonTool("intposition");
            this.utmMain = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this.CustomerMemberSignaturConfig_Fill_Panel = new System.Windows.Forms.Panel();
            this.txtSignature = new plmTextBox.TBox();
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            ((System.ComponentModel.ISupportInitialize)(this.utmMain)).BeginInit();
            this.CustomerMemberSignaturConfig_Fill_Panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtSignature)).BeginInit();
            this.SuspendLayout();
            // 
            // utmMain
            // 
            this.utmMain.DesignerFlags = 1;
            this.utmMain.DockWithinContainer = this;
            this.utmMain.ShowFullMenusDelay = 500;
            this.utmMain.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.WindowsXPCommandBar;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.Text = "tbMain";
            popupMenuTool1.InstanceProps.IsFirstInGroup = true;
            ultraToolbar1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool7,
            buttonTool8,
            popupMenuTool1});
            this.utmMain.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
            this.utmMain.ToolbarSettings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            this.utmMain.ToolbarSettings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
            this.utmMain.ToolbarSettings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
            this.utmMain.ToolbarSettings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
            this.utmMain.ToolbarSettings.AllowDockTop = Infragistics.Win.DefaultableBoolean.False;
            this.utmMain.ToolbarSettings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            this.utmMain.ToolbarSettings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            this.utmMain.ToolbarSettings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            this.utmMain.ToolbarSettings.GrabHandleStyle = Infragistics.Win.UltraWinToolbars.GrabHandleStyle.None;
            appearance1.Image = ((object)(manager.GetObject("appearance1.Image")));
            buttonTool1.SharedProps.AppearancesSmall.Appearance = appearance1;
            buttonTool1.SharedProps.Caption = "Speichern u. Schließen";
            buttonTool1.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance2.Image = ((object)(manager.GetObject("appearance2.Image")));
            buttonTool2.SharedProps.AppearancesSmall.Appearance = appearance2;
            buttonTool2.SharedProps.Caption = "Leeren";
            buttonTool2.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            buttonTool3.SharedProps.Caption = "Mit freundlichen Grüßen";
            buttonTool4.SharedProps.Caption = "Name";
            buttonTool5.SharedProps.Caption = "Vorname";
            buttonTool6.SharedProps.Caption = "Nachname";
            buttonTool9.SharedProps.Caption = "Firma";
            buttonTool10.SharedProps.Caption = "Straße";
            buttonTool11.SharedProps.Caption = "PLZ";
            buttonTool12.SharedProps.Caption = "Stadt";
            buttonTool13.SharedProps.Caption = "Abteilung";
            buttonTool14.SharedProps.Caption = "Telefon Firma";
            buttonTool15.SharedProps.Caption = "Telefon Mitarbeiter";
            buttonTool16.SharedProps.Caption = "Telefax Firma";
            buttonTool17.SharedProps.Caption = "Telefax Mitarbeiter";
            buttonTool18.SharedProps.Caption = "Email";
            appearance3.Image = ((object)(manager.GetObject("appearance3.Image")));
            popupMenuTool2.SharedProps.AppearancesSmall.Appearance = appearance3;
            popupMenuTool2.SharedProps.Caption = "Textbausteine einfügen";
            popupMenuTool2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool19,
            buttonTool20,
            buttonTool21,
            buttonTool22,
            buttonTool23,
            buttonTool24,
            buttonTool25,
            buttonTool26,
            buttonTool27,
            buttonTool28,
            buttonTool29,
            buttonTool30,
            buttonTool31,
            buttonTool32,
            buttonTool33,
            buttonTool34});
            buttonTool35.SharedProps.Caption = "Position";
            buttonTool36.SharedProps.Caption = "interne Position";
            this.utmMain.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2,
            buttonTool3,
            buttonTool4,
            buttonTool5,
            buttonTool6,
            buttonTool9,
            buttonTool10,
            buttonTool11,
            buttonTool12,
            buttonTool13,
            buttonTool14,
            buttonTool15,
            buttonTool16,
            buttonTool17,
            buttonTool18,
            popupMenuTool2,
            buttonTool35,
            buttonTool36});
            this.utmMain.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.utmMain_ToolClick);
            // 
            // CustomerMemberSignaturConfig_Fill_Panel
            // 
            this.CustomerMemberSignaturConfig_Fill_Panel.Controls.Add(this.txtSignature);
            this.CustomerMemberSignaturConfig_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
            this.CustomerMemberSignaturConfig_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CustomerMemberSignaturConfig_Fill_Panel.Location = new System.Drawing.Point(0, 52); //Signatur, Textfeld
            this.CustomerMemberSignaturConfig_Fill_Panel.Name = "CustomerMemberSignaturConfig_Fill_Panel";
            this.CustomerMemberSignaturConfig_Fill_Panel.Size = new System.Drawing.Size(616, 425);
            this.CustomerMemberSignaturConfig_Fill_Panel.TabIndex = 0;
            // 
            // txtSignature
            // 
            this.txtSignature.AcceptsReturn = true;
            this.txtSignature.AcceptsTab = true;
            this.txtSignature.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSignature.Location = new System.Drawing.Point(0, 0);
            this.txtSignature.Multiline = true;
            this.txtSignature.Name = "txtSignature";
            this.txtSignature.Scrollbars = System.Windows.Forms.ScrollBars.Both;
            this.txtSignature.Size = new System.Drawing.Size(616, 425);
            this.txtSignature.TabIndex = 0;
            // 
            // _CustomerMemberSignaturConfig_Toolbars_Dock_Area_Left
            // 
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 52); //Erstellt, linke Menüleiste
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Left.Name = "_CustomerMemberSignaturConfig_Toolbars_Dock_Area_Left";
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 425);
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Left.ToolbarsManager = this.utmMain;
            // 
            // _CustomerMemberSignaturConfig_Toolbars_Dock_Area_Right
            // 
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right; 
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(616, 52); //Erstellt, rechte Menüleiste
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Right.Name = "_CustomerMemberSignaturConfig_Toolbars_Dock_Area_Right";
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 425);
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Right.ToolbarsManager = this.utmMain;
            // 
            // _CustomerMemberSignaturConfig_Toolbars_Dock_Area_Top
            // 
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0); //Erstellt, obere Menüleiste
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Top.Name = "_CustomerMemberSignaturConfig_Toolbars_Dock_Area_Top";
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(616, 52);
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Top.ToolbarsManager = this.utmMain;
            // 
            // _CustomerMemberSignaturConfig_Toolbars_Dock_Area_Bottom
            // 
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 477);
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Bottom.Name = "_CustomerMemberSignaturConfig_Toolbars_Dock_Area_Bottom";
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(616, 0);
            this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.utmMain;
            // 
            // CustomerMemberSignaturConfig
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(616, 477); // Erstellt, das Gerüst des Fensters
            this.Controls.Add(this.CustomerMemberSignaturConfig_Fill_Panel);
            this.Controls.Add(this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._CustomerMemberSignaturConfig_Toolbars_Dock_Area_Bottom);
            this.Name = "CustomerMemberSignaturConfig";
            this.Text = "Signatur konfigurieren";
            ((System.ComponentModel.ISupportInitialize)(this.utmMain)).EndInit();
            this.CustomerMemberSignaturConfig_Fill_Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtSignature)).EndInit();
            this.ResumeLayout(false);
        }

        public CustomerMemberSignaturConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent must run first, because the last line of this constructor writes to
        /// the text box it creates.
        /// </summary>
        public CustomerMemberSignaturConfig(CustomerMember m_CustomerMember)
        {
            InitializeComponent();
            this.m_currentCustomerMember = m_CustomerMember;
            // RawSignature is set to true before Signature is read, so the text box gets whatever
            // Signature returns while that flag is set.
            this.m_currentCustomerMember.RawSignature = true;
            this.txtSignature.Text = this.m_currentCustomerMember.Signature;
        }

        private void utmMain_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
        {
            switch (e.Tool.Key)
            {
                case "save":
                    // An empty signature needs confirmation; answering No leaves the dialog open
                    // and the member unchanged.
                    if (this.txtSignature.Text.Length == 0)
                    {
                        if (MessageBox.Show("Sind Sie sicher, dass Sie keine Signatur verwenden möchten?", "Achtung!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // autoUpdate is true only while Signature is assigned and is then
                            // reset to false, on both save branches.
                            m_currentCustomerMember.autoUpdate = true;
                            m_currentCustomerMember.Signature = "";
                            m_currentCustomerMember.autoUpdate = false;
                            this.Close();
                        }
                    }
                    else
                    {
                        m_currentCustomerMember.autoUpdate = true;
                        m_currentCustomerMember.Signature = this.txtSignature.Text.ToString();
                        m_currentCustomerMember.autoUpdate = false;
                        this.Close();
                    }
                    break;
                case "clear":
                    // Clear only empties the text box; the member keeps its old signature until
                    // save is clicked.
                    this.txtSignature.Clear();
                    break;
                case ("mfg"):
                    // Every insert case follows the same three steps and adds the token's
                    // character count to the saved position. For example, with the caret at 4 in
                    // "Best", "Mit freundlichen Grüßen" (23 characters) is inserted and the caret
                    // ends at 27.
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    // The token goes in at SelectionStart without removing any selected text, so
                    // selected text stays in place after the token.
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "Mit freundlichen Grüßen");
                    this.txtSignature.SelectionStart = currentSelectionStart + 23;
                    break;
                // The key "Name" inserts the lowercase token "<name>" (6 characters), so a caret
                // at 0 moves to 6.
                case ("Name"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<name>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 6;
                    break;
                case ("firstname"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<firstname>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 11;
                    break;
                case ("surname"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<surname>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 9;
                    break;
                case ("customer"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<customer>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 10;
                    break;
                case ("street"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<street>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 8;
                    break;
                // The key "PLZ" inserts the lowercase token "<plz>", which is 5 characters long,
                // hence the offset of 5.
                case ("PLZ"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<plz>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 5;
                    break;
                // The key "City" inserts "<city>"; the keys differ in case from the tokens, so
                // both must be checked when one is changed.
                case ("City"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<city>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 6;
                    break;
                case ("division"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<division>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 10;
                    break;
                case ("customerphone"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<customerphone>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 15;
                    break;
                // The token "<cmemberphone>" is 14 characters long, and that count is the offset
                // added to the caret.
                case ("cmemberphone"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<cmemberphone>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 14;
                    break;
                case ("customerfax"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<customerfax>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 13;
                    break;
                case ("cmemberfax"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<cmemberfax>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 12;
                    break;
                case ("email"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<email>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 7;
                    break;
                // "position" and "intposition" appear only in the popup menu, not as separate
                // buttons on the visible toolbar.
                case ("position"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<position>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 10;
                    break;
                // A key with no case, such as the popup's own "textmarken" key, leaves the text
                // and caret unchanged.
                case ("intposition"):
                    currentSelectionStart = this.txtSignature.SelectionStart;
                    this.txtSignature.Text = this.txtSignature.Text.Insert(this.txtSignature.SelectionStart, "<intposition>");
                    this.txtSignature.SelectionStart = currentSelectionStart + 13;
                    break;
            }
        }
    }
}
