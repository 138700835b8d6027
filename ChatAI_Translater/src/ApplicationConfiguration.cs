namespace ChatAI_Translater
{
    internal static class ApplicationConfiguration
    {
        /// <summary>
        ///  Initializes the application configuration.
        /// </summary>
        public static void Initialize()
        {
            // Both calls must run before the first window is created to take effect.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
