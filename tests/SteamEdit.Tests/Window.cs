using System;
using System.Reflection;
using System.Windows.Forms;

namespace SteamEdit.Tests
{
    /// <summary>
    /// Opens the real main window on a catalogue loaded through SteamData, and reaches the private
    /// controls of a form by their field names.
    /// </summary>
    internal static class Window
    {
        public static MainWindow Open(string appInfoPath)
        {
            Catalogue.Load(appInfoPath);
            var window = new MainWindow();
            window.Show();
            Application.DoEvents();
            return window;
        }

        public static T Control<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// Calls a private handler such as OnBtnSave_Click, as its control would.
        /// </summary>
        public static void Invoke(Form form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
        }
    }
}
