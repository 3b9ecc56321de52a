/*
 * Declares the native entry points of the HardwareVideo library and the callback signature it uses
 * when playback ends. The int results are status codes, which the player wrapper treats as success
 * when they equal 0.
 */
using System;
using System.Runtime.InteropServices;

namespace HardwareVideo
{
    public delegate void OnPlaybackFinishDelegate();

    public class HardwareVideoPlugin
    {
        [DllImport("HardwareVideo")] public static extern int Video_Initialize(int unityVersionMajor, int unityVersionMinor);
        [DllImport("HardwareVideo")] public static extern void Video_Shutdown();

        /// <summary>
        /// The file name is marshaled as a wide-character string, and outputTexture is passed
        /// through as a raw native pointer.
        /// </summary>
        [DllImport("HardwareVideo")] public static extern int Video_PlaybackInit([MarshalAs(UnmanagedType.LPWStr)]string videoFilename, int videoWidth, int videoHeight, IntPtr outputTexture);
        [DllImport("HardwareVideo")] public static extern void Video_PlaybackShutdown();
        [DllImport("HardwareVideo")] public static extern int Video_PlaybackPlay(double currentSyncTime);
        [DllImport("HardwareVideo")] public static extern int Video_PlaybackStop();
        [DllImport("HardwareVideo")] public static extern int Video_PlaybackPause();
        [DllImport("HardwareVideo")] public static extern int Video_PlaybackUpdate(double currentSyncTime);

        /// <summary>
        /// A marshaled delegate is not kept alive by this call, so the caller must hold a reference
        /// to it.
        /// </summary>
        [DllImport("HardwareVideo")] public static extern void Video_SetPlaybackFinishCallback(OnPlaybackFinishDelegate callback);
        [DllImport("HardwareVideo")] public static extern int GetPluginVersion();
    }
}
