/*
 * Starts the Windows Forms application on an STA thread with visual styles on, and shows the
 * message of any exception that escapes the main form in a message box.
 */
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
                Application.Run(new Form1());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
