/*
 * Static methods forward calls to the native HardwareVideo library. Create and InitPlayback turn
 * the native status code into a bool, with 0 meaning success. Play, Pause, Stop and Update drive
 * playback, and Play and Update pass the current DSP time along. CleanupPlayback and Destroy
 * release playback and the library. Native end-of-playback notices come through a static thunk,
 * which forwards them to whoever has subscribed to the OnPlaybackFinished event.
 */
using System;
using UnityPlugin;

namespace HardwareVideo
{
    public class HardwareVideoPlayer
    {
        /// <summary>
        /// Native code calls this when playback ends. Any exception is caught and handed to the
        /// native logger, so it never unwinds back through the native caller.
        /// </summary>
        [UnityAOT.MonoPInvokeCallback(typeof(OnPlaybackFinishDelegate))]
        public static void OnPlaybackFinishThunk()
        {
            try
            {
                if (gOnPlaybackFinished != null)
                    gOnPlaybackFinished();
            }
            catch(System.Exception e)
            {
                Log.LogCallbackException(UnityPlugin.Utils.FormatException(e));
            }
        }


        /*
         * Public Methods
         */
        public static bool Create(int unityVersionMajor, int unityVersionMinor)
        {
            return (HardwareVideoPlugin.Video_Initialize(unityVersionMajor, unityVersionMinor) == 0);
        }

        public static void Destroy()
        {
            HardwareVideoPlugin.Video_Shutdown();
        }


        public static bool InitPlayback(string videoFilename, int videoWidth, int videoHeight, System.IntPtr outputTexture)
        {
            return (HardwareVideoPlugin.Video_PlaybackInit(videoFilename, videoWidth, videoHeight, outputTexture) == 0);
        }

        public static void CleanupPlayback()
        {
            HardwareVideoPlugin.Video_PlaybackShutdown();
        }


        public static void Play(double currentDSPTime)
        {
            // The thunk is registered again before every start, so native code holds the thunk and
            // never a subscriber delegate.
            HardwareVideoPlugin.Video_SetPlaybackFinishCallback(gOnPlaybackFinishedThunk);
            HardwareVideoPlugin.Video_PlaybackPlay(currentDSPTime);
        }

        public static void Stop()
        {
            HardwareVideoPlugin.Video_PlaybackStop();
        }


        public static void Pause()
        {
            HardwareVideoPlugin.Video_PlaybackPause();
        }


        public static void Update(double currentDSPTime)
        {
            HardwareVideoPlugin.Video_PlaybackUpdate(currentDSPTime);
        }

        /// <summary>
        /// Registers an OnPlaybackFinished() callback
        /// </summary>
        public static event OnPlaybackFinishDelegate OnPlaybackFinished
        {
            add { gOnPlaybackFinished += value; }
            remove { gOnPlaybackFinished -= value; }
        }

        /*
         * Private Members
         */
        private HardwareVideoPlayer()
        {
        }

        /// <summary>
        /// This static field keeps the thunk delegate reachable for as long as native code may call
        /// it through its marshaled function pointer.
        /// </summary>
        static readonly OnPlaybackFinishDelegate gOnPlaybackFinishedThunk = OnPlaybackFinishThunk;
        static OnPlaybackFinishDelegate gOnPlaybackFinished;
    }
}
