/* Stand-in for the native HardwareVideo decoder library, which decodes on the GPU into a native
 * texture and is not rebuilt here. It plays raw video: RGBA frames of width x height x 4 bytes,
 * back to back, at 30 frames a second, copied into the caller's texture memory. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

static FILE *video;
static unsigned char *texture;
static long frameSize, frameCount;
static int playing;
static double playTime, resumePosition, position;
static void (*finishCallback)(void);

/* Strings come over as UTF-16; the caller frees the UTF-8 copy. */
static char *Utf8(const uint16_t *text)
{
    size_t length = 0;
    while (text[length])
        length++;
    size_t inLeft = length * 2, outLeft = length * 3 + 1;
    char *in = (char *)text, *utf8 = calloc(outLeft, 1), *out = utf8;
    iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
    iconv(cd, &in, &inLeft, &out, &outLeft);
    iconv_close(cd);
    return utf8;
}

int Video_Initialize(int major, int minor)
{
    return 0;
}

void Video_PlaybackShutdown(void)
{
    if (video)
        fclose(video);
    video = NULL;
    playing = 0;
}

void Video_Shutdown(void)
{
    Video_PlaybackShutdown();
}

int Video_PlaybackInit(const uint16_t *file, int width, int height, void *outputTexture)
{
    Video_PlaybackShutdown();
    if (width <= 0 || height <= 0 || !outputTexture)
        return 1;
    char *name = Utf8(file);
    video = fopen(name, "rb");
    free(name);
    if (!video)
        return 1;
    frameSize = (long)width * height * 4;
    fseek(video, 0, SEEK_END);
    long size = ftell(video);
    frameCount = size / frameSize;
    if (frameCount == 0 || size % frameSize)
    {
        Video_PlaybackShutdown();
        return 1;
    }
    texture = outputTexture;
    position = 0;
    return 0;
}

int Video_PlaybackPlay(double currentSyncTime)
{
    playTime = currentSyncTime;
    resumePosition = position;
    playing = 1;
    return 0;
}

int Video_PlaybackPause(void)
{
    playing = 0;
    return 0;
}

int Video_PlaybackStop(void)
{
    playing = 0;
    position = 0;
    return 0;
}

void Video_SetPlaybackFinishCallback(void (*callback)(void))
{
    finishCallback = callback;
}

int Video_PlaybackUpdate(double currentSyncTime)
{
    if (!playing || !video)
        return 0;
    position = resumePosition + currentSyncTime - playTime;
    long frame = (long)(position * 30);
    if (frame >= frameCount)
    {
        Video_PlaybackStop();
        if (finishCallback)
            finishCallback();
        return 0;
    }
    fseek(video, frame * frameSize, SEEK_SET);
    fread(texture, 1, frameSize, video);
    return 0;
}

int GetPluginVersion(void)
{
    return 1;
}

void LogCallbackException(const uint16_t *message)
{
    char *text = Utf8(message);
    fprintf(stderr, "HardwareVideo: %s\n", text);
    free(text);
}
