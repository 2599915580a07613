namespace DRABEVIK.Model
{
    public class LanguageModel
    {
        /// <summary>
        /// Baidu speech recognition dev_pid of the language chosen in the main window.
        /// </summary>
        public static string dev_pid;
    }
}
