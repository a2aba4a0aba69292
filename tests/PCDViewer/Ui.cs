using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using CalvoZo;
using CompoundDocumentExport;
using CustomerInformationLib;

namespace PCDViewer.Tests.Program
{
    /// <summary>
    /// Drives the viewer's forms as a user does: controls by name, menus after their Popup, and the
    /// modal dialogs that come up answered in order from a timer.
    /// </summary>
    static class Ui
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static T Get<T>(object owner, string field) => (T)owner.GetType().GetField(field, Any).GetValue(owner);

        public static object Call(object owner, string method, params object[] args) => owner.GetType().GetMethod(method, Any).Invoke(owner, args);

        static void Popup(Menu menu) => menu.GetType().GetMethod("OnPopup", Any)?.Invoke(menu, new object[] { EventArgs.Empty });

        static void Click(Menu menu, string[] path)
        {
            foreach (string text in path)
            {
                Popup(menu);
                menu = menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == text);
            }
            Assert(((MenuItem)menu).Enabled && ((MenuItem)menu).Visible, path.Last() + " ist nicht wählbar");
            ((MenuItem)menu).PerformClick();
        }

        /// <summary>Clicks e.g. "Datei", "Öffnen" in the form's menu bar.</summary>
        public static void Menu(Form form, params string[] path) => Click(form.Menu, path);

        /// <summary>Right-clicks the viewer's tree or file list ("tvTree", "lvFiles") and clicks the item.</summary>
        public static void Context(ucPCDViewer viewer, string source, params string[] path)
        {
            ContextMenu menu = Get<ContextMenu>(viewer, "ctxTree");
            typeof(ContextMenu).GetField("src_control", Any).SetValue(menu, Get<Control>(viewer, source));
            Click(menu, path);
        }

        public static void Key(ucPCDViewer viewer, Keys key) => Call(viewer, "tvTree_KeyDown", null, new KeyEventArgs(key));

        /// <summary>Selects the files of the list by name and clicks the last, as the mouse does.</summary>
        public static void SelectFiles(ucPCDViewer viewer, params string[] names)
        {
            ListView list = Get<ListView>(viewer, "lvFiles");
            foreach (ListViewItem item in list.Items)
                item.Selected = names.Contains(item.Text);
            Call(viewer, "lvFiles_MouseUp", list, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }

        public static void SelectNode(ucPCDViewer viewer, string text)
        {
            TreeView tree = Get<TreeView>(viewer, "tvTree");
            tree.SelectedNode = Nodes(tree.Nodes).First(n => n.Text == text);
        }

        static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));

        public static string[] Files(ucPCDViewer viewer) => Get<ListView>(viewer, "lvFiles").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();

        /// <summary>What the viewer control shows: the text of a text file, "Bild" for an image.</summary>
        public static string Shown(ucPCDViewer viewer)
        {
            Control view = Get<Control>(viewer, "plmViewer").Controls.Cast<Control>().SingleOrDefault();
            return view is PictureBox ? "Bild" : view?.Text;
        }

        /// <summary>
        /// Runs the action and answers each modal dialog that comes up with the next answer (a dialog
        /// beyond them is cancelled); returns the message boxes' texts.
        /// </summary>
        public static List<string> Answer(Action action, params Action<Form>[] answers)
        {
            List<string> messages = new List<string>();
            Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
            Form last = null, seen = null;
            int ticks = 0;
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && x.Visible);
                    if (f == null || f == last)
                        return;
                    if (f != seen)
                        ticks = 0;
                    seen = f;
                    if (++ticks < 3)
                        return;  // answered once its dialog loop runs
                    last = f;
                    FieldInfo text = f.GetType().GetField("msgbox_text", Any);
                    if (text != null)
                        messages.Add((string)text.GetValue(f));
                    Action<Form> answer = queue.Count > 0 ? queue.Dequeue() : Press(DialogResult.Cancel);
                    f.BeginInvoke(new Action(() => answer(f)));
                };
                timer.Start();
                action();
                Application.DoEvents();
            }
            Assert(queue.Count == 0, queue.Count + " Dialog(e) kamen nicht");
            return messages;
        }

        public static Action<Form> Press(DialogResult result) => f => f.DialogResult = result;

        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        static void Button(Form f, string text) => All(f).OfType<Button>().First(b => b.Text == text).PerformClick();

        /// <summary>Types the path into a file dialog and presses Open or Save.</summary>
        public static Action<Form> File(string path) => f =>
        {
            Control view = All(f).First(c => c.GetType().Name == "MWFFileView");  // Mono's dialog may start in a missing folder
            view.GetType().GetMethod("ChangeDirectory", new[] { typeof(object), typeof(string) }).Invoke(view, new object[] { null, Path.GetDirectoryName(path) });
            All(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            All(f).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
        };

        public static Action<Form> Login(string user, string password) => f =>
        {
            frmLogin login = (frmLogin)f;
            login.cmbUsername.SelectedIndex = login.cmbUsername.FindStringExact(user);
            login.txtPassword.Text = password;
            Button(f, "OK");
        };

        /// <summary>Double-clicks the node of frmTree.</summary>
        public static Action<Form> Tree(string text) => f =>
        {
            TreeView tree = All(f).OfType<TreeView>().Single();
            tree.SelectedNode = Nodes(tree.Nodes).First(n => n.Text == text);
            Call(tree, "OnDoubleClick", EventArgs.Empty);
        };

        static void Assert(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }

        /// <summary>
        /// A document as the designer makes one: a text front page, "liesmich.txt", folder "Pläne" with
        /// "plan.txt" (DCC/SSB keys -1, property "Projekt") and "Details/detail.txt"; DCC tree Elektro (1)
        /// and Mechanik (2), SSB tree Bau (5); optionally the receivers aberg/geheim and mmuster/pass.
        /// </summary>
        public static string Document(string folder, string name, bool blank, bool receivers = false)
        {
            string path = Path.Combine(folder, name);
            TRTree dcc = new TRTree();
            dcc.Nodes.Add(new TRTreeNode("Elektro") { Tag = 1 });
            dcc.Nodes.Add(new TRTreeNode("Mechanik") { Tag = 2 });
            TRTree ssb = new TRTree();
            ssb.Nodes.Add(new TRTreeNode("Bau") { Tag = 5 });
            ExportDocument doc = ExportDocument.CreateBlankDMS(path, ssb, dcc, 1);
            doc.IsBlankFile = blank;
            doc.Frontpage = new Frontpage("deckblatt.png", new Bitmap(40, 20));
            PropertyCollection keys = new PropertyCollection();
            keys.Add("DCCKey", "", -1, false, "");
            keys.Add("SSBKey", "", -1, false, "");
            doc.AddFile(Encoding.UTF8.GetBytes("Hallo"), "liesmich.txt", keys);
            ExportDirectory plans = doc.AddDirectory("Pläne");
            keys.Add("Projekt", "Projekt", "4711", true, "Allgemein");
            plans.AddFile(Encoding.UTF8.GetBytes("Plan A"), "plan.txt", keys);
            plans.AddDirectory("Details").AddFile(Encoding.UTF8.GetBytes("Detail"), "detail.txt", new PropertyCollection());
            if (receivers)
            {
                CustomerMemberCollection members = new CustomerMemberCollection();
                members.Add(new CustomerMember { ID = 1, FirstName = "Anna", Surname = "Berg", Username = "aberg", password = "geheim" });
                members.Add(new CustomerMember { ID = 2, FirstName = "Max", Surname = "Muster", Username = "mmuster", password = "pass" });
                doc.CustomProperties.Add("Receivers", "Empfänger", members, false, "");
                doc.CustomProperties.Add("CheckDone", "Geprüft", false, true, "Status");
                doc.CustomProperties.Add("PermissionDone", "Genehmigt", false, true, "Status");
            }
            doc.ReleaseDocument();
            return path;
        }

        /// <summary>Starts the viewer with the arguments, as Main does.</summary>
        public static frmMain Start(params string[] args)
        {
            frmMain main = new frmMain(args);
            main.Show();
            Application.DoEvents();
            return main;
        }

        /// <summary>The active document window; Mono activates a window opened from a dialog only once it is clicked.</summary>
        public static frmDocument Active(frmMain main) => (frmDocument)(main.ActiveMdiChild ?? main.MdiChildren.LastOrDefault());
    }
}

namespace PCDViewer.Tests.Program
{
    /// <summary>A temporary folder for the documents; the viewer's windows are closed afterwards.</summary>
    public abstract class ViewerTest : IDisposable
    {
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "pcd" + Guid.NewGuid().ToString("N"));

        protected ViewerTest() { Directory.CreateDirectory(Dir); }

        public void Dispose()
        {
            Ui.Answer(() =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f is frmDocument || f is frmMain).Reverse().ToList())
                    f.Close();
            });
            if (Global.EditProperties.IsDisposed)
                Global.EditProperties = new frmProperties();  // shared by the tests as by the windows of one run
            Global.EditProperties.Hide();
            Directory.Delete(Dir, true);
        }
    }
}
