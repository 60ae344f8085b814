using System;
using System.Windows.Forms;

namespace QUAVIRA
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                // Any exception escaping the form ends the program silently, with no message
                // shown.
                Application.Run(new Form1());
            }
            catch (Exception ex)
            { }
        }
    }
}
