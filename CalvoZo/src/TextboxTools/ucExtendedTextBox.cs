/*
 * Gives a TextBox an autocomplete drop-down fed by a history of text entered in it, stored in one
 * file per form product name and box name under the user's application data folder.
 * ExtAutoCompInfoCollection holds one ExtAutoCompInfo per TextBox, in its list and in a Hashtable
 * keyed by the box, so entries can be found or removed by box. Each ExtAutoCompInfo finds the
 * enclosing Form, loads the saved history, puts a hidden ListBox on the form and hooks the box's
 * events. On each key release the history is filtered by prefix, the first match fills the box
 * with its unmatched tail selected, and Enter saves the current text as a new entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections;

namespace CalvoZo.TextboxTools
{
    /// <summary>
    /// Keeps track of the TextBoxes with AutoCompleter
    /// </summary>
    /// <remarks>
    /// Usage:
    ///     * Handles:
    ///         Return        appends queries
    /// </remarks>
    class ExtAutoCompInfoCollection : CollectionBase
    {
        /// <summary>
        /// Keeps each TextBox mapped to its entry, in step with List; Hashtable.Add throws for a
        /// box already present before List is touched, so the two stay consistent.
        /// </summary>
        private Hashtable Keys = new Hashtable();

        #region ACForTextBoxes API

        /// <summary>
        /// Building the entry hooks the box's events and adds a ListBox to its form, and it throws
        /// if the box is not inside a Form.
        /// </summary>
        internal int Add(TextBox Box)
        {
            return Add(new ExtAutoCompInfo(Box));
        }
        internal int Add(ExtAutoCompInfo item)
        {
            Keys.Add(item.Parent, item);
            return List.Add(item);
        }
        internal void Insert(int index, ExtAutoCompInfo item)
        {
            Keys.Add(item.Parent, item);
            List.Insert(index, item);
        }

        internal void Remove(ExtAutoCompInfo item)
        {
            // Unhooks first, so the TextBox no longer drives an entry that has left the
            // collection.
            item.UnhookEvents();
            Keys.Remove(item.Parent);
            List.Remove(item); 
        }
        internal void Remove(TextBox Parent)
        {
            // A box that was never added is ignored.
            if (Keys.ContainsKey(Parent))
                Remove((ExtAutoCompInfo)Keys[Parent]);
        }
        internal void RemoveAt(int Index)
        {
            this.Remove(this[Index]);
        }
        internal bool Contains(ExtAutoCompInfo item)
        {
            return List.Contains(item);
        }
        internal bool Contains(TextBox Parent)
        {
            return Keys.ContainsKey(Parent);
        }
        internal int IndexOf(ExtAutoCompInfo item)
        {
            return List.IndexOf(item);
        }

        internal void CopyTo(ExtAutoCompInfo[] array, int index)
        {
            List.CopyTo(array, index);
        }

        internal ExtAutoCompInfo this[int index]
        {
            get { return (ExtAutoCompInfo)List[index]; }
        }

        internal void Clear()
        {
            Keys.Clear();
            while (List.Count > 0)
                List.RemoveAt(0);
        }
        #endregion
    }

    /// <summary>
    /// A udt keeping track of the TextBoxes, events and related ListBoxes added to the User Control.
    /// </summary>
    class ExtAutoCompInfo
    {
        /// <summary>
        /// Trimming the trailing backslash and then appending one keeps a single separator, so file
        /// names can be appended directly.
        /// </summary>
        static string TempPath;
        static ExtAutoCompInfo()
        {
            TempPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).TrimEnd(new char[]{'\\'}) + "\\TextBoxAutocompleter\\";
        }

        private Form m_ParentForm;
        private TextBox m_Parent;
        private ArrayList m_Queries;

        private ListBox m_QueryBox;
        /// <summary>
        /// Location of the text box in the form's client coordinates; the query box belongs to the
        /// form and not to the box's container, so the position has to be translated.
        /// </summary>
        private Point m_ParentTopLeft;

        /// <summary>
        /// When false, the next FilterQueries skips filling in the text once and then resets it to
        /// true.
        /// </summary>
        private bool DoFilter = true;

        /// <summary>
        /// The order matters: the form must be found first, because the top-left lookup, the
        /// history file name and the query box all use m_ParentForm.
        /// </summary>
        internal ExtAutoCompInfo(TextBox Parent)
        {
            m_Parent = Parent;
            GetParentForm();
            GetParentTopLeft();
            LoadQueries();
            InitializeQueryBox();
            HookEvents();
        }

        public TextBox Parent
        {
            get { return m_Parent; }
        }

        private void InitializeQueryBox()
        {
            m_QueryBox = new ListBox();
            m_QueryBox.Name = "QueryBox_for_" + m_Parent.Name;
            // Only a starting height; FilterQueries sets it from the number of matches.
            m_QueryBox.Height = 300;
            m_QueryBox.BorderStyle = BorderStyle.FixedSingle;

            m_QueryBox.SelectedIndexChanged+=new EventHandler(m_QueryBox_SelectedIndexChanged);
            m_QueryBox.DoubleClick+=new EventHandler(m_QueryBox_DoubleClick);
            m_QueryBox.KeyDown+=new KeyEventHandler(m_QueryBox_KeyDown);
            m_QueryBox.Leave += new EventHandler(m_QueryBox_Leave);

            m_QueryBox.Visible = false;
            // It sits on the form so that, once brought to front, it can overlap controls outside
            // the box's own container.
            m_ParentForm.Controls.Add(m_QueryBox);
        }

        private void HookEvents()
        {
            m_Parent.DoubleClick += new EventHandler(m_Parent_DoubleClick);
            m_Parent.Enter += new EventHandler(m_Parent_Enter);
            m_Parent.KeyDown += new KeyEventHandler(m_Parent_KeyDown);
            m_Parent.KeyUp += new KeyEventHandler(m_Parent_KeyUp);
            m_Parent.Leave += new EventHandler(m_Parent_Leave);
            m_Parent.Resize += new EventHandler(m_Parent_Resize);
            m_Parent.TextChanged += new EventHandler(m_Parent_TextChanged);
        }
        internal void UnhookEvents()
        {
            // Removing freshly created delegates works because delegates compare equal when their
            // target and method match.
            m_Parent.DoubleClick -= new EventHandler(m_Parent_DoubleClick);
            m_Parent.Enter -= new EventHandler(m_Parent_Enter);
            m_Parent.KeyDown -= new KeyEventHandler(m_Parent_KeyDown);
            m_Parent.KeyUp -= new KeyEventHandler(m_Parent_KeyUp);
            m_Parent.Leave -= new EventHandler(m_Parent_Leave);
            m_Parent.Resize -= new EventHandler(m_Parent_Resize);
            m_Parent.TextChanged -= new EventHandler(m_Parent_TextChanged);
        }

        private void GetParentForm()
        {
            // Walks up the container chain to the first Form, so the box must already be placed on
            // a form when the entry is created.
            for (Control c = m_Parent.Parent;; c = c.Parent)
            {
                if (c == null)
                    throw new Exception("WTF? Your Textbox is not inside a form? oO");
                if (c is Form)
                {
                    m_ParentForm = (Form)c;
                    break;
                }
            }
        }

        private void GetParentTopLeft()
        {
            // Goes from the container's client coordinates to screen coordinates and then into the
            // form's client coordinates.
            m_ParentTopLeft = m_ParentForm.PointToClient(m_Parent.Parent.PointToScreen(m_Parent.Location));
        }

        /// <summary>
        /// A duplicate is not added again, but the list is still sorted and the whole file
        /// rewritten on every call.
        /// </summary>
        private void AddQuery(string Query)
        {
            if (!m_Queries.Contains(Query))
                m_Queries.Add(Query);

            m_Queries.Sort();
            SaveQueries();
        }

        #region Save/Load Queries

        private void SaveQueries()
        {
            // Boxes with the same Name in the same product share this file.
            string Path = TempPath + m_ParentForm.ProductName + "_" + m_Parent.Name + ".qry";

            using (System.IO.StreamWriter Writer = new System.IO.StreamWriter(Path, false))
            {
                for (int i = 0; i < m_Queries.Count; i++)
                    Writer.WriteLine(m_Queries[i].ToString());
                Writer.Close();
            }

        }
        private void LoadQueries()
        {
            m_Queries = new ArrayList();
            // Creating the folder here lets SaveQueries write without checking again.
            if (!System.IO.Directory.Exists(TempPath))
                System.IO.Directory.CreateDirectory(TempPath);
            string Path = TempPath + m_ParentForm.ProductName + "_" + m_Parent.Name + ".qry";
            if (!System.IO.File.Exists(Path))
                return;
            using (System.IO.StreamReader Reader = new System.IO.StreamReader(Path))
            {
                string Line = "";
                while ((Line = Reader.ReadLine()) != null)
                {
                    if (Line.Length > 0)
                        m_Queries.Add(Line);
                }
                Reader.Close();
                m_Queries.Sort();
            }
        }

        #endregion
        
        /// <summary>
        /// Matches are case-sensitive prefixes of the current text; with no match the list is
        /// hidden and the text is left alone.
        /// </summary>
        private void FilterQueries()
        {
            m_QueryBox.Items.Clear();

            for (int i = 0; i < m_Queries.Count; i++)
                if (m_Queries[i].ToString().StartsWith(m_Parent.Text))
                    m_QueryBox.Items.Add(m_Queries[i].ToString());


            if (m_QueryBox.Items.Count == 0)
            {
                m_QueryBox.Hide();
                return;
            }

            // Example: 3 matches at a 13-pixel font give 3 * 17 = 51 pixels; 20 matches would give
            // 340 and are capped at 200.
            int Height = m_QueryBox.Items.Count * (m_QueryBox.Font.Height + 4);
            if (Height > 200) Height = 200;
            m_QueryBox.Height = Height;

            if (DoFilter)
            {
                // Text length minus selection length is the typed prefix, taking the selection to
                // be the previously filled tail. Example: typing "ab" with first match "abc" sets
                // the text to "abc" and selects "c" (start 2, length 1), so the next keystroke
                // replaces it.
                int PreviousIndex = m_Parent.Text.Length - m_Parent.SelectionLength;
                m_Parent.Text = m_QueryBox.Items[0].ToString();
                m_Parent.Select(PreviousIndex, m_Parent.Text.Length - PreviousIndex);
            }
            else
                DoFilter = true;

            ShowQueryBox();
        }

        #region UI Related

        private void PositionQueryBox()
        {
            GetParentTopLeft();
            m_QueryBox.Width = Parent.Width;
            m_QueryBox.Location = new Point(m_ParentTopLeft.X, m_ParentTopLeft.Y + m_Parent.Height);
        }
        private void ShowQueryBox()
        {
            PositionQueryBox();
            m_QueryBox.BringToFront();
            m_QueryBox.Show();
        }
        #endregion

        #region m_Parent Events

        void m_Parent_DoubleClick(object sender, EventArgs e)
        {
            // With an empty history nothing is shown.
            if (m_Queries.Count == 0) return;
            FilterQueries();
        }
        void m_Parent_Enter(object sender, EventArgs e)
        { }
        void m_Parent_KeyDown(object sender, KeyEventArgs e)
        {
            // Backspace over a selection deletes the filled-in tail; clearing DoFilter stops the
            // KeyUp that follows from filling it back in.
            if (e.KeyCode == Keys.Back)
            {
                if (m_Parent.SelectionLength > 0)
                    DoFilter = false;
            }
            else if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
                AddQuery(m_Parent.Text);
        }
        /// <summary>
        /// Handled on KeyUp so the text already holds the keystroke. Down moves focus into the list
        /// without refiltering; every other key, Tab included, refilters afterwards.
        /// </summary>
        void m_Parent_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                if (m_QueryBox.Visible && m_QueryBox.Items.Count > 0)
                {
                    m_Parent.Text = m_QueryBox.Items[0].ToString();
                    m_Parent.SelectionStart = m_Parent.Text.Length;
                }
            }
            else if (e.KeyCode == Keys.Down)
            {
                if (m_QueryBox.Visible) m_QueryBox.Focus();
                return;
            }
            FilterQueries();
        }
        void m_Parent_Leave(object sender, EventArgs e)
        {
            // The list stays open only when focus went to it, matched by Name, which is what Down
            // does.
            if (m_ParentForm.ActiveControl.Name != m_QueryBox.Name)
                m_QueryBox.Visible = false;
        }
        void m_Parent_Resize(object sender, EventArgs e)
        { PositionQueryBox(); }
        void m_Parent_TextChanged(object sender, EventArgs e)
        { }

        #endregion

        #region m_QueryBox Events

        void m_QueryBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Moving through the list copies each selected item into the text box straight away.
            if(m_QueryBox.SelectedItem!=null)
                m_Parent.Text = m_QueryBox.SelectedItem.ToString();
        }
        void m_QueryBox_DoubleClick(object sender, EventArgs e)
        {
            // Double-click and Enter commit the choice: hide the list, copy the item and return to
            // the text box with the caret at the end.
            if (m_QueryBox.SelectedItem != null)
            {
                m_QueryBox.Hide();
                m_Parent.Text = m_QueryBox.SelectedItem.ToString();
                m_Parent.Focus();
                m_Parent.SelectionStart = m_Parent.Text.Length;
            }
        }
        void m_QueryBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
                if (m_QueryBox.SelectedItem != null)
                {
                    m_QueryBox.Hide();
                    m_Parent.Text = m_QueryBox.SelectedItem.ToString();
                    m_Parent.Focus();
                    m_Parent.SelectionStart = m_Parent.Text.Length;
                }
        }        
        void m_QueryBox_Leave(object sender, EventArgs e)
        {
            // Mirrors m_Parent_Leave: the list stays visible only when focus goes back to the text
            // box.
            if (m_ParentForm.ActiveControl.Name != m_Parent.Name)
                m_QueryBox.Visible = false;
        }

        #endregion

    }
}
