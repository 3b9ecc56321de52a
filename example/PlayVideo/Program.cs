// Does a game script's part: plays a raw RGBA video (FILE WIDTH HEIGHT) into a texture.
using System;
using System.Runtime.InteropServices;
using HardwareVideo;

// Parses the frame size, gives the player an unmanaged buffer of width × height × 4 bytes, and
// steps a simulated 60 Hz clock, printing the first pixel after each update until the finished
// event fires; it frees the buffer only after the player is torn down.
int width = int.Parse(args[1]), height = int.Parse(args[2]);
Console.WriteLine($"plug-in version {HardwareVideoPlugin.GetPluginVersion()}");
HardwareVideoPlayer.Create(2019, 4);
bool finished = false;
HardwareVideoPlayer.OnPlaybackFinished += () =>
{
    finished = true;
    Console.WriteLine("playback finished");
};
IntPtr texture = Marshal.AllocHGlobal(width * height * 4);
if (!HardwareVideoPlayer.InitPlayback(args[0], width, height, texture))
{
    Console.WriteLine($"{args[0]} can't be played");
    return 1;
}
HardwareVideoPlayer.Play(0);
var pixel = new byte[4];
for (int frame = 0; !finished; frame++)
{
    double clock = frame / 60.0;
    HardwareVideoPlayer.Update(clock);
    Marshal.Copy(texture, pixel, 0, 4);
    // The update that raises the finished event prints nothing.
    if (!finished)
        Console.WriteLine($"{clock:F3}s {Convert.ToHexString(pixel)}");
}
HardwareVideoPlayer.CleanupPlayback();
HardwareVideoPlayer.Destroy();
Marshal.FreeHGlobal(texture);
return 0;
