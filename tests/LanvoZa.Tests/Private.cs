using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The forms, the static Options and the one server on port 1433 are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelsaRen.Package.Tests
{
    /// <summary>Reaches the private parts of the program's forms and classes.</summary>
    internal static class Private
    {
        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public static void SetStatic(Type type, string field, object value)
        {
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        /// <summary>Shows the form modally and, once it is up, does what a user would do in it.</summary>
        public static DialogResult ShowAndDo(Form form, Action action)
        {
            form.Shown += delegate { form.BeginInvoke(action); };
            DialogResult result = form.ShowDialog();
            RunFinalizers();
            return result;
        }

        /// <summary>
        /// Runs the pending finalizers now, while no form is in use. The forms' fonts are not
        /// disposed with them; freed by the finalizer thread while a test uses GDI+, they crash
        /// libgdiplus and fontconfig now and then.
        /// </summary>
        public static void RunFinalizers()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
