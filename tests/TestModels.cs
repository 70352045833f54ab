using System;
using System.IO;
using System.Reflection;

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
            Model_S model_S = new Model_S();
            model_S.modelFile = PathOf(name);
            model_S.serverView = true;
            ReadWrite.loadTXT_Server(ref model_S);
            return model_S;
        }

        /// <summary>A private member of a form, as its handlers see it.</summary>
        internal static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
    }
}
