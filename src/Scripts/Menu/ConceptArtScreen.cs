/*
 * Shows concept art in an image viewer with an animated logo. On Windows and macOS players and
 * editors it also offers a save button. Saving copies the current image's JPEG from the game's
 * data folder into the user's Pictures folder and shows the destination, wrapped by CropPath. Any
 * exception is only logged.
 */
using System;
using System.IO;
using UnityEngine;

public class ConceptArtScreen : Screen
{
    [SerializeField]
    private Button m_btnSave;

    [SerializeField]
    private ImageViewer m_viewer;

    public override void Start()
    {
        base.Start();
        var animLogo = AnimatedLogo.Create();
        animLogo.AttachTo(gameObject);
        animLogo.transform.localScale = new Vector3(0.27f, 0.27f, 1f);
        animLogo.transform.position = new Vector3(1362, 795, -100);

        if (Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            m_btnSave.onMouseClick += OnSaveClick;
        }
        else
        {
            m_btnSave.Hide();
        }
    }

    private void OnSaveClick(MouseResponder m)
    {
        try
        {
            Texture2D texture = m_viewer.CurrentImage.texture as Texture2D;
            string path = string.Empty;

            path += Application.dataPath + "/extra_data/concept_art/";
            path += texture.name + ".jpg";

            char pathChar = Path.DirectorySeparatorChar;
            string newPath = Environment.GetFolderPath( Environment.SpecialFolder.MyPictures ) + pathChar +
                             texture.name + ".jpg";
            // The source file is found by texture name, so the texture and the JPEG on disk must
            // share a name, and an existing copy is overwritten.
            File.Copy( path, newPath, true );
            newPath = CropPath( newPath, 35 );
            MessageDialog.DoShow( "message_dialog", Localization.GetString( "SAVED_TO", "common" ) + "\n" + newPath,
                                  null, 8f );
        }
        catch (Exception e)
        {
            DebugUtils.Log(e.ToString());
        }
    }

    /// <summary>
    /// Wraps a path at backslashes so lines stay near cropStep characters long. It breaks after the
    /// last backslash before cropStep, or after the first one if none comes earlier, then recurses
    /// on the rest. With cropStep 35 and a 50-character path that has backslashes at 2, 14, 30 and
    /// 40, it breaks after index 30 and keeps the 19-character rest whole. A path with no backslash
    /// comes back unchanged.
    /// </summary>
    private string CropPath(string path, int cropStep)
    {
        string pathChar = '\\'.ToString();

        if (path.Length > cropStep)
        {
            int firstCharInd = path.IndexOf(pathChar);
            if (firstCharInd == -1) return path;
            while (firstCharInd < cropStep)
            {
                var nextCharInd = path.IndexOf(pathChar, firstCharInd + 1);
                if(nextCharInd == -1) break;
                if (nextCharInd < cropStep)
                {
                    firstCharInd = nextCharInd;
                }
                else break;
            }
            path = path.Substring(0, firstCharInd + 1) + '\n' + CropPath(path.Substring(firstCharInd + 1), cropStep);
        }
        return path;
    }
}
