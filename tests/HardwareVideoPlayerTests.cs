/*
 * Plays a temporary four-frame 1x1 video and reads the texture's first byte to tell which frame
 * was drawn after each Update. xUnit builds a fresh instance, file and buffer for every test, and
 * Dispose tears the player down before freeing the buffer and deleting the file.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using HardwareVideo;
using Xunit;

/// <summary>
/// Native state is global, so every test stays in this one class. The video has four 1x1
/// frames whose pixels start with the bytes 1 to 4.
/// </summary>
public class HardwareVideoPlayerTests : IDisposable
{
    readonly string file = Path.GetTempFileName();
    /// <summary>
    /// One 1x1 RGBA pixel is four bytes.
    /// </summary>
    readonly IntPtr texture = Marshal.AllocHGlobal(4);

    public HardwareVideoPlayerTests()
    {
        File.WriteAllBytes(file, new byte[] { 1, 0, 0, 0, 2, 0, 0, 0, 3, 0, 0, 0, 4, 0, 0, 0 });
    }

    public void Dispose()
    {
        HardwareVideoPlayer.CleanupPlayback();
        HardwareVideoPlayer.Destroy();
        Marshal.FreeHGlobal(texture);
        File.Delete(file);
    }

    [Fact]
    public void CreateSucceedsAndVersionAnswers()
    {
        Assert.True(HardwareVideoPlayer.Create(2019, 4));
        Assert.Equal(1, HardwareVideoPlugin.GetPluginVersion());
    }

    [Fact]
    public void InitPlaybackAcceptsOnlyAPlayableVideo()
    {
        Assert.True(HardwareVideoPlayer.InitPlayback(file, 1, 1, texture));
        Assert.False(HardwareVideoPlayer.InitPlayback(file + ".missing", 1, 1, texture));
        Assert.False(HardwareVideoPlayer.InitPlayback(file, 0, 1, texture));
        Assert.False(HardwareVideoPlayer.InitPlayback(file, 1, 1, IntPtr.Zero));
    }

    [Fact]
    public void PlayPauseAndStopFollowTheClock()
    {
        HardwareVideoPlayer.InitPlayback(file, 1, 1, texture);
        HardwareVideoPlayer.Play(1);
        // Clock offsets are in thirtieths of a second, so 1.5/30 after Play(1) lands in the second
        // frame and byte 2 is expected.
        HardwareVideoPlayer.Update(1 + 1.5 / 30);
        Assert.Equal(2, Marshal.ReadByte(texture));
        HardwareVideoPlayer.Pause();
        // While paused, advancing the clock leaves the texture unchanged.
        HardwareVideoPlayer.Update(1 + 2.5 / 30);
        Assert.Equal(2, Marshal.ReadByte(texture));
        HardwareVideoPlayer.Play(2);
        // Playback resumes from the paused position, so 1.5/30 plus 1.0/30 lands in the third
        // frame.
        HardwareVideoPlayer.Update(2 + 1.0 / 30);
        Assert.Equal(3, Marshal.ReadByte(texture));
        HardwareVideoPlayer.Stop();
        HardwareVideoPlayer.Play(3);
        HardwareVideoPlayer.Update(3);
        // Stop rewinds, so playing again shows the first frame at once.
        Assert.Equal(1, Marshal.ReadByte(texture));
    }

    [Fact]
    public void FinishedSubscriberIsCalledOnceAndRemovedOneIsNot()
    {
        int calls = 0, removedCalls = 0;
        OnPlaybackFinishDelegate counted = () => calls++, removed = () => removedCalls++;
        HardwareVideoPlayer.OnPlaybackFinished += counted;
        HardwareVideoPlayer.OnPlaybackFinished += removed;
        HardwareVideoPlayer.OnPlaybackFinished -= removed;
        HardwareVideoPlayer.InitPlayback(file, 1, 1, texture);
        HardwareVideoPlayer.Play(0);
        // 3.5/30 is inside the fourth and last frame, so the event must not have fired yet.
        HardwareVideoPlayer.Update(3.5 / 30);
        int callsBeforeEnd = calls;
        HardwareVideoPlayer.Update(1);
        // A second update past the end must not raise the event again.
        HardwareVideoPlayer.Update(2);
        HardwareVideoPlayer.OnPlaybackFinished -= counted;
        Assert.Equal(0, callsBeforeEnd);
        Assert.Equal(1, calls);
        Assert.Equal(0, removedCalls);
    }

    [Fact]
    public void ThrowingSubscriberDoesNotUnwindIntoNativeCode()
    {
        OnPlaybackFinishDelegate failing = () => throw new InvalidOperationException("subscriber failed");
        HardwareVideoPlayer.OnPlaybackFinished += failing;
        HardwareVideoPlayer.InitPlayback(file, 1, 1, texture);
        HardwareVideoPlayer.Play(0);
        // Passes only if Update returns without the subscriber's exception reaching the test.
        HardwareVideoPlayer.Update(1);
        HardwareVideoPlayer.OnPlaybackFinished -= failing;
    }
}
