using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The text loader's state is static and Modal watches every open form, so test classes must not
// run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DedAn.Tests
{
    /// <summary>Loads the example models through the program's own text loader.</summary>
    internal static class TestModels
    {
        internal static string PathOf(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "models", name + ".txt");
        }

        internal static Model_S Load(string name)
        {
            return LoadFile(PathOf(name));
        }

        /// <summary>Loads a model file in the server view.</summary>
        internal static Model_S LoadFile(string path)
        {
            Model_S model_S = new Model_S();
            model_S.modelFile = path;
            model_S.serverView = true;
            ReadWrite.loadTXT_Server(ref model_S);
            return model_S;
        }

        /// <summary>A private member of a form, as its handlers see it.</summary>
        internal static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>The text of a message box, as Mono's message box form holds it.</summary>
        internal static string MessageText(Form box)
        {
            return Field<string>(box, "msgbox_text");
        }

        /// <summary>
        /// Runs a job that may open modal windows (message boxes, dialogs). Each window that opens is
        /// passed to answer, which returns how to close it (null leaves it open); the windows seen
        /// are returned by their titles, in order.
        /// </summary>
        internal static List<string> Modal(Action job, Func<Form, DialogResult?> answer)
        {
            List<string> seen = new List<string>();
            HashSet<Form> before = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (!before.Contains(f) && f.Modal)
                    {
                        before.Add(f);
                        seen.Add(f.Text);
                        DialogResult? r = answer(f);
                        if (r != null)
                        {
                            f.DialogResult = r.Value;
                            f.Close();
                        }
                    }
            };
            timer.Start();
            try { job(); }
            finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }
    }
}
