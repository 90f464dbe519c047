/*
 * Renders a camera's view into a reusable RenderTexture, drawing only the layers in a culling
 * mask. It keeps one hidden camera copied from the last source camera and one target texture. Each
 * is recreated only when the source camera, or the requested size or format, changes. Repeated
 * calls therefore return the same texture object, overwritten with the new render. The overloads
 * without a camera use App.instance.camera, and the shortest ones also use the App screen size and
 * ARGB32.
 */
using UnityEngine;

public static class ScreenShot
{
    private static RenderTexture s_targetTexture;
    private static Camera s_camera = null;
    private static int s_cameraInstanceID = -1;

    public static RenderTexture Make(Camera camera,
                                    int width, int height,
                                    RenderTextureFormat textureFormat, string layerNameForShot="ScreenShot" )
    {
        // Turns one layer name into a single mask bit; layer 8 gives 256. An unknown name makes
        // NameToLayer return -1, and 1 << -1 is int.MinValue, which is only layer 31.
        return Make( camera, width, height, textureFormat, 1 << LayerMask.NameToLayer(layerNameForShot) );
    }


    public static RenderTexture Make(Camera camera,
                                    int width, int height,
                                    RenderTextureFormat textureFormat, int cullingMask )
    {
//#lib-usage
        if( s_targetTexture == null
           || s_targetTexture.format != textureFormat
           || s_targetTexture.width != width
           || s_targetTexture.height != height )
            s_targetTexture = new RenderTexture( width, height, 16, textureFormat );
//#lib-usage-finish

        if (s_camera == null ||
           camera.GetInstanceID() != s_cameraInstanceID)
        {
            if (s_camera != null)
            {
                Object.Destroy(s_camera.gameObject);
            }
            // A fresh copy of the source camera, rebuilt only when the source camera's instance ID
            // changes. Its position and rotation are not refreshed on later calls with the same
            // camera.
            s_camera = new GameObject("camera_for_screen_shot").AddComponent<Camera>();
            // Kept inactive so it draws only through the Render call below.
            s_camera.gameObject.SetActive(false);
            s_camera.transform.position = camera.transform.position;
            s_camera.transform.rotation = camera.transform.rotation;
            s_camera.CopyFrom(camera);
            s_cameraInstanceID = camera.GetInstanceID();
        }
        // Mask and target are set on every call, because they can differ between calls that use
        // the same camera.
        s_camera.cullingMask = cullingMask;
        s_camera.targetTexture = s_targetTexture;
        s_camera.Render();

        return s_targetTexture;
    }


    public static RenderTexture Make( int width, int height, RenderTextureFormat textureFormat, string layerNameForShot="ScreenShot" )
    {
        return Make( App.instance.camera, width, height, textureFormat, layerNameForShot );
    }


    public static RenderTexture Make( RenderTextureFormat textureFormat, string layerNameForShot="ScreenShot" )
    {
        return Make( App.instance.camera, App.ScreenWidth, App.ScreenHeight,
                    textureFormat, layerNameForShot );
    }


    public static RenderTexture MakeScreenShot( string layerNameForShot="ScreenShot" )
    {
        return Make( RenderTextureFormat.ARGB32, layerNameForShot );
    }
}
