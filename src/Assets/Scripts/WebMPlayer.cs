/*
 * Thin wrapper over a native video plugin that tracks one video by id, with -1 meaning none.
 * create opens the file, copies its size, frame rate, frame count and duration into the public
 * fields, and hands the plugin a transparent texture to draw into. Each call that changes the
 * frame then sends EventID through GL.IssuePluginEvent, which runs the plugin on the render
 * thread.
 */
using UnityEngine;

public class WebMPlayer
{
    public static int EventID = 1000;

    public float    duration;
    public int      width;
    public int      height;
    public int      frame_rate_num = 1;
    public int      frame_rate_den = 30;
    public int      frames_count;

    public Texture2D  texture;

    /// <summary>
    /// Reset to -1 by destroy, so repeated destroy calls and the finalizer release the video only
    /// once.
    /// </summary>
    private int m_player_id = -1;

    ~WebMPlayer()
    {
        destroy();
    }

    public void create(string path)
    {
        m_player_id = MediaPackLoader.CreateVideo(path);

        if (m_player_id != -1)
        {
            MediaPackLoader.GetVideoInfo(m_player_id, out width, out height, out frame_rate_num, out frame_rate_den, out frames_count, out duration);
            texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            texture.wrapMode = TextureWrapMode.Clamp;

            for (int y = 0; y != height; y++)
            {
                for (int x = 0; x != width; x++)
                {
                    texture.SetPixel(x, y, new Color(0.0f, 0.0f, 0.0f, 0.0f));
                }
            }
            texture.Apply();

            MediaPackLoader.SetVideoTexture(m_player_id, texture.GetNativeTexturePtr());
            GL.IssuePluginEvent(EventID);
        }
    }

    public void destroy()
    {
        if (m_player_id != -1)
        {
            MediaPackLoader.DestroyVideo(m_player_id);
            m_player_id = -1;
        }
    }

    public void play()
    {
        MediaPackLoader.PlayVideo(m_player_id, 0.0f, duration);
    }

    public void set_time(float time)
    {
        MediaPackLoader.SetVideoTime(m_player_id, time);
        GL.IssuePluginEvent(EventID);
    }

    public void update(float dt)
    {
        if (is_playing())
        {
            MediaPackLoader.UpdateVideo(m_player_id, dt);
            GL.IssuePluginEvent(EventID);
        }
    }

    public bool is_playing()
    {
        return MediaPackLoader.IsVideoPlaying(m_player_id);
    }
}
