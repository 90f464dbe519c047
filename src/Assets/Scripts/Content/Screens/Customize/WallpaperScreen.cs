/*
 * When Set is clicked, the Windows desktop wallpaper becomes the .bmp in extra_data/wallpapers
 * that is named after the texture the ImageViewer shows, and a message dialog reports success or
 * failure. The Set button is wired only on Windows and OSX player or editor platforms and is
 * hidden elsewhere. The change goes through registry values and the user32 SystemParametersInfo
 * call.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using Object = UnityEngine.Object;
using Microsoft.Win32;

public class WallpaperScreen : Screen {
	[SerializeField]
	private Button m_btnSet;
	[SerializeField]
	private ImageViewer m_viewer;
	[DllImportAttribute("user32.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Auto)]
	private static extern int SystemParametersInfo( uint uiAction,
                                            uint uiParam,
                                            string pvParam,
                                            uint fWinIni );
	/// <summary>
	/// Action code and flag for SystemParametersInfo; SPIF_UPDATEINIFILE stores the new wallpaper
	/// in the user profile.
	/// </summary>
	static uint SPI_SETDESKWALLPAPER = 0x0014;
	static uint SPIF_UPDATEINIFILE = 0x0001;
	
	public override void Start() {
		base.Start();
		CompositionSequence logo = AnimatedLogo.Create();
		logo.AttachTo(gameObject);
		logo.transform.localScale = new Vector3(0.27f, 0.27f, 1);
		logo.transform.position = new Vector3(1362f, 795f, -100f);
		if ( (Application.platform == RuntimePlatform.WindowsPlayer) || (Application.platform == RuntimePlatform.WindowsEditor) || 
		     (Application.platform == RuntimePlatform.OSXPlayer) || (Application.platform == RuntimePlatform.OSXEditor) 
		) {
			m_btnSet.onMouseClick += OnSetClick;
		} else {
			m_btnSet.Hide();
		}
	}

	private void OnSetClick(MouseResponder m) {
		Texture2D imageTexture = m_viewer.CurrentImage.texture as Texture2D;
		string path = string.Empty;
        path += Application.dataPath + "/extra_data/wallpapers/";
      	path += imageTexture.name + ".bmp";

		if ( SetWallpaper( path ) ) {
			MessageDialog.DoShow( 
				"message_dialog",
				Localization.GetString( "WALLPAPER_SET", "common" ),
				null
			);
		} else {
			MessageDialog.DoShow( 
				"message_dialog",
				Localization.GetString( "WALLPAPER_NOT_SET", "common" ),
				null
			);
		}
	}

	/// <summary>
	/// The result reflects only whether the file exists; the return value of SystemParametersInfo
	/// is not used.
	/// </summary>
	public bool SetWallpaper (string filename)
    {
        if (!File.Exists(filename)) return false;
 
        // WallpaperStyle "2" with TileWallpaper "0" is the Windows stretch style.
        Registry.SetValue(
            "HKEY_CURRENT_USER\\Control Panel\\Desktop",
            "WallpaperStyle","2",
            RegistryValueKind.String);
        Registry.SetValue(
            "HKEY_CURRENT_USER\\Control Panel\\Desktop",
            "TileWallpaper", "0",
            RegistryValueKind.String);

        SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, filename, SPIF_UPDATEINIFILE);
        return true;
    }
}
