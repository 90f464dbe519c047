/*
 * A screen with an animated logo and a play button. On click it plays the movie named after the
 * texture its ImageViewer currently shows, passing the m_movieTime entry at the viewer's current
 * index, and hides the in-game panel when the movie finishes. m_movieTime therefore needs an entry
 * for every viewer index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using Object = UnityEngine.Object;

public class GameVideoScreen : Screen {
	[SerializeField]
	private Button m_btnPlay;
	[SerializeField]
	private ImageViewer m_viewer;
	[SerializeField]
	private List<float> m_movieTime;

	public override void Start() {
		base.Start();
		CompositionSequence logo = AnimatedLogo.Create();
		logo.AttachTo(gameObject);
		logo.transform.localScale = new Vector3(0.27f, 0.27f, 1);
		logo.transform.position = new Vector3(1362f, 795f, -100f);
		m_btnPlay.onMouseClick += OnPlayClick;
	}

	private void OnPlayClick(MouseResponder m) {
		string movieName = m_viewer.CurrentImage.texture.name;
		int currIndex = m_viewer.CurrentIndex;
		Movie videoScreen = PlayMovie(movieName, m_movieTime[currIndex], null);
		videoScreen.onFinish += delegate() {
			IngamePanel.Hide();
		};
	}
}
