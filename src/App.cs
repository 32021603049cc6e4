using System.Collections.Generic;
using System.Windows.Forms;

namespace Obsalin
{
    public static class App
    {
        // The open forms to translate again when the language changes.
        public static List<Form> TranslateForms { get; } = new List<Form>();

        public static void Debug(string message, string detail) => System.Diagnostics.Debug.WriteLine(message + " " + detail);
    }
}
