using System;
using System.Linq;
using System.Windows.Forms;

namespace PCDViewer.Tests.ExportScreens
{
    /// <summary>Drives the screens as a user would: finds controls by name or text, answers modal dialogs.</summary>
    static class Ui
    {
        public static T Find<T>(Control parent, string name) where T : Control =>
            parent.Controls.Find(name, true).OfType<T>().Single();

        public static Button Button(Control parent, string text) =>
            All(parent).OfType<Button>().Single(b => b.Text == text);

        public static ToolStripItem Item(ToolStrip strip, string text) =>
            strip.Items.Cast<ToolStripItem>().Single(i => i.Text == text);

        public static System.Collections.Generic.IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        static Exception failure;

        /// <summary>Shows the form modally and lets the user work in it; what fails in there fails here.</summary>
        public static DialogResult Modal(Form form, Action<Form> user)
        {
            WhenShown(form.GetType().Name, user);
            DialogResult result = form.ShowDialog();
            Exception e = failure;
            failure = null;
            if (e != null)
                throw new Exception("in the dialog", e);
            return result;
        }

        /// <summary>Runs act on the next shown form whose type is named typeName, from inside its modal loop.</summary>
        public static void WhenShown(string typeName, Action<Form> act)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
                if (form == null)
                    return;
                timer.Dispose();
                try
                {
                    act(form);
                }
                catch (Exception ex)
                {
                    failure = failure ?? ex;
                    form.Close();
                }
            };
            timer.Start();
        }
    }
}
