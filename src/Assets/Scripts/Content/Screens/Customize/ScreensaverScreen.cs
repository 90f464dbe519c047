/*
 * When Set is clicked, a screensaver file in the application's extra_data folder is registered in
 * the registry as the current user's Windows screensaver. The shown image's name plus ".ogv" is
 * stored as "current_scr" in app.config under the profile save path, and a confirmation dialog is
 * shown. The registered path is a fixed file, so the viewer selection reaches only app.config.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using Object = UnityEngine.Object;

public class ScreensaverScreen : Screen {
	[SerializeField]
	private Button m_btnSet;
	[SerializeField]
	private ImageViewer m_viewer;

	public override void Start() {
		base.Start();
		CompositionSequence logo = AnimatedLogo.Create();
		logo.AttachTo(gameObject);
		logo.transform.localScale = new Vector3(0.27f, 0.27f, 1);
		logo.transform.position = new Vector3(1362f, 795f, -100f);
		m_btnSet.onMouseClick += OnSetClick;
	}

	private void OnSetClick(MouseResponder m) {
		string screensaverName = m_viewer.CurrentImage.texture.name;
		string path = string.Empty;
        path += Application.dataPath + "/extra_data/screensaver/";
      	path += "WitchesPranks_FrogsFortune.scr";
		SetScreenSaver(path);

		StringTable rewardTable = new StringTable();
		rewardTable.SetString("current_scr", screensaverName + ".ogv");
		rewardTable.Save(Path.Combine(Profiles.GetSavePath(), "app.config"), true, Encoding.ASCII);

		MessageDialog.DoShow(
			"message_dialog",
			Localization.GetString("SCREENSAVER_SET", "common"),
			null
		);

	}

	/// <summary>
	/// Writes SCRNSAVE.EXE and sets ScreenSaveActive to "1" under HKEY_CURRENT_USER\Control
	/// Panel\Desktop; Registry.SetValue creates the key if it is missing.
	/// </summary>
	public void SetScreenSaver(string filename)
	{
		Microsoft.Win32.Registry.SetValue(
		            "HKEY_CURRENT_USER\\Control Panel\\Desktop",
		            "SCRNSAVE.EXE",
		            filename);
		Microsoft.Win32.Registry.SetValue(
		            "HKEY_CURRENT_USER\\Control Panel\\Desktop",
		            "ScreenSaveActive",
		            "1");
	}

}
