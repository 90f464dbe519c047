/* Stand-in for the game's native media loader (textures and video from its packs). No media pack is here.
   The game's art is missing, so a texture asked for is a blank placeholder (64x64, its pixels left as they
   are); no video file is here, so none is created and none plays. */
#include <stdint.h>

int MediaPluginUsePack(const uint16_t *pack_name, int length) { return 0; }
int MediaPluginGetTextureInfo(const uint16_t *path, int length, int *width, int *height) { *width = 64; *height = 64; return 1; }
int MediaPluginGetTextureData(const uint16_t *path, int length, void *texture) { return 1; }
int MediaPluginCreateVideo(const uint16_t *filename, int length) { return -1; }
void MediaPluginDestroyVideo(int video_id) { }
void MediaPluginSetVideoTexture(int video_id, void *texture) { }
void MediaPluginPlayVideo(int video_id, float start_time, float end_time) { }
void MediaPluginUpdateVideo(int video_id, float dt) { }
void MediaPluginSetVideoTime(int video_id, float time) { }
void MediaPluginGetVideoInfo(int video_id, int *width, int *height, int *rate_num, int *rate_den, int *frames, float *duration)
{
    *width = 0; *height = 0; *rate_num = 0; *rate_den = 1; *frames = 0; *duration = 0.0f;
}
int MediaPluginIsVideoPlaying(int video_id) { return 0; }
