using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Answers the modal message boxes that the code under test opens, noting their texts; fills
    /// a file dialog with the given file name and accepts it; hands the topmost other modal form
    /// to a handler of the test's, once no message box is open and the handler's last call has
    /// returned.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        private readonly Timer timer = new Timer { Interval = 50 };
        private bool busy;

        public Dialogs(DialogResult reply = DialogResult.OK, string fileName = null, Action<Form> onForm = null)
        {
            timer.Tick += (s, e) =>
            {
                List<Form> forms = Application.OpenForms.Cast<Form>().ToList();
                Ui.KeepAlive.AddRange(forms.Except(Ui.KeepAlive));
                bool answered = false;
                foreach (Form f in forms)
                {
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                    {
                        Texts.Add((string)text.GetValue(f));
                        f.DialogResult = reply;
                        answered = true;
                    }
                }
                Form top = forms.LastOrDefault(f => f.Modal);
                if (answered || top == null) return;
                if (top.GetType().Name == "DialogForm" && fileName != null)
                {
                    top.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                    ((Button)top.AcceptButton).PerformClick();
                }
                else if (onForm != null && !busy)
                {
                    // Posted, so that a modal box the handler opens runs outside this tick.
                    busy = true;
                    top.BeginInvoke((Action)(() =>
                    {
                        onForm(top);
                        busy = false;
                    }));
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }

    /// <summary>
    /// A test class whose tests open windows.
    /// </summary>
    public abstract class UiTest : IDisposable
    {
        public virtual void Dispose()
        {
            Ui.CloseAll();
        }
    }

    public static class Ui
    {
        /// <summary>
        /// The windows a test opened, disposed when it ends, the last opened first: left to the
        /// finalizer, Mono's Form lays out its owner, which fails once the owner's fonts are
        /// finalized.
        /// </summary>
        public static readonly List<Form> KeepAlive = new List<Form>();

        public static void CloseAll()
        {
            for (int i = KeepAlive.Count - 1; i >= 0; i--)
            {
                KeepAlive[i].Dispose();
            }
            KeepAlive.Clear();
        }

        /// <summary>
        /// A field of a form or control, declared on its type or a base type.
        /// </summary>
        public static T Field<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        /// <summary>
        /// Shows a page (a form that is not top level) in a window.
        /// </summary>
        public static T Open<T>(T page) where T : Form
        {
            var host = new Form { ClientSize = new System.Drawing.Size(1000, 640) };
            KeepAlive.Add(host);
            page.Dock = DockStyle.Fill;
            host.Controls.Add(page);
            host.Show();
            page.Show();
            Application.DoEvents();
            return page;
        }
    }
}
