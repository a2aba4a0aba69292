/*
 * Drives frmText, the form for text modules, and its data classes against the CIS database. The
 * constructor resets the text, hierarchy, application, link and variable tables to fixed rows,
 * because xUnit builds a new instance for each test while the database lives for the whole class.
 * Tests open the form, reach its private controls by field name, raise events through the
 * controls' protected On methods and click tools by caption. Modal boxes are answered by a timer
 * that Answer sets up before the click, and each assert compares the form with rows read back by
 * Sql.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using PCDViewer.Tests.Support;
using PlanetTools;
using TextOnDemand;
using Xunit;
using Text = TextOnDemand.TextOnDemand;

namespace PCDViewer.Tests.TextModules
{
    /// <summary>
    /// The jobs of frmText over the CIS stand-in, driven through its toolbars, context menus and
    /// the mouse and drag events of its grid and trees. Each test starts from the same rows.
    /// </summary>
    [Collection("CIS")]
    public class TextOnDemandTests : IClassFixture<CisDatabase>, IDisposable
    {
        /// <summary>
        /// Supplies the connection string for Sql.
        /// </summary>
        readonly CisDatabase db;
        /// <summary>
        /// Set by Open and closed in Dispose; it stays null in tests that never open the form.
        /// </summary>
        frmText form;
        /// <summary>
        /// Holds the timer of the last Answer call, so that the next call and Dispose can dispose
        /// it.
        /// </summary>
        Timer answering;

        public TextOnDemandTests(CisDatabase db)
        {
            this.db = db;
            // Deleting before inserting gives every test the same start: Gruß under node 2, Anrede
            // under root 1, Lieferung without a node (-1) but linked to application 1, a second
            // root 3, and [KUNDE] as the only variable.
            Sql("DELETE FROM CIS_TEXTE; DELETE FROM CIS_TEXT_HIERARCHY; DELETE FROM CIS_APPLICATIONS_TEXT; DELETE FROM ADM_APPLICATIONS; DELETE FROM CIS_TEXT_VARIABLES;" +
                "INSERT INTO ADM_APPLICATIONS (ID, APPNAME) VALUES (1, 'Angebote'); INSERT INTO ADM_APPLICATIONS (ID, APPNAME) VALUES (2, 'Zeichnungen');" +
                "INSERT INTO CIS_TEXT_HIERARCHY (ID, PARENT_ID, HAS_CHILD, TEXT_DE, NODE_POS, ROOT_ID) VALUES (1, -1, 1, 'Briefe', 1, 1);" +
                "INSERT INTO CIS_TEXT_HIERARCHY (ID, PARENT_ID, HAS_CHILD, TEXT_DE, NODE_POS, ROOT_ID) VALUES (2, 1, 0, 'Grüße', 1, 1);" +
                "INSERT INTO CIS_TEXT_HIERARCHY (ID, PARENT_ID, HAS_CHILD, TEXT_DE, NODE_POS, ROOT_ID) VALUES (3, -1, 0, 'Technik', 2, 3);" +
                "INSERT INTO CIS_TEXTE (ID, KBZ, BEZEICHNUNG, NODE_ID) VALUES (1, 'Gruß', 'Mit freundlichen Grüßen', 2);" +
                "INSERT INTO CIS_TEXTE (ID, KBZ, BEZEICHNUNG, NODE_ID) VALUES (2, 'Anrede', 'Sehr geehrte Damen und Herren', 1);" +
                "INSERT INTO CIS_TEXTE (ID, KBZ, BEZEICHNUNG, NODE_ID) VALUES (3, 'Lieferung', 'Die Lieferung erfolgt ab Werk.', -1);" +
                "INSERT INTO CIS_APPLICATIONS_TEXT (ID, TEXT_ID, ADM_APPLICATION_ID) VALUES (1, 3, 1);" +
                "INSERT INTO CIS_TEXT_VARIABLES (ID, VARIABLE_NAME, TABLE_NAME, FIELD_NAME) VALUES (1, '[KUNDE]', 'CIS_CUSTOMER', 'NAME')");
        }

        public void Dispose()
        {
            if (answering != null)
                answering.Dispose();
            if (form != null)
            {
                form.Close();
                form.Dispose();
            }
        }

        /// <summary>Runs plain SQL; the first row's values, joined by blanks (null without a row).</summary>
        string Sql(string sql)
        {
            using (SqlConnection con = new SqlConnection(db.ConnectionString))
            {
                con.Open();
                // Any batch can be run, but only the first row of the first result is read, so a
                // DELETE or INSERT returns null. Values are joined with spaces, bit columns appear
                // as True or False and NULL as an empty string, as in "-1 False NN 3 4".
                using (SqlDataReader r = new SqlCommand(sql, con).ExecuteReader())
                    return r.Read() ? string.Join(" ", Enumerable.Range(0, r.FieldCount).Select(i => r[i])) : null;
            }
        }

        /// <summary>
        /// Reads a private instance field of frmText by name; a wrong name throws, because GetField
        /// then returns null.
        /// </summary>
        T F<T>(string name) => (T)typeof(frmText).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        UltraGrid Grid => F<UltraGrid>("dgrText");
        UltraTree Tree => F<UltraTree>("trvText");
        UltraTree Apps => F<UltraTree>("trvApp");
        /// <summary>
        /// The short names of the grid's rows in grid order; the assertions compare this order.
        /// </summary>
        string[] Kbz => Grid.Rows.Select(r => r.Cells["KBZ"].Value.ToString()).ToArray();

        /// <summary>
        /// Collects the captions of one tree level only, in order.
        /// </summary>
        static string[] Texts(TreeNodesCollection nodes) => Enumerable.Range(0, nodes.Count).Select(i => nodes[i].Text).ToArray();

        /// <summary>Raises a control's event as Windows Forms does, through its On... method.</summary>
        static void On(object control, string method, EventArgs e)
        {
            // The method is looked up by the exact runtime type of e, so a MouseEventArgs finds
            // OnMouseDown(MouseEventArgs); DoEvents then runs whatever the handler posted.
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
            Application.DoEvents();
        }

        void Open()
        {
            // Show, unlike ShowDialog, returns at once, and DoEvents lets loading and the first
            // layout finish before the asserts.
            form = new frmText();
            form.Show();
            Application.DoEvents();
        }

        /// <summary>Clicks a tool: in a toolbar of the manager, or in the context menu of the control.</summary>
        void Click(object owner, string caption)
        {
            UltraToolbarsManager utm = owner as UltraToolbarsManager;
            // For a toolbars manager every item of every ToolStrip in its dock areas is searched;
            // for any other control the items come from its ContextMenuStrip.
            var items = utm != null
                ? utm.DockWithinContainer.Controls.OfType<UltraToolbarsDockArea>().Where(a => a.ToolbarsManager == utm).SelectMany(a => a.Controls.OfType<ToolStrip>()).SelectMany(s => s.Items.Cast<ToolStripItem>())
                : ((Control)owner).ContextMenuStrip.Items.Cast<ToolStripItem>();
            // The first item with the caption is clicked; First throws if there is none.
            items.First(i => i.Text == caption).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// One click and no wheel delta; OnMouseMove or OnMouseUp can be named instead of the
        /// press.
        /// </summary>
        static void Mouse(Control control, MouseButtons button, Point at, string method = "OnMouseDown") =>
            On(control, method, new MouseEventArgs(button, 1, at.X, at.Y, 0));

        static Point Middle(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

        /// <summary>The next modal windows (message boxes, dialogs) get these answers, one each.</summary>
        void Answer(params Action<Form>[] answers)
        {
            int next = 0;
            Form last = null;
            if (answering != null)
                answering.Dispose();
            // Answer must be called before the click that opens the window, because the click
            // blocks in the modal loop and only the timer's ticks run there. Once all answers are
            // used, the timer keeps ticking but does nothing.
            answering = new Timer { Interval = 50 };
            answering.Tick += delegate
            {
                // Skipping the window answered last keeps a window that is still closing from
                // getting a second answer.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && f != last);
                if (dialog == null || next == answers.Length)
                    return;
                last = dialog;
                // Answered after this tick, so that a window it opens is answered too.
                dialog.BeginInvoke(answers[next++], dialog);
            };
            answering.Start();
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it with that result.
        /// </summary>
        static void Yes(Form box) => box.DialogResult = DialogResult.Yes;

        /// <summary>
        /// First throws if the dialog has no button with that caption.
        /// </summary>
        static void Press(Form dialog, string button) => dialog.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();

        static void Fill(Form dialog, params string[] values)
        {
            // Boxes are filled in the order of the dialog's Controls; boxes beyond the given
            // values keep their text, which the variable test relies on.
            TextBox[] boxes = dialog.Controls.OfType<TextBox>().ToArray();
            for (int i = 0; i < values.Length; i++)
                boxes[i].Text = values[i];
        }

        [Fact]
        public void OpeningListsTheTextsRootNodesApplicationsAndVariables()
        {
            Open();
            // The first text's short name must also fill txtKBZ.
            Assert.Equal(new[] { "Anrede", "Gruß", "Lieferung" }, Kbz);
            Assert.Equal("Anrede", F<TextBox>("txtKBZ").Text);
            // Only roots (PARENT_ID -1) are at the top, and Grüße lies under Briefe.
            Assert.Equal(new[] { "Briefe", "Technik" }, Texts(Tree.Nodes));
            Assert.Equal(new[] { "Grüße" }, Texts(Tree.Nodes[0].Nodes));
            // The applications hang under the first node of trvApp.
            Assert.Equal(new[] { "Angebote", "Zeichnungen" }, Texts(Apps.Nodes[0].Nodes));
            // SubItems[1] holds the variable name; the item's own text is the ID, as the variable
            // test shows.
            Assert.Equal("[KUNDE]", F<ListView>("lvVar").Items[0].SubItems[1].Text);
        }

        [Fact]
        public void DoubleClickOnARowSelectorSendsTheTextAndClosesWithOk()
        {
            Open();
            Text picked = null;
            form.SendTextInfo += t => picked = t;
            DataGridView view = Grid.Controls.OfType<DataGridView>().Single();
            // Row 2 is Lieferung, the third row of the grid.
            Rectangle row = view.GetRowDisplayRectangle(2, false);
            // The first pass uses a point in a cell past the row headers, the second x 5 on the
            // row selector; only the second may pick the text.
            foreach (int x in new[] { view.RowHeadersWidth + 20, 5 })
            {
                Point at = new Point(x, row.Y + row.Height / 2);
                // Each pass sends move, press, release and double-click in the order Windows Forms
                // raises them.
                Mouse(view, MouseButtons.None, at, "OnMouseMove");
                Mouse(view, MouseButtons.Left, at);
                Mouse(view, MouseButtons.Left, at, "OnMouseUp");
                On(view, "OnDoubleClick", EventArgs.Empty);
                // A double-click in a cell picks nothing.
                if (x > 5)
                    Assert.Null(picked);
            }
            Assert.Equal("Lieferung", picked.KBZ);
            Assert.Equal("Die Lieferung erfolgt ab Werk.", picked.Bezeichnung);
            // After the pick the form's DialogResult must be OK.
            Assert.Equal(DialogResult.OK, form.DialogResult);
        }

        [Fact]
        public void SearchFilterAndGroupTheGrid()
        {
            Open();
            UltraToolbarsManager utm = F<UltraToolbarsManager>("utm2");
            // The search box is the only ToolStripTextBox in utm2's toolbars; Single fails
            // otherwise.
            ToolStripTextBox search = utm.DockWithinContainer.Controls.OfType<UltraToolbarsDockArea>().SelectMany(a => a.Controls.OfType<ToolStrip>()).SelectMany(s => s.Items.OfType<ToolStripTextBox>()).Single();
            search.Text = "werk";
            // Enter runs the search; "werk" finds "Werk", so the search ignores case, and the
            // group caption shows the count.
            On(search, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal(new[] { "Lieferung" }, Kbz);
            Assert.Equal("Textliste - 1 Einträge", F<Control>("grp2").Text);
            search.Text = "";
            // Searching for empty text brings all three rows back.
            On(search, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal(3, Grid.Rows.Count);

            Click(utm, "Filtern");
            Assert.Equal(Infragistics.Win.DefaultableBoolean.True, Grid.DisplayLayout.Override.AllowRowFiltering);
            Click(utm, "Gruppieren");
            Assert.False(Grid.DisplayLayout.GroupByBox.Hidden);
            // Both tools toggle, so their second clicks turn filtering and the group-by box off
            // again.
            Click(utm, "Filtern");
            Click(utm, "Gruppieren");
            Assert.Equal(Infragistics.Win.DefaultableBoolean.False, Grid.DisplayLayout.Override.AllowRowFiltering);
            Assert.True(Grid.DisplayLayout.GroupByBox.Hidden);
        }

        [Fact]
        public void TextsAreCreatedSavedAndDeletedAndTheLongTextSavesOnLeave()
        {
            Open();
            // A left click on Technik (node 3) makes it the node that new texts get.
            Mouse(Tree, MouseButtons.Left, Middle(Tree.Nodes[1].Bounds));
            UltraToolbarsManager utm = F<UltraToolbarsManager>("utm3");
            Click(utm, "Neu");
            // Neu inserts a text with the next ID, 4, under node 3 and makes it the active grid
            // row.
            Assert.Equal("3", Sql("SELECT NODE_ID FROM CIS_TEXTE WHERE ID = 4"));
            Assert.Equal("4", Grid.ActiveRow.Cells["ID"].Value.ToString());

            TextBox kbz = F<TextBox>("txtKBZ");
            RichTextBox text = F<RichTextBox>("richTextbox1");
            kbz.Text = "Zahlung";
            text.Text = "Zahlbar in 30 Tagen.";
            // Speichern writes the short name both to the database and to the active grid row.
            Click(utm, "Speichern");
            Assert.Equal("Zahlung", Sql("SELECT KBZ FROM CIS_TEXTE WHERE ID = 4"));
            Assert.Equal("Zahlung", Grid.ActiveRow.Cells["KBZ"].Value);

            // The long text is saved when focus leaves the rich text box, without Speichern;
            // DoEvents after each Focus lets the focus events run.
            text.Focus();
            Application.DoEvents();
            text.Text = "Zahlbar sofort.";
            kbz.Focus();
            Application.DoEvents();
            Assert.Equal("Zahlbar sofort.", Sql("SELECT BEZEICHNUNG FROM CIS_TEXTE WHERE ID = 4"));

            // The confirmation box of Löschen is answered Yes.
            Answer(Yes);
            Click(utm, "Löschen");
            Assert.Null(Sql("SELECT ID FROM CIS_TEXTE WHERE ID = 4"));
            // After the delete the grid is back to three rows.
            Assert.Equal(3, Grid.Rows.Count);
        }

        [Fact]
        public void SpellCheckOfTheShortNameTakesTheUsersCorrections()
        {
            Open();
            TextBox kbz = F<TextBox>("txtKBZ");
            kbz.Text = "Liefrung schnel";
            // The dialog comes once for each unknown word: Liefrung is ignored, and schnel is
            // replaced by the chosen suggestion schnell.
            Answer(d => Press(d, "Ignorieren"), d =>
            {
                ListBox suggestions = d.Controls.OfType<ListBox>().Single();
                suggestions.SelectedItem = "schnell";
                Press(d, "Ändern");
            });
            // The spell check is an item of the text box's context menu.
            Click(kbz, "Rechtschreibprüfung");
            Assert.Equal("Liefrung schnell", kbz.Text);
        }

        [Fact]
        public void ARightClickOnEitherBoxOffersTheSpellCheck()
        {
            Open();
            foreach (Control box in new[] { F<Control>("txtKBZ"), F<Control>("richTextbox1") })
            {
                // Mono shows a control's own ContextMenu first, and waits in it until it closes.
                Assert.Null(typeof(Control).GetField("context_menu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                // The message is passed straight to WndProc, so no real mouse is needed; the next
                // line checks that it opened the ContextMenuStrip.
                box.GetType().GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { Message.Create(box.Handle, 0x7B, box.Handle, (IntPtr)0x00140014) });
                Assert.True(box.ContextMenuStrip.Visible);
                Assert.Contains("Rechtschreibprüfung", box.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
                // The menu is closed before the next box is tried.
                box.ContextMenuStrip.Close();
            }
            Control text = F<Control>("richTextbox1");
            text.Text = "Lieferung schnel";
            // Only one word is unknown here, so one answer is enough.
            Answer(d =>
            {
                d.Controls.OfType<ListBox>().Single().SelectedItem = "schnell";
                Press(d, "Ändern");
            });
            Click(text, "Rechtschreibprüfung");
            Assert.Equal("Lieferung schnell", text.Text);
        }

        /// <summary>Ends the label edit of the node with a new text, as Enter in the edit box does.</summary>
        void Rename(UltraTreeNode node, string text)
        {
            // While a node is being edited the tree shows one visible TextBox; Single fails if
            // none is visible.
            Tree.Controls.OfType<TextBox>().Single(t => t.Visible).Text = text;
            // EndEdit(false) keeps the new text rather than cancelling the edit.
            node.EndEdit(false);
            Application.DoEvents();
        }

        [Fact]
        public void StructureNodesAreCreatedRenamedAndDeleted()
        {
            Open();
            // Neuer Rootknoten adds a root named NN at position 3, whose ROOT_ID is its own ID, 4.
            Click(Tree, "Neuer Rootknoten");
            Assert.Equal(new[] { "Briefe", "Technik", "NN" }, Texts(Tree.Nodes));
            Assert.Equal("-1 False NN 3 4", Sql("SELECT PARENT_ID, HAS_CHILD, TEXT_DE, NODE_POS, ROOT_ID FROM CIS_TEXT_HIERARCHY WHERE ID = 4"));

            // A new node under a leaf: the leaf gets HAS_CHILD, the new node is edited at once.
            Mouse(Tree, MouseButtons.Right, Middle(Tree.Nodes[1].Bounds));
            // The new node gets ID 5, position 1 under node 3, and node 3's ROOT_ID.
            Click(Tree, "Neuer Knoten");
            Assert.Equal("True", Sql("SELECT HAS_CHILD FROM CIS_TEXT_HIERARCHY WHERE ID = 3"));
            Rename(Tree.Nodes[1].Nodes[0], "Preise");
            Assert.Equal("3 Preise 1 3", Sql("SELECT PARENT_ID, TEXT_DE, NODE_POS, ROOT_ID FROM CIS_TEXT_HIERARCHY WHERE ID = 5"));

            // The right click sets the node that Umbenennen and Löschen act on.
            Mouse(Tree, MouseButtons.Right, Middle(Tree.Nodes[0].Bounds));
            Click(Tree, "Umbenennen");
            Rename(Tree.Nodes[0], "Korrespondenz");
            Assert.Equal("Korrespondenz", Sql("SELECT TEXT_DE FROM CIS_TEXT_HIERARCHY WHERE ID = 1"));

            // Deleting a node deletes its children, and its texts and theirs become unassigned.
            Answer(Yes);
            // Deleting Briefe (node 1) removes Grüße (node 2) as well.
            Click(Tree, "Löschen");
            Assert.Equal(new[] { "Technik", "NN" }, Texts(Tree.Nodes));
            Assert.Null(Sql("SELECT ID FROM CIS_TEXT_HIERARCHY WHERE ID IN (1, 2)"));
            // Anrede (node 1) and Gruß (node 2) both lose their node, so no text keeps one.
            Assert.Null(Sql("SELECT ID FROM CIS_TEXTE WHERE NODE_ID <> -1"));
        }

        [Fact]
        public void StructureExpandsCollapsesLoadsLazilyAndShowsTheTextsOfANode()
        {
            // Grüße gets a child Herbst with its own text, so the structure has three levels.
            Sql("UPDATE CIS_TEXT_HIERARCHY SET HAS_CHILD = 1 WHERE ID = 2;" +
                "INSERT INTO CIS_TEXT_HIERARCHY (ID, PARENT_ID, HAS_CHILD, TEXT_DE, NODE_POS, ROOT_ID) VALUES (4, 2, 0, 'Herbst', 1, 1);" +
                "INSERT INTO CIS_TEXTE (ID, KBZ, BEZEICHNUNG, NODE_ID) VALUES (4, 'Herbstgruß', 'Einen schönen Herbst', 4)");
            Open();
            UltraToolbarsManager utm = F<UltraToolbarsManager>("utm1");
            // Expand opens every level, and Collapse closes the roots.
            Click(utm, "Expand");
            Assert.True(Tree.Nodes[0].Nodes[0].Expanded);
            Click(utm, "Collapse");
            Assert.False(Tree.Nodes[0].Expanded);
            // Aktualisieren reloads the tree, and Grüße gets its child nodes only when it is
            // expanded.
            Click(utm, "Aktualisieren");
            UltraTreeNode greetings = Tree.Nodes[0].Nodes[0];
            Assert.Equal(0, greetings.Nodes.Count);
            greetings.Expanded = true;
            Assert.Equal(new[] { "Herbst" }, Texts(greetings.Nodes));

            // A root shows the texts of its whole structure, an inner node its own and its
            // children's, a leaf its own.
            foreach (var (node, texts) in new[] { (Tree.Nodes[0], "Anrede Gruß Herbstgruß"), (Tree.Nodes[0].Nodes[0], "Gruß Herbstgruß"), (Tree.Nodes[0].Nodes[0].Nodes[0], "Herbstgruß") })
            {
                // A click and then a double-click on a node fill the grid with its texts.
                Mouse(Tree, MouseButtons.Left, Middle(node.Bounds));
                On(Tree, "OnDoubleClick", EventArgs.Empty);
                Assert.Equal(texts, string.Join(" ", Kbz));
            }
        }

        [Fact]
        public void DroppingANodeOnTheGridAssignsTheSelectedTextsAndTheMenuUndoesIt()
        {
            Open();
            Mouse(Tree, MouseButtons.Left, Middle(Tree.Nodes[1].Bounds));
            // Lieferung is made the active row; Anrede and Lieferung are selected and Gruß is not.
            Grid.Rows[2].Activated = true;
            foreach (UltraGridRow row in Grid.Rows)
                row.Selected = row.Cells["KBZ"].Value.ToString() != "Gruß";
            // Dropping the tree's selected node, Technik (3), on the grid assigns it to the
            // selected texts.
            On(Grid, "OnDragDrop", new DragEventArgs(new DataObject(Tree.SelectedNodes), 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy));
            Assert.Equal("3 3", Sql("SELECT NODE_ID FROM CIS_TEXTE WHERE ID = 2") + " " + Sql("SELECT NODE_ID FROM CIS_TEXTE WHERE ID = 3"));

            // The undo sets NODE_ID of the selected texts to -1 rather than restoring their former
            // node, as Anrede, formerly under node 1, shows; Gruß keeps node 2.
            Mouse(Grid, MouseButtons.Right, Point.Empty);
            Click(Grid, "Zuordnung rückgängig");
            Assert.Equal("-1 -1 2", Sql("SELECT NODE_ID FROM CIS_TEXTE WHERE ID = 2") + " " + Sql("SELECT NODE_ID FROM CIS_TEXTE WHERE ID = 3") + " " + Sql("SELECT NODE_ID FROM CIS_TEXTE WHERE ID = 1"));
        }

        [Fact]
        public void TreeNodesMoveByDragAndDropWithDropLines()
        {
            Open();
            Mouse(Tree, MouseButtons.Left, Middle(Tree.Nodes[1].Bounds));
            // The tree's draw filter records which node and which drop line would be drawn.
            var filter = (UltraTree_DropHightLight_DrawFilter_Class)Tree.DrawFilter;
            DataObject drag = new DataObject(Tree.SelectedNodes);
            DragEventArgs e = null;
            // The position is given in screen coordinates, 5 pixels into the node and y pixels
            // below its top; e keeps the last event args so that the effect the tree set can be
            // checked.
            Action<UltraTreeNode, int, string> over = (node, y, method) =>
            {
                Point at = Tree.PointToScreen(new Point(node.Bounds.X + 5, node.Bounds.Y + y));
                On(Tree, method, e = new DragEventArgs(drag, 0, at.X, at.Y, DragDropEffects.Copy, DragDropEffects.None));
            };

            // A selected node takes no drop on itself, only a line above or below it.
            over(Tree.Nodes[1], Tree.Nodes[1].Bounds.Height / 2, "OnDragOver");
            // Over its own middle the selected node gets only a line below it.
            Assert.Equal(DropLinePositionEnum.BelowNode, filter.DropLinePosition);
            // One pixel below Briefe's top gives a line above Briefe and the Copy effect.
            over(Tree.Nodes[0], 1, "OnDragOver");
            Assert.Same(Tree.Nodes[0], filter.DropHightLightNode);
            Assert.Equal(DropLinePositionEnum.AboveNode, filter.DropLinePosition);
            Assert.Equal(DragDropEffects.Copy, e.Effect);
            // Dropping above Briefe moves Technik to first place.
            over(Tree.Nodes[0], 1, "OnDragDrop");
            Assert.Equal(new[] { "Technik", "Briefe" }, Texts(Tree.Nodes));

            // No node is dropped into the subtree of a dragged node.
            UltraTreeNode letters = Tree.Nodes[1];
            // After Briefe is clicked and expanded, hovering over its own child must give no
            // effect.
            Mouse(Tree, MouseButtons.Left, Middle(letters.Bounds));
            letters.Expanded = true;
            over(letters.Nodes[0], 1, "OnDragOver");
            Assert.Equal(DragDropEffects.None, e.Effect);
        }

        [Fact]
        public void ApplicationsAreSortedShowTheirTextsAndAreLinkedAndUnlinked()
        {
            Open();
            // The sort items order the applications below the top node.
            Click(Apps, "Absteigend");
            Assert.Equal(new[] { "Zeichnungen", "Angebote" }, Texts(Apps.Nodes[0].Nodes));
            Click(Apps, "Aufsteigend");
            Assert.Equal(new[] { "Angebote", "Zeichnungen" }, Texts(Apps.Nodes[0].Nodes));

            // A double-click on Angebote (ID 1) lists only its linked text.
            Mouse(Apps, MouseButtons.Left, Middle(Apps.Nodes[0].Nodes[0].Bounds));
            On(Apps, "OnDoubleClick", EventArgs.Empty);
            Assert.Equal(new[] { "Lieferung" }, Kbz);

            // Texts dropped on an application are linked once.
            Click(F<UltraToolbarsManager>("utm2"), "Aktualisieren");
            foreach (UltraGridRow row in Grid.Rows)
                row.Selected = row.Cells["KBZ"].Value.ToString() != "Lieferung";
            for (int i = 0; i < 2; i++)
            {
                // bDragFromApp is set before each drop, so the drop is handled as coming from the
                // application tree; the data carries application ID 2.
                typeof(frmText).GetField("bDragFromApp", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, true);
                On(Grid, "OnDragDrop", new DragEventArgs(new DataObject(2), 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy));
            }
            // Two drops of two texts leave two links, so a text already linked is not linked
            // again.
            Assert.Equal("2", Sql("SELECT COUNT(*) FROM CIS_APPLICATIONS_TEXT WHERE ADM_APPLICATION_ID = 2 AND TEXT_ID IN (1, 2)"));

            Mouse(Apps, MouseButtons.Right, Middle(Apps.Nodes[0].Nodes[1].Bounds));
            // The new text for Zeichnungen gets ID 4, no node, and a link to application 2.
            Click(Apps, "Neuer Text zur Applikation");
            Assert.Equal("-1 2", Sql("SELECT NODE_ID, ADM_APPLICATION_ID FROM CIS_TEXTE INNER JOIN CIS_APPLICATIONS_TEXT ON CIS_TEXTE.ID = TEXT_ID WHERE CIS_TEXTE.ID = 4"));

            On(Apps, "OnDoubleClick", EventArgs.Empty);
            // The double-click lists the empty new text and the two dropped texts.
            Assert.Equal(new[] { "", "Anrede", "Gruß" }, Kbz);
            foreach (UltraGridRow row in Grid.Rows)
                row.Selected = row.Cells["KBZ"].Value.ToString() == "Gruß";
            // Undoing the link for Gruß drops it from the list and removes its link row.
            Click(Grid, "Applikationszuordnung rückgängig");
            Assert.Equal(new[] { "", "Anrede" }, Kbz);
            Assert.Null(Sql("SELECT ID FROM CIS_APPLICATIONS_TEXT WHERE TEXT_ID = 1"));
        }

        [Fact]
        public void VariablesAreCreatedEditedDeletedAndInsertedIntoTheLongText()
        {
            Open();
            // The variables are on the second tab.
            F<TabControl>("ultraTabControl1").SelectedIndex = 1;
            ListView vars = F<ListView>("lvVar");
            // The dialog's first three text boxes take the name, the table and the field.
            Answer(d => { Fill(d, "[DATUM]", "CIS_TEXTE", "UP_DATE"); Press(d, "Speichern"); });
            Click(vars, "Neue Variable");
            Assert.Equal("[DATUM] CIS_TEXTE UP_DATE", Sql("SELECT VARIABLE_NAME, TABLE_NAME, FIELD_NAME FROM CIS_TEXT_VARIABLES WHERE ID = 2"));
            // The new variable, ID 2, is selected, and its item text is the ID.
            Assert.Equal("2", vars.SelectedItems.Cast<ListViewItem>().Single().Text);

            Mouse(vars, MouseButtons.Right, Point.Empty);
            // Only the name box is changed, so the table stays CIS_TEXTE.
            Answer(d => { Fill(d, "[HEUTE]"); Press(d, "Speichern"); });
            Click(vars, "Variable bearbeiten");
            Assert.Equal("[HEUTE]", vars.SelectedItems[0].SubItems[1].Text);
            Assert.Equal("[HEUTE] CIS_TEXTE", Sql("SELECT VARIABLE_NAME, TABLE_NAME FROM CIS_TEXT_VARIABLES WHERE ID = 2"));

            // Löschen in the edit dialog asks again and is answered Yes, which leaves one
            // variable.
            Answer(d => Press(d, "Löschen"), Yes);
            Click(vars, "Variable bearbeiten");
            Assert.Single(vars.Items);
            Assert.Null(Sql("SELECT ID FROM CIS_TEXT_VARIABLES WHERE ID = 2"));

            vars.Items[0].Selected = true;
            // With Anrede shown, the double-click puts the name and a newline before its long text
            // and saves it.
            On(vars, "OnDoubleClick", EventArgs.Empty);
            Assert.Equal("[KUNDE]\nSehr geehrte Damen und Herren", Sql("SELECT BEZEICHNUNG FROM CIS_TEXTE WHERE ID = 2"));

            // With no text shown, the name only goes into the long text.
            F<TabControl>("ultraTabControl1").SelectedIndex = 0;
            // Technik has no texts, so after its double-click the grid shows none.
            Mouse(Tree, MouseButtons.Left, Middle(Tree.Nodes[1].Bounds));
            On(Tree, "OnDoubleClick", EventArgs.Empty);
            On(vars, "OnDoubleClick", EventArgs.Empty);
            Assert.Equal("[KUNDE]\n", F<RichTextBox>("richTextbox1").Text);

            Answer(Yes);
            // Deleting the last variable empties both the list and the table.
            Click(vars, "Variable löschen");
            Assert.Empty(vars.Items);
            Assert.Null(Sql("SELECT ID FROM CIS_TEXT_VARIABLES"));
        }

        [Fact]
        public void DataApiLoadsFillsAndUpdates()
        {
            // ConnString, not ConnStringSQL, gives the connection string the data classes take.
            string con = new Connector().ConnString("CIS");
            // Text(int) loads text 1 from the database.
            Text text = new Text(1);
            Assert.Equal("1 2 Gruß Mit freundlichen Grüßen", text.TextID + " " + text.NodeID + " " + text.KBZ + " " + text.Bezeichnung);
            text.KBZ = "Grüße";
            // TextAutoUpdate(true) writes the changed KBZ back.
            text.TextAutoUpdate(true);
            Assert.Equal("Grüße", Sql("SELECT KBZ FROM CIS_TEXTE WHERE ID = 1"));

            Text api = new Text(con);
            Func<DataSet, string> ids = ds => string.Join(" ", ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["ID"]));
            // -1 lists all texts in the order 2, 1, 3; node 1 lists only its own text, Anrede, and
            // not Gruß from its child.
            Assert.Equal("2 1 3", ids(api.FillTextGrid(-1)));
            Assert.Equal("2", ids(api.FillTextGrid(1)));
            Assert.Equal("2 1", ids(api.FillTextGridArray(new[] { 1, 2 })));
            Assert.Equal("3", ids(api.FillTextGridSearch("Werk")));
            // -1 also gives 3, the only text that has a link.
            Assert.Equal("3", ids(api.FillTextGridFromApp(1)));
            Assert.Equal("3", ids(api.FillTextGridFromApp(-1)));
            Assert.True(api.CheckAppTextExist(3, 1));
            Assert.False(api.CheckAppTextExist(1, 1));
            // GetMaxID gives the highest ID, 3, and 0 for the empty CIS_PO_TODO.
            Assert.Equal(3, api.GetMaxID("CIS_TEXTE", "ID"));
            Assert.Equal(0, api.GetMaxID("CIS_PO_TODO", "ID"));
            // The duplicate ID fails, and ExecuteSQL reports this as -1 rather than throwing.
            Assert.Equal(-1, api.ExecuteSQL("INSERT INTO CIS_TEXTE (ID) VALUES (1)"));

            TextTreeInfo node = new TextTreeInfo(2);
            // Node 2 is loaded with its ID as tag and key, parent 1, no child, position 1 and root
            // 1.
            Assert.Equal("2 1 2 Grüße False 1 1", node.NodeTag + " " + node.ParentID + " " + node.NodeKey + " " + node.NodeText + " " + node.HasChild + " " + node.NodePos + " " + node.RootID);
            node.NodeText = "Grüße und Wünsche";
            node.HasChild = true;
            // AutoUpdate(true) writes the changed name and HAS_CHILD back.
            node.AutoUpdate(true);
            Assert.Equal("True Grüße und Wünsche", Sql("SELECT HAS_CHILD, TEXT_DE FROM CIS_TEXT_HIERARCHY WHERE ID = 2"));
            // GetMaxPos(1) is the highest NODE_POS under parent 1 (Grüße at 1), and under -1 the
            // roots' highest position is 2.
            Assert.Equal(1, new TextTreeInfo(con).GetMaxPos(1));
            Assert.Equal(2, new TextTreeInfo(con).GetMaxPos(-1));
        }
    }
}
