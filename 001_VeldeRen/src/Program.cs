/*
 * Starts the application: enables visual styles, then runs the message loop with the scan form as
 * the main window until that form closes.
 */
using System;
using System.Windows.Forms;

namespace VeldeRen
{
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmScan());
        }
    }
}
