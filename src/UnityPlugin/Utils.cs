namespace UnityPlugin
{
    class Utils
    {
        /// <summary>
        /// Text for the native log: the exception's type, message and stack trace, inner
        /// exceptions included.
        /// </summary>
        public static string FormatException(System.Exception e)
        {
            return e.ToString();
        }
    }
}
