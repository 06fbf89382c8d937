using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The forms share one display and one registry folder: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Drives the programs' forms the way a user would: fields, clicks and the dialogs they open.</summary>
    public static class Forms
    {
        static Forms()
        {
            // Under Mono the machine registry is a folder tree; the tests keep theirs apart.
            string registry = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "admin-tests-registry-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            Application.ThreadException += (s, e) => LastError = e.Exception;
        }

        public static Exception LastError;

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            try
            {
                return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).Invoke(owner, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Runs the action (which opens modal dialogs) and answers each dialog that opens with the
        /// handler, which closes it. Returns the types of the dialogs in the order they opened.
        /// </summary>
        public static System.Collections.Generic.List<Type> Answer(Action action, Func<Form, bool> handler)
        {
            var seen = new System.Collections.Generic.List<Type>();
            var handled = new System.Collections.Generic.HashSet<Form>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.Modal && f.Visible && !handled.Contains(f))
                    {
                        if (handler(f))
                        {
                            handled.Add(f);
                            seen.Add(f.GetType());
                        }
                        break;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return seen;
        }
    }
}
