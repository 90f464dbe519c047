/*
 * Loads textures from a media pack when App.is_textures_compressed is set, and from Resources
 * otherwise. Media-pack loads are cached by file name through weak references, so the cache does
 * not keep a texture alive. A collected texture is loaded again on the next request, and
 * CleanupCache drops entries whose target is gone. GetTextureEx maps the name to a .shp path
 * chosen by App.isHD, while GetTexture passes the name on unchanged. Both store the cache entry
 * under the caller's name.
 */
using System.Collections.Generic;

using UnityEngine;

public static class WebPTexturesCache
{
    private static Dictionary<string, System.WeakReference> s_texturesCache = new Dictionary<string, System.WeakReference>();
    public static void CleanupCache()
    {
        var keysToRemove = new List<string>();
        foreach(var i in s_texturesCache)
        {
            if(!i.Value.IsAlive)
            {
                keysToRemove.Add(i.Key);
            }
        }

        foreach(var i in keysToRemove)
        {
            s_texturesCache.Remove(i);
        }
    }



    /// <summary>
    /// Returns null both for unknown names and for entries whose texture has been collected.
    /// </summary>
    static Texture2D GetCachedTexture( string filename )
    {
        if( s_texturesCache.ContainsKey( filename ) )
            return s_texturesCache[filename].Target as Texture2D;

        return null;
    }

    public static Texture2D GetTextureEx(string filename)
    {

        if( App.is_textures_compressed )
        {
            Texture2D texture = GetCachedTexture( filename );
            if( texture == null )
            {
                string translatedFileName="out/textures/Assets/ResourcesEx/"+filename+".shp";
                if (App.isHD)
                    translatedFileName = "out/textures/Assets/ResourcesEx/"+filename+".shp";
                else
                    translatedFileName = "out/textures/additional_assets/textures/ssd/ResourcesEx/"+filename+".shp";
                 
                texture = MediaPackLoader.GetTexture( translatedFileName);
                if( texture )
                {
                    // Names the texture after the part that follows the last '/'. With no '/',
                    // LastIndexOf gives -1 and the whole name is kept.
                    texture.name = filename.Substring( filename.LastIndexOf("/")+1 );
                    texture.wrapMode = TextureWrapMode.Clamp;
                    s_texturesCache[filename] = new System.WeakReference( texture );
                }
            }

            return texture;
        }
        else
        {
            return Resources.Load( filename ) as Texture2D;
        }
    }


    public static Texture2D GetTexture(string filename)
    {
        // The cache is looked up before the mode check, but the result is used only in the
        // media-pack branch.
        var texture = GetCachedTexture( filename );

        if( App.is_textures_compressed )
        {
            if( texture == null )
            {
                string translatedFileName = filename;
                
                texture = MediaPackLoader.GetTexture( translatedFileName );
                if( texture )
                {
                    texture.name = filename.Substring( filename.LastIndexOf("/")+1 );
                    texture.wrapMode = TextureWrapMode.Clamp;
                    s_texturesCache[filename] = new System.WeakReference( texture );
                }
            }
        }
        else
        {
            // The Resources branch bypasses the cache entirely.
            return Resources.Load( filename ) as Texture2D;
        }

        return texture;
    }


}
