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

        /// <summary>A model's text changed by pairs of old and new text, written to a temporary file; returns its path.</summary>
        internal static string Variant(string model, params string[] replace)
        {
            string text = File.ReadAllText(PathOf(model)), path = Path.Combine(Path.GetTempPath(), model + Guid.NewGuid() + ".txt");
            for (int i = 0; i < replace.Length; i += 2) text = text.Replace(replace[i], replace[i + 1]);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// vecSemDeadlock over sem[1..3], or sensorCtrl with sensor[1..3] sending to ctrl[1] of
        /// ctrl[1..2] when the bounds name a sensor, with the given channel bounds.
        /// </summary>
        internal static string Channels(string bounds) => bounds.StartsWith("sensor")
            ? Variant("sensorCtrl", "servers sensor:Sensor, ctrl:Ctrl;", "servers sensor[3]:Sensor, ctrl[2]:Ctrl;", "sensor -> ctrl (1,3)", bounds,
                "sensor(ctrl, R).idle,\n  ctrl(R).idle,", "<k=1..3> sensor[k](ctrl[1], R).idle,\n  <k=1..2> ctrl[k](R).idle,", "R.sensor.read", "R.sensor[1].read")
            : Variant("vecSemDeadlock", "sem[2]:Sem", "sem[3]:Sem", "sem[1] -> sem[2] <5>, sem[2] -> sem[1] <5>", bounds,
                "sem[2](sem[1], B, A).up,", "sem[2](sem[3], B, A).up, sem[3](sem[1], A, B).up,");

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
            // Mono's file dialogs start in the folder they last saw. Once a test has deleted it they
            // start in a Desktop folder that may not exist, and then refuse every name typed in.
            typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig")?.GetMethod("SetValue")
                ?.Invoke(null, new object[] { "FileDialog", "LastFolder", AppDomain.CurrentDomain.BaseDirectory });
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
