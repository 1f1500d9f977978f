using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Installer_form_application.WizardSteps;

namespace Installer_form_application.Tests
{
    /// <summary>
    /// Drives the wizard's windows as a user would: clicks, typing, and modal dialogs answered by the test itself.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Cached once. Invoking OnClick runs the control's own click handling, so a check box
        /// toggles and a picture box raises Click, which PerformClick would not do for every
        /// control.
        /// </summary>
        private static readonly MethodInfo OnClick = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants. Single throws when the name is missing or appears twice.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>A click as the user makes it (a check box toggles, a picture box raises Click).</summary>
        public static void Click(Control control)
        {
            // DoEvents lets messages posted by the click run before the test goes on.
            OnClick.Invoke(control, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        public static void Click(Control parent, string name)
        {
            Click(Find<Control>(parent, name));
        }

        /// <summary>A click on a link label's link.</summary>
        public static void ClickLink(Control parent, string name)
        {
            var link = Find<LinkLabel>(parent, name);
            // Clicks the first link, so the label must have at least one.
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            Application.DoEvents();
        }

        public static void Type(Control parent, string name, string text)
        {
            // Setting Text raises TextChanged as typing would.
            Find<Control>(parent, name).Text = text;
        }

        public static void Pump(int milliseconds = 50)
        {
            // The loop pumps at least once, even when given 0 ms.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            do
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            } while (DateTime.Now < end);
        }

        /// <summary>Pumps messages until the condition holds (the install runs on a background worker).</summary>
        public static void WaitUntil(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("The wizard did not get there in " + seconds + " s.");
                Pump(20);
            }
        }

        public static BaseStep CurrentStep(InstallForm form)
        {
            // Steps are stacked in panelStep, and exactly one is expected to be visible.
            return Find<Panel>(form, "panelStep").Controls.OfType<BaseStep>().Single(s => s.Visible);
        }

        public static void Next(InstallForm form)
        {
            Click(form, "buttonNext");
        }

        public static void Back(InstallForm form)
        {
            Click(form, "buttonBack");
        }

        /// <summary>The texts of a window: its message (a MessageBox's too) and the texts of its controls.</summary>
        public static string TextOf(Form form)
        {
            var texts = new List<string> { form.Text };
            // Only forms with a private msgbox_text field add a message. Other forms give their
            // title and their controls' texts.
            FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            if (message != null)
                texts.Add((string)message.GetValue(form));
            AddTexts(form, texts);
            return string.Join("\n", texts);
        }

        private static void AddTexts(Control parent, List<string> texts)
        {
            foreach (Control control in parent.Controls)
            {
                if (control.Visible && !string.IsNullOrEmpty(control.Text))
                    texts.Add(control.Text);
                AddTexts(control, texts);
            }
        }

        /// <summary>
        /// Runs the action; every window that opens meanwhile (a MessageBox, a dialog) is handed to answer,
        /// which must close it. Returns the texts of those windows, in order.
        /// </summary>
        public static List<string> Answering(Action action, Action<Form> answer)
        {
            var seen = new List<string>();
            // Windows already open before the action are never answered.
            var before = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            var handled = new HashSet<Form>();
            // A Forms timer ticks on the UI thread, including inside a modal dialog's message
            // loop. That is how it can close dialogs that block the action.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Windows are skipped until they are shown. After that, each is answered only
                    // once, even if it closes slowly.
                    if (before.Contains(form) || handled.Contains(form) || !form.Visible)
                        continue;
                    handled.Add(form);
                    seen.Add(TextOf(form));
                    answer(form);
                }
            };
            timer.Start();
            try
            {
                action();
                // Pumps a while longer to catch windows that open from messages posted by the
                // action.
                Pump(100);
            }
            finally
            {
                // Stopped in finally, so a failing action leaves no timer answering later tests'
                // windows.
                timer.Stop();
                timer.Dispose();
            }
            return seen;
        }

        /// <summary>Closes each window that opens (OK on a MessageBox), returning their texts.</summary>
        public static List<string> Dismissing(Action action)
        {
            return Answering(action, form => form.Close());
        }

        /// <summary>Clicks the named button of each window that opens.</summary>
        public static List<string> Pressing(string buttonName, Action action)
        {
            // Each window must hold exactly one button of that name.
            return Answering(action, form => ((Button)form.Controls.Find(buttonName, true).Single()).PerformClick());
        }
    }

    /// <summary>
    /// Hosts one step as InstallForm does and records what it sends: the step it goes to and whether Next is allowed.
    /// </summary>
    internal sealed class StepHost : IDisposable
    {
        public readonly Form Form = new Form { Width = 600, Height = 540 };
        public readonly BaseStep Step;
        public BaseStep NextStep;
        public bool CanGoNext = true;

        public StepHost(BaseStep step)
        {
            Step = step;
            // Keeps the last step sent; null means the step has sent none.
            step.OnNextStep += next => NextStep = next;
            step.CanGoNext += isCan => CanGoNext = isCan;
            Form.Controls.Add(step);
            // Shown and pumped so that the step's load handling runs before the test touches it.
            Form.Show();
            Ui.Pump();
        }

        /// <summary>Clicks Next as InstallForm does, answering any MessageBox with OK; returns the messages shown.</summary>
        public List<string> Next()
        {
            // Called directly, so InstallForm's Next button plays no part.
            return Ui.Dismissing(() => Step.NextButtonClicked());
        }

        public void Dispose()
        {
            Form.Dispose();
        }
    }
}
