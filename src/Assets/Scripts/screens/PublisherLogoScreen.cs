/*
 * Shows the splash images listed in a splash.ini next to the build, one after another, before the
 * normal LogoScreen finish. PrepareLogoInfo queues the images. Each call to Finish shows the next
 * image and restarts the end timer, and base.Finish runs once the queue is empty, so with no ini
 * file or no images the screen ends at once.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

public class PublisherLogoScreen : LogoScreen {
    Queue<Texture> m_logoTextures = new Queue<Texture>();

    public override void Start() {
        base.Start();

        PrepareLogoInfo();
        // Shows the first queued logo straight away.
        Finish();
    }

    protected override void Finish(MouseResponder mrsp = null) {
        // Ignores calls once the base finish has started.
        if (m_finishing) {
            return;
        }

        if (m_logoTextures.Count > 0) {
            m_logo.texture = m_logoTextures.Dequeue();

            // The timer is created for the first logo and only rewound for later ones.
            if (m_endTimer == null) {
                InitTimer();
            } else {
                m_endTimer.timeToFire = m_duration;
            }
        } else {
            base.Finish(mrsp);
        }
    }

    private void PrepareLogoInfo() {
        string strBuildFolder;

        // In a player build the ini file sits in the parent of the data folder; in the editor it
        // is read from build or build_CE under the working directory.
        if (!Application.isEditor) {
            strBuildFolder = Application.dataPath + "/..";
        } else {
            strBuildFolder = Path.Combine(Directory.GetCurrentDirectory(), "build" +
                                  (App.COLLECTORS_EDITION ? "_CE" : string.Empty));          
        }

        string iniFile = strBuildFolder + "/splash.ini";

        if (File.Exists(iniFile)) {
            StringTable blacklistTable = new StringTable();
            try {
                blacklistTable.Load(iniFile);
            } catch (Exception e) {
                Debug.LogError("error parsing splash.ini");
                Debug.LogError(e);
            }
            foreach (string k in blacklistTable.keys) {
                if(k.IndexOf("logo") == 0) {  // для возможности сделать несколько логотипов splash.ini  (logo, logo2, logoX) - с любым расширением имени
                    string skyName = blacklistTable[k];

                    // Values are paths relative to the build folder, and entries whose file does
                    // not exist are skipped.
                    string logoPath = Path.Combine(strBuildFolder, skyName) ;

                    if (File.Exists(logoPath)) {
                        // The screen-sized dimensions are only a starting point, because LoadImage
                        // resizes the texture to the decoded image.
                        Texture2D logoTex = new Texture2D(App.ScreenWidth, App.ScreenHeight);
                        var fileStream = File.Open(logoPath, FileMode.Open);
                        var bin = new BinaryReader(fileStream);
                        logoTex.LoadImage(bin.ReadBytes((int)fileStream.Length));

                        m_logoTextures.Enqueue(logoTex);                        

                        bin.Close();
                        fileStream.Close();
                    }
                }
            }
        }
    }
}
