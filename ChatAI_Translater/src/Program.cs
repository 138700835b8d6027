/*
 * The entry point. It sets the static ISDEBUG flag when the first argument is exactly "DEBUG",
 * then runs MainForm until it closes.
 */
using System;
using System.Windows.Forms;

namespace ChatAI_Translater
{
    public static class Program
    {
        public static bool ISDEBUG = false;
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args != null && args.Length > 0)
            {
                if (args[0] == "DEBUG")
                {
                    ISDEBUG = true;
                }
            }
            ApplicationConfiguration.Initialize();
            Application.Run(new MainForm());
        }

    }
}
