/*
 * Measures and logs the memory used by loaded textures. It enumerates every loaded Texture2D and
 * RenderTexture object and queries each one's runtime size from the Profiler. FormatMemorySize
 * turns byte counts into readable strings.
 */
using UnityEngine;

public class MemoryDiagnostic
{

    public MemoryDiagnostic()
    {
    }

    public static double GetUsedMemory()
    {
        return 0;
    }

    public static double GetFreeMemory()
    {
        return 0;
    }

    public static int GetTexturesMemoryUsage()
    {
        int res = 0;

        // FindObjectsOfTypeAll also returns inactive and asset-only objects, not just those
        // referenced by the current scene.
        Object[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture2D));
        foreach(Object texObj in textures)
        {
            // RenderTextures are enumerated separately below, so both texture kinds add to the
            // total.
            res += Profiler.GetRuntimeMemorySize(texObj);
        }

        Object[] rdrtextures = Resources.FindObjectsOfTypeAll(typeof(RenderTexture));
        foreach (Object texObj in rdrtextures)
        {
            res += Profiler.GetRuntimeMemorySize(texObj);
        }

        return res;
    }

    public static void LogTexturesMemoryUsage(bool sortBySize = false, string fileToWrite = null)
    {
        Object[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture2D));

        foreach (Object texObj in textures)
        {
            Texture2D tex = texObj as Texture2D;

            // Each line logs the name, dimensions, pixel format and formatted runtime size.
            string texInfoString = "tex: " + tex.name + " " + tex.width + "x" + tex.height + " (" + tex.format + ") " + "size: " + FormatMemorySize(Profiler.GetRuntimeMemorySize(tex));

            UnityEngine.Debug.Log(texInfoString);
        }

        Object[] rdrtextures = Resources.FindObjectsOfTypeAll(typeof(RenderTexture));

        foreach (Object texObj in rdrtextures)
        {
            RenderTexture tex = texObj as RenderTexture;

            string texInfoString = "rdr_tex: " + tex.name + " " + tex.width + "x" + tex.height + " (" + tex.format + ") " + "size: " + FormatMemorySize(Profiler.GetRuntimeMemorySize(tex));

            UnityEngine.Debug.Log(texInfoString);
        }
    }

    public static string FormatMemorySize(int memSize)
    {
        // Examples: 1023 gives "1023 B". 1536 gives "1 KB", because integer division truncates.
        // 524288 gives "512 KB", while anything above it switches to megabytes, such as 524289
        // giving "0.50 MB".
        if(memSize < 1024)
            return memSize.ToString() + " B";
        else if(memSize <= 524288)
            return (memSize / 1024).ToString() + " KB";
        else
        {
            return string.Format("{0:F2}", (float)memSize / 1048576.0f) + " MB";
        }
    }
}
