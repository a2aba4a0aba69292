/*
 * Tests for the CalvoZo WinForms controls, run in the shared "WinForms" collection. Small helpers
 * show controls on a live form, render them with DrawToBitmap or copy them from the screen, and
 * count pixels of one colour. Two subclasses raise protected events directly, so keys and column
 * clicks are simulated without real input. Each test then drives a control and checks its state,
 * raised events, on-disk history, message filtering, timing or the colours it paints.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalvoZo;
using CalvoZo.BitflagDisplay;
using CalvoZo.CircularValue;
using CalvoZo.Forms;
using CalvoZo.Graphical;
using CalvoZo.ListViewEx;
using CalvoZo.RichTextBoxEx;
using CalvoZo.TextboxTools;
using Xunit;

namespace PCDViewer.Tests.CalvoZo
{
    [Collection("WinForms")]
    public class ControlTests
    {
        /// <summary>
        /// The form is shown and messages are pumped once, so the controls have handles and a
        /// layout before the test touches them; the caller disposes the form.
        /// </summary>
        static Form Show(params Control[] controls)
        {
            Form f = new Form { ClientSize = new Size(240, 200) };
            f.Controls.AddRange(controls);
            f.Show();
            Application.DoEvents();
            return f;
        }

        /// <summary>
        /// Renders only what the control paints itself, at its full size; child windows drawn
        /// separately can be missing, which is why the header test uses Screen instead.
        /// </summary>
        static Bitmap Draw(Control c)
        {
            Bitmap b = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(b, new Rectangle(0, 0, c.Width, c.Height));
            return b;
        }

        static Bitmap Screen(Control c)
        {
            // About half a second of pumping and sleeping lets the window reach the screen;
            // CopyFromScreen then reads whatever is visible at the control's screen position, so
            // the window must not be covered.
            for (int i = 0; i < 10; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            Bitmap b = new Bitmap(c.Width, c.Height);
            using (Graphics g = Graphics.FromImage(b)) g.CopyFromScreen(c.PointToScreen(Point.Empty), Point.Empty, c.Size);
            return b;
        }

        /// <summary>
        /// Compares ARGB values, because Color equality also compares names and a pixel read back
        /// never equals a named colour.
        /// </summary>
        static int Count(Bitmap b, Color c)
        {
            int n = 0;
            for (int x = 0; x < b.Width; x++)
                for (int y = 0; y < b.Height; y++)
                    if (b.GetPixel(x, y).ToArgb() == c.ToArgb()) n++;
            return n;
        }

        class KeyBox : TextBox
        {
            /// <summary>
            /// Calls the protected handlers directly, so KeyDown and KeyUp fire without a keyboard
            /// message; no character is inserted into the text.
            /// </summary>
            public void Press(Keys k) { OnKeyDown(new KeyEventArgs(k)); OnKeyUp(new KeyEventArgs(k)); }
        }

        class ClickListView : ListView
        {
            public void ClickColumn(int c) { OnColumnClick(new ColumnClickEventArgs(c)); }
        }

        [Fact]
        public void ColumnSorterSortsByIntDateAndTextAndToggles()
        {
            ClickListView lv = new ClickListView { View = View.Details };
            lv.Columns.Add("Nr"); lv.Columns.Add("Datum"); lv.Columns.Add("Name");
            lv.Items.Add(new ListViewItem(new[] { "10.5", "2024-03-01", "Bach" }));
            lv.Items.Add(new ListViewItem(new[] { "9", "2023-12-24", "Weber" }));
            lv.Items.Add(new ListViewItem(new[] { "100", "2024-01-15", "Adler" }));
            lv.ListViewItemSorter = new ListViewColumnSorter(lv);
            using (Show(lv))
            {
                // Reads column c of the three items in their current display order.
                Func<int, string> order = c => string.Join(",", new[] { lv.Items[0].SubItems[c].Text, lv.Items[1].SubItems[c].Text, lv.Items[2].SubItems[c].Text });
                lv.ClickColumn(0);
                // Text order would give 10.5,100,9, so this order shows the first column is
                // compared as numbers; the second click reverses it.
                Assert.Equal("9,10.5,100", order(0));
                lv.ClickColumn(0);
                Assert.Equal("100,10.5,9", order(0));
                lv.ClickColumn(1);
                Assert.Equal("2024-03-01,2024-01-15,2023-12-24", order(1));
                lv.ClickColumn(2);
                Assert.Equal("Weber,Bach,Adler", order(2));
                lv.ClickColumn(2);
                Assert.Equal("Adler,Bach,Weber", order(2));
            }
        }

        [Fact]
        public void ColumnSorterSortsGermanDatesAsDatesAndDecimalCommasAsNumbers()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE "2,5" parses as 2.5 and "15.01.2024" as a date; the finally block
            // restores the culture for the later tests in the collection.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            ClickListView lv = new ClickListView { View = View.Details };
            lv.Columns.Add("Betrag"); lv.Columns.Add("Datum");
            foreach (string[] row in new[] { new[] { "2,5", "15.01.2024" }, new[] { "10,25", "03.02.2024" }, new[] { "9,75", "01.12.2023" }, new[] { "1,5", "31.01.2024" } })
                lv.Items.Add(new ListViewItem(row));
            ListViewColumnSorter sorter = new ListViewColumnSorter(lv);
            lv.ListViewItemSorter = sorter;
            try
            {
                using (Show(lv))
                {
                    Func<int, string> order = c => string.Join(";", lv.Items.Cast<ListViewItem>().Select(i => i.SubItems[c].Text));
                    lv.ClickColumn(1);
                    // As text the descending order would be 31.01, 15.01, 03.02, 01.12, so placing
                    // 03.02.2024 first proves a date comparison.
                    Assert.Equal("03.02.2024;31.01.2024;15.01.2024;01.12.2023", order(1));
                    // Compare applies the current sort direction, so two items in displayed order
                    // compare below zero.
                    Assert.True(sorter.Compare(lv.Items[0], lv.Items[1]) < 0);
                    lv.ClickColumn(0);
                    // As text "9,75" would come before "10,25"; descending by value gives 10.25,
                    // 9.75, 2.5, 1.5.
                    Assert.Equal("10,25;9,75;2,5;1,5", order(0));
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AutocompleterCompletesFromTheTypedHistory()
        {
            string appData = Path.Combine(Path.GetTempPath(), "i14-appdata-" + Guid.NewGuid().ToString("N"));
            // A fresh directory per run keeps earlier history out; the assertion further down
            // reads the history file from its TextBoxAutocompleter subfolder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            KeyBox box = new KeyBox { Name = "tbSuche", Width = 150 };
            using (Form f = Show(box))
            {
                TextboxAutocompleter.Instance.Add(box);
                foreach (string entry in new[] { "Hamburg", "Hallo Welt" })
                {
                    box.Text = entry;
                    box.Press(Keys.Enter);
                }
                box.Text = "Hal";
                // "Hal" matches only "Hallo Welt", so the box completes it and selects the added
                // "lo Welt", letting further typing replace the suggestion.
                box.Press(Keys.L);
                Assert.Equal("Hallo Welt", box.Text);
                Assert.Equal("lo Welt", box.SelectedText);
                // The suggestion list is added to the form under "QueryBox_for_" plus the box's
                // name.
                ListBox list = (ListBox)f.Controls["QueryBox_for_tbSuche"];
                Assert.True(list.Visible);
                Assert.Single(list.Items);
                Assert.Equal(new[] { "Hallo Welt", "Hamburg" }, File.ReadAllLines(Directory.GetFiles(Path.Combine(appData, "TextBoxAutocompleter"))[0]));
                // Detaches the box from the shared singleton before the form is disposed.
                TextboxAutocompleter.Instance.Remove(box);
            }
            Directory.Delete(appData, true);
        }

        [Fact]
        public void BitflagDisplayFollowsTotalAndRaisesFlagChanged()
        {
            ucBitflagDisplay d = new ucBitflagDisplay { Size = new Size(200, 80) };
            using (Show(d))
            {
                // Pairs of flag value and label; item index 1 is value 2.
                d.Initialize(new object[,] { { 1, "Lesen" }, { 2, "Schreiben" }, { 4, "Löschen" } });
                ulong last = 0;
                int raised = 0;
                d.FlagChanged += (flag, total) => { last = total; raised++; };
                d.SetItemChecked(1, true);
                Assert.Equal(1, raised);
                Assert.Equal(2UL, last);
                // Total 5 is 1|4, so items 0 and 2 become checked and FlagChanged reports the new
                // total.
                d.Flags.Total = 5;
                Assert.Equal(5UL, last);
                Assert.Equal(new[] { true, false, true }, new[] { d.GetItemChecked(0), d.GetItemChecked(1), d.GetItemChecked(2) });
                Assert.Equal(2, d.CheckedIndices.Count);
                // Only checks that painting does not throw.
                Draw(d);
            }
        }

        [Fact]
        public void CircularValueDisplayPointsFromMinValue()
        {
            // 101 px puts the centre at (50, 50); the asserts look 25 px from it, right of the
            // centre at first and below it after the range changes.
            ucCircularValueDisplay d = new ucCircularValueDisplay { Size = new Size(101, 101) };
            d.Indicators.Add(new ValueIndicator(Color.Red, 3, LineCap.Flat, DashStyle.Solid, 25));
            using (Show(d))
            {
                Assert.Equal(Color.Red.ToArgb(), Draw(d).GetPixel(75, 50).ToArgb());
                d.MinValue = -50;
                d.MaxValue = 50;
                d.Indicators[0].Value = 0;
                Bitmap b = Draw(d);
                Assert.Equal(Color.Red.ToArgb(), b.GetPixel(50, 75).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), b.GetPixel(75, 50).ToArgb());
            }
        }

        [Fact]
        public void GraphPaintsItsAxesIntoThePaintGraphics()
        {
            // The graph is created by its full name through reflection from the assembly that
            // holds WindowEffects; more than 100 lime pixels show the axes were drawn in
            // ForeColor.
            Control g = (Control)Activator.CreateInstance(typeof(WindowEffects).Assembly.GetType("CalvoZo.Graph.ucGraph"));
            g.Size = new Size(100, 80);
            g.ForeColor = Color.Lime;
            using (Show(g))
                Assert.True(Count(Draw(g), Color.Lime) > 100);
        }

        [Fact]
        public void AnalogClockDrawsTheHourHand()
        {
            ucAnalogClock c = new ucAnalogClock { Size = new Size(101, 101), HandHoursColor = Color.Lime };
            using (Show(c))
            {
                Bitmap b = Draw(c);
                // 30 degrees per hour, minus 90 so that 12 points up on a y-down screen; at 3:00
                // the angle is 0 and the point is (75, 50). The point and its four neighbours are
                // checked to allow for rounding.
                double arc = (DateTime.Now.TimeOfDay.TotalHours * 30 - 90) * Math.PI / 180;
                int x = 50 + (int)Math.Round(25 * Math.Cos(arc)), y = 50 + (int)Math.Round(25 * Math.Sin(arc));
                Assert.Contains(Color.Lime.ToArgb(), new[] { b.GetPixel(x, y), b.GetPixel(x + 1, y), b.GetPixel(x, y + 1), b.GetPixel(x - 1, y), b.GetPixel(x, y - 1) }.Select(p => p.ToArgb()));
            }
        }

        [Fact]
        public void ListViewExDrawsColumnHeaderImages()
        {
            Bitmap red = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(red)) g.Clear(Color.Red);
            ListViewEx lv = new ListViewEx { View = View.Details, Size = new Size(200, 100) };
            lv.Columns.Add(new ColumnHeaderEx(red) { Width = 60 });
            lv.Columns.Add("Name", 100);
            lv.Items.Add(new ListViewItem(new[] { "1", "Meier" }));
            // Mono draws the header as a child control, which DrawToBitmap leaves out.
            using (Form f = Show(lv))
            {
                // Set after Show, this moves the window to a fixed place and keeps it on top so
                // nothing covers it while the screen is copied.
                f.StartPosition = FormStartPosition.Manual;
                f.Location = new Point(380, 300);
                f.TopMost = true;
                // 256 red pixels mean the whole 16×16 image was drawn, not clipped.
                Assert.True(Count(Screen(lv), Color.Red) >= 16 * 16);
            }
        }

        [Fact]
        public void RichLinkBoxMarksAUrl()
        {
            ucRichLinkBox r = new ucRichLinkBox { Size = new Size(230, 60) };
            r.Protocols.Add("http://");
            using (Show(r))
            {
                // The URL is 25 characters long and starts at index 6, so the first selection
                // covers exactly the link and the second only "Siehe".
                r.Text = "Siehe http://www.example.com/a0";
                r.Select(6, 25);
                Assert.Equal(1, r.GetSelectionLink());
                r.Select(0, 5);
                Assert.Equal(0, r.GetSelectionLink());
                Assert.True(Count(Draw(r), Color.Blue) > 0);
            }
        }

        [Fact]
        public void ShortcutFormRaisesKeyEventsAndHandlersCanSwallowThem()
        {
            ShortcutForm f = new ShortcutForm();
            Keys down = Keys.None, up = Keys.None;
            f.ShortcutKeyDown += (s, e) => { down = e.KeyCode; return true; };
            f.ShortcutKeyUp += (s, e) => { up = e.KeyCode; return false; };
            using (f)
            {
                f.Show();
                // 0x100 is WM_KEYDOWN; the Control modifier is in wParam, yet the handler sees
                // KeyCode F5, and returning true makes PreFilterMessage report the message as
                // swallowed.
                Message m = Message.Create(f.Handle, 0x100, (IntPtr)(int)(Keys.F5 | Keys.Control), IntPtr.Zero);
                Assert.True(f.PreFilterMessage(ref m));
                // 0x101 is WM_KEYUP; this handler returns false, so the message passes on.
                m = Message.Create(f.Handle, 0x101, (IntPtr)(int)Keys.F5, IntPtr.Zero);
                Assert.False(f.PreFilterMessage(ref m));
                Assert.Equal(Keys.F5, down);
                Assert.Equal(Keys.F5, up);
            }
        }

        [Fact]
        public void AClosedShortcutFormNoLongerFiltersTheApplicationsKeys()
        {
            ShortcutForm f = new ShortcutForm();
            int seen = 0;
            f.ShortcutKeyDown += (s, e) => { seen++; return true; };
            f.Show();
            f.Close();
            // Mono's message loop passes every message to Application.FilterMessage, which net48 does not publish.
            object[] args = { Message.Create(IntPtr.Zero, 0x100, (IntPtr)(int)Keys.Q, IntPtr.Zero) };
            // After Close the filter no longer swallows the key and the handler is not called, so
            // closing removes the form from the application's filters.
            Assert.False((bool)typeof(Application).GetMethod("FilterMessage").Invoke(null, args));
            Assert.Equal(0, seen);
        }

        [Fact]
        public void WindowEffectsShrinkTheWindowAtTheGivenSpeed()
        {
            using (Form f = new Form { Size = new Size(60, 60) })
            {
                foreach (Action<Form, int> effect in new Action<Form, int>[] { WindowEffects.ShrinkElliptic, WindowEffects.ShrinkCubic, WindowEffects.ShrinkHorizontal, WindowEffects.ShrinkVertical })
                {
                    // Clears the previous effect's region so each effect starts from the full
                    // window.
                    f.Region = null;
                    // 60 px at 10 ms each take 0.6 s.
                    System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
                    effect(f, 100000);
                    // The range is wide to allow for scheduling; the bounds check then shows the
                    // window shrank to under half in at least one direction.
                    Assert.InRange(watch.ElapsedMilliseconds, 300, 3000);
                    RectangleF bounds;
                    using (Graphics g = f.CreateGraphics()) bounds = f.Region.GetBounds(g);
                    Assert.True(bounds.Width < 30 || bounds.Height < 30, effect.Method.Name + " " + bounds);
                }
            }
        }

        [Fact]
        public void WindowEffectsEndWhenAPixelTakesLongerThanAPass()
        {
            // 100 ms a pixel: a 4 px window takes about 0.3 s per effect.
            bool done = false;
            // A background thread lets a hanging effect fail the test through the 10 s Join
            // timeout instead of blocking the runner; done is set only after all four effects
            // return.
            System.Threading.Thread t = new System.Threading.Thread(() =>
            {
                using (Form f = new Form { FormBorderStyle = FormBorderStyle.None, Size = new Size(4, 4) })
                    foreach (Action<Form, int> effect in new Action<Form, int>[] { WindowEffects.ShrinkElliptic, WindowEffects.ShrinkCubic, WindowEffects.ShrinkHorizontal, WindowEffects.ShrinkVertical })
                        effect(f, 1000000);
                done = true;
            }) { IsBackground = true };
            t.Start();
            Assert.True(t.Join(10000) && done);
        }
    }
}
