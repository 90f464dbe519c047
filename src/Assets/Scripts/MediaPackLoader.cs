using System.Runtime.InteropServices;
using UnityEngine;


public static class MediaPackLoader
{
	[DllImport("media_loader")]
	private static extern bool MediaPluginUsePack(char[] pack_name, int pack_name_length);

	[DllImport("media_loader")]
	private static extern bool MediaPluginGetTextureInfo(char[] texture_path, int texture_path_length, out int width, out int height);

	[DllImport("media_loader")]
	private static extern bool MediaPluginGetTextureData(char[] texture_path, int texture_path_length, System.IntPtr texture);

	[DllImport("media_loader")]
	private static extern int MediaPluginCreateVideo(char[] filename, int filename_length);

	[DllImport("media_loader")]
	private static extern void MediaPluginDestroyVideo(int video_id);

	[DllImport("media_loader")]
	private static extern void MediaPluginSetVideoTexture(int video_id, System.IntPtr texture);

	[DllImport("media_loader")]
	private static extern void MediaPluginPlayVideo(int video_id, float start_time, float end_time);

	[DllImport("media_loader")]
	private static extern void MediaPluginUpdateVideo(int video_id, float dt);

	[DllImport("media_loader")]
	private static extern void MediaPluginSetVideoTime(int video_id, float time);

	[DllImport("media_loader")]
	private static extern void MediaPluginGetVideoInfo(int video_id, out int width, out int height, out int frame_rate_num, out int frame_rate_den, out int frames_count, out float duration);

	[DllImport("media_loader")]
	private static extern bool MediaPluginIsVideoPlaying(int video_id);

	/// <summary>
	/// need_use_pack makes the mount attempt happen only once. A failed mount is not retried, and
	/// is_pack_used stays false for the rest of the run.
	/// </summary>
	private static bool need_use_pack = true;
	private static bool is_pack_used = false;
	private static string pack_name = "data.shd";

	/// <summary>
	/// The parameter shadows the static field, and after the first call the flag makes later names
	/// ignored.
	/// </summary>
	public static void UseMediaPack(string pack_name)
	{
		if (need_use_pack)
		{
			need_use_pack = false;

			string pack_path_name = "file://" + Application.dataPath + "/extra_data/" + pack_name;
			
			is_pack_used = MediaPluginUsePack(pack_path_name.ToCharArray(), pack_path_name.Length);
		}
	}

	/// <summary>
	/// Resolves the path against the pack or the data folder. It then asks native code for the
	/// dimensions before allocating, and returns null if that query fails.
	/// </summary>
	public static Texture2D GetTexture(string filename)
	{
		UseMediaPack(pack_name);
		
		string texture_path_name = string.Empty;
		
		if (is_pack_used)
		{
			texture_path_name = "pack://" + filename;
		}
		else
		{
			texture_path_name = "file://" + Application.dataPath + "/" + filename;
		}
		
		Texture2D texture = null;

		int width = 0;
		int height = 0;
		if (MediaPluginGetTextureInfo(texture_path_name.ToCharArray(), texture_path_name.Length, out width, out height))
		{
            // The texture is created to the native size without mipmaps. Native code then fills it
            // through its GPU handle, so this managed object has no pixel data set on it.
            texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
			MediaPluginGetTextureData(texture_path_name.ToCharArray(), texture_path_name.Length, texture.GetNativeTexturePtr());
		}

		return texture;
	}

	public static int CreateVideo(string filename)
	{
        Debug.Log("CreateVideo " + filename);
		UseMediaPack(pack_name);

		string video_path_name = string.Empty;

		// Video paths differ by mode: packed videos sit under additional_assets/video, and loose
		// files sit under pack_data/zpv.
		if (is_pack_used)
		{
			video_path_name = "pack://additional_assets/video/" + filename;
		}
		else
		{
			video_path_name = "file://" + UnityEngine.Application.dataPath + "/pack_data/zpv/" + filename;
		}

		return MediaPluginCreateVideo(video_path_name.ToCharArray(), video_path_name.Length);
	}

	public static void DestroyVideo(int video_id)
	{
		MediaPluginDestroyVideo(video_id);
	}

	public static void SetVideoTexture(int video_id, System.IntPtr texture_ptr)
	{
		MediaPluginSetVideoTexture(video_id, texture_ptr);
	}

	public static void PlayVideo(int video_id, float start_time, float end_time)
	{
		MediaPluginPlayVideo(video_id, start_time, end_time);
	}

	public static void SetVideoTime(int video_id, float time)
	{
		MediaPluginSetVideoTime(video_id, time);
	}

	public static void UpdateVideo(int video_id, float dt)
	{
		MediaPluginUpdateVideo(video_id, dt);
	}

	public static void GetVideoInfo(int video_id, out int width, out int height, out int frame_rate_num, out int frame_rate_den, out int frames_count, out float duration)
	{
		MediaPluginGetVideoInfo(video_id, out width, out height, out frame_rate_num, out frame_rate_den, out frames_count, out duration);
	}

	public static bool IsVideoPlaying(int video_id)
	{
		return MediaPluginIsVideoPlaying(video_id);
	}
}
