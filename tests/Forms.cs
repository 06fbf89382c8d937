using System;
using System.Collections.Generic;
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
            // An exception a form does not catch would otherwise open an error dialog.
            Application.ThreadException += (s, e) => { };
        }

        /// <summary>Makes sure the tests' own registry is in use (it is set on first use).</summary>
        public static void UseTestRegistry()
        {
        }

        /// <summary>
        /// Sets the tests' registry folder when the test assembly is loaded: Mono takes the folder
        /// at the first registry use in the process, and the programs the tests start inherit it.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Load()
        {
            UseTestRegistry();
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            try
            {
                foreach (MethodInfo method in owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static))
                {
                    if (method.Name == name && method.GetParameters().Length == args.Length)
                    {
                        return method.Invoke(owner, args);
                    }
                }
                throw new MissingMethodException(owner.GetType().Name, name);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Runs the action, which opens modal dialogs, and offers each open dialog to the handler
        /// until it answers it (returns true). Returns the types of the dialogs in the order they
        /// opened.
        /// </summary>
        public static List<Type> Answer(Action action, Func<Form, bool> handler)
        {
            var seen = new List<Type>();
            var known = new HashSet<Form>();
            var handled = new HashSet<Form>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var open = new List<Form>();
                foreach (Form f in Application.OpenForms)
                {
                    open.Add(f);
                }
                foreach (Form f in open)
                {
                    if (!f.Modal || !f.Visible || handled.Contains(f))
                    {
                        continue;
                    }
                    if (known.Add(f))
                    {
                        seen.Add(f.GetType());
                    }
                    if (handler(f))
                    {
                        handled.Add(f);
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

        /// <summary>The text of a message box, or null for any other form.</summary>
        public static string MessageText(Form f)
        {
            FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return text == null ? null : (string)text.GetValue(f);
        }

        /// <summary>A handler that answers every message box with the result and notes its text.</summary>
        public static Func<Form, bool> Messages(List<string> texts, DialogResult result)
        {
            return f =>
            {
                string text = MessageText(f);
                if (text == null)
                {
                    return false;
                }
                texts.Add(text);
                f.DialogResult = result;
                return true;
            };
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>Marks a method the runtime calls when the module loads (the attribute .NET Framework lacks).</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
