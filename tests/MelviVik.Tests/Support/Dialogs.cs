using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace MelviVik.Tests.Support
{
    /// <summary>
    /// Answers the modal dialogs that the code under test opens, in the order given, and records
    /// the text of each. An answer is a DialogResult, or an action that fills and closes the form.
    /// A dialog with no answer left is cancelled and recorded, so a test never waits for a person.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        readonly Queue<object> answers;
        readonly HashSet<Form> answered = new HashSet<Form>();
        readonly Timer timer = new Timer { Interval = 50 };

        public readonly List<string> Shown = new List<string>();

        public int Unanswered { get; private set; }

        public Dialogs(params object[] answers)
        {
            this.answers = new Queue<object>(answers);
            timer.Tick += (s, e) => AnswerOpenDialog();
            timer.Start();
        }

        void AnswerOpenDialog()
        {
            var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !answered.Contains(f));
            if (form == null)
            {
                return;
            }

            answered.Add(form);
            // A closed form may be shown again and is then answered again.
            form.FormClosed += (s, e) => answered.Remove(form);
            var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            Shown.Add(text != null ? (string)text.GetValue(form) : form.Text);
            if (answers.Count == 0)
            {
                Unanswered++;
                form.DialogResult = DialogResult.Cancel;
                return;
            }

            var answer = answers.Dequeue();
            if (answer is DialogResult result)
            {
                form.DialogResult = result;
            }
            else
            {
                ((Action<Form>)answer)(form);
            }
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }
}
