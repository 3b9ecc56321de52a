/*
 * A native logging entry point that takes a wide-character message string.
 */
using System.Runtime.InteropServices;

namespace UnityPlugin
{
    class Log
    {
        [DllImport("HardwareVideo")]
        public static extern void LogCallbackException([MarshalAs(UnmanagedType.LPWStr)] string message);
    }
}
