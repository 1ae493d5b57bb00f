using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Answers the modal message boxes that the code under test opens, noting their texts, fills
    /// a file dialog with the given file name and accepts it, and hands any other modal form to a
    /// handler of the test's.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        private readonly Timer timer = new Timer { Interval = 50 };

        public Dialogs(DialogResult reply = DialogResult.OK, string fileName = null, Action<Form> onForm = null)
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                    {
                        Texts.Add((string)text.GetValue(f));
                        f.DialogResult = reply;
                    }
                    else if (f.GetType().Name == "DialogForm" && fileName != null)
                    {
                        f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                        ((Button)f.AcceptButton).PerformClick();
                    }
                    else if (f.Modal && onForm != null)
                    {
                        onForm(f);
                    }
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
