/*
 * A jukebox screen. Each row sprite in m_layerTrack plays the music named at the same index of
 * m_trackName and has its own pause icon and progress slider at that index, so the four lists must
 * line up. Start stops the current music, adds numbered labels, wires the volume knob and row
 * clicks, then plays the first row. m_target holds the playing row, and a repeating half-second
 * timer moves its slider and moves on to the next row near the end, wrapping around. Leaving stops
 * playback and resumes other music.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Object = UnityEngine.Object;
using UnityEngine;

public class MusicScreen : Screen {
	/// <summary>
	/// Knob travel on each side of its start position, also used as the label offset; SLIDER_DIF
	/// scales positions to values.
	/// </summary>
	private const float VOLUME_DIF = 70f;
	private const float SLIDER_DIF = 140f;
	private Vector3 PLAYED_POS = new Vector3( 4, 4, -1);
	[SerializeField]
	private Sprite m_volumeSlider;
	[SerializeField] 
	private Sprite m_trackPlayed;
	[SerializeField]
	private List<Sprite> m_layerTrack;
	[SerializeField]
	private List<string> m_trackName;
	[SerializeField]
	private List<Sprite> m_trackPause;
	[SerializeField]
	private List<Sprite> m_trackSlider;
	private Vector3 m_volumeSliderStartPos;
	private Sprite m_target;
	private Sprite m_slider;
	private AudioItem m_currentTrack;
	private Timer m_timer;

	public override void Start() {
		base.Start();
		AudioSystem.StopMusic();
		CreateTrackName();
		VolumeSliderLogic();
		TrackLogic();
		PlayDefaultTrack();
	}

	public override void OnLeave()
	{
		StopTrack();
		m_target = null;
		AudioSystem.PlayMusic( "hero" );
		base.OnLeave();
	}

	private void CreateTrackName() {
		for ( int i = 0; i < m_layerTrack.Count; i++ ) {
			int trackNumer = ( i + 1 );
			GameObject textHolder = new GameObject( "track_name_" + trackNumer );
			textHolder.transform.parent = m_layerTrack[ i ].transform;
			textHolder.transform.localPosition = new Vector3( VOLUME_DIF, 0f, -1f );
			TextMesh textMesh = textHolder.AddComponent<TextMesh>();
			textMesh.text = Localization.GetString( "track_name", "common" ) + " " + trackNumer;
			textMesh.font = (Font)Resources.Load( "gui/font/rebucked" );
			textMesh.anchor = TextAnchor.LowerLeft;
			textMesh.alignment = TextAlignment.Left;
			textMesh.characterSize = 11f;
			textMesh.lineSpacing = 1f;
			MeshRenderer meshRenderer = textHolder.AddComponent<MeshRenderer>();
			meshRenderer.castShadows = true;
			meshRenderer.receiveShadows = true;
			meshRenderer.material = textMesh.font.material;
			meshRenderer.material.color = new Color32( 0, 0, 0, 255 );
		}
	}

	private void VolumeSliderLogic() {
		m_volumeSliderStartPos = m_volumeSlider.transform.position;
		// Volume 0, 0.5 and 1 map to x = -70, 0 and 70.
		m_volumeSlider.x = SLIDER_DIF * ( AudioSystem.MusicVolume - 0.5f );
		m_volumeSlider.cursor = Cursor.Type.HandAnimated;
		m_volumeSlider.onMouseDown = delegate( MouseResponder a ) {
			App.TrackMouse( delegate( Vector2 mp ) {
				Vector3 newPos = m_volumeSlider.transform.position;
				// The knob stays within 70 units of its start; at offsets -70, 0 and 70 the
				// formula below gives volume 0, 0.5 and 1.
				newPos.x = Mathf.Clamp( mp.x, ( m_volumeSliderStartPos.x - VOLUME_DIF ), ( m_volumeSliderStartPos.x + VOLUME_DIF ) );
				m_volumeSlider.transform.position = newPos;
				AudioSystem.MusicVolume = .5f + m_volumeSlider.pos.x / SLIDER_DIF;
			} );
		};
	}

	private void TrackLogic() {
		foreach ( Sprite item in m_layerTrack ) {
			item.cursor = Cursor.Type.HandAnimated;
			// If nothing is playing, the clicked row starts. Clicking the playing row stops it.
			// Clicking another row stops the current track and starts the clicked one.
			item.onMouseClick = delegate( MouseResponder m ) {
				if ( m_target == null ) {
					m_target = m as Sprite;
					PlayTrack();
				} else {
					StopTrack();
					//останавливаем проигрывание предыдущей  
					//если кликаешь на играющую же трек прекращаем проигрывание предыдущего и ничего не запускаем 
					Sprite temp = m as Sprite;
					if ( temp == m_target ) {
						m_target = null;
					} else {
						//и запускаешь новый
						m_target = temp;
						PlayTrack();
					}
				}
			};
		}
	}

	private void PlayTrack() {
		// At zero volume a track would be silent, so the volume is raised to half and the knob is
		// centred.
		if ( AudioSystem.MusicVolume == 0f ) {
			AudioSystem.MusicVolume = .5f;
			m_volumeSlider.x = 0;
		}
		int index = m_layerTrack.IndexOf( m_target );
		m_trackPause[ index ].Hide();
		m_trackPlayed.transform.parent = m_target.transform;
		m_trackPlayed.transform.localPosition = PLAYED_POS;
		m_trackPlayed.Show();
		m_currentTrack = AudioSystem.PlayMusic( m_trackName[ index ] );
		m_slider = m_trackSlider[ index ];
		m_timer = AddTimer( .5f, delegate( Timer a ) {
			if ( m_slider != null && m_currentTrack != null ) {
				// Progress 0, 0.5 and 1 map to x = -140, 0 and 140. The next track starts once x
				// exceeds 130, that is, once progress passes about 0.964 (0.5 + 130/280).
				m_slider.x = ( m_currentTrack.time / m_currentTrack.length - .5f ) * SLIDER_DIF * 2f;
				if (m_slider.x > SLIDER_DIF - 10f) {
					PlayNextTrack();
				}
			}
		}, true );
	}

	private void PlayNextTrack() {
		StopTrack();
		int currentTrackIndex = m_layerTrack.IndexOf( m_target );
		// After the last row, playback wraps to row 0.
		m_target = currentTrackIndex < m_layerTrack.Count - 1 ? m_layerTrack[ currentTrackIndex + 1 ] : m_layerTrack[ 0 ];
		PlayTrack();
	}

	/// <summary>
	/// Shows the pause icon of the row being stopped and returns its slider to the start (-140).
	/// The timer callback is cleared before Destroy so it cannot fire again.
	/// </summary>
	private void StopTrack() {
		if ( m_target != null ) {
			int index = m_layerTrack.IndexOf( m_target );
			m_trackPause[ index ].Show();
		}
		m_trackPlayed.Hide();
		AudioSystem.StopMusic();
		m_currentTrack = null;
		if ( m_slider != null ) {
			m_slider.x = -SLIDER_DIF;
			m_slider = null;
		}
		if ( m_timer != null ) {
			m_timer.onFire = null;
			Destroy( m_timer );
			m_timer = null;
		}
	}

	/// <summary>
	/// Requires at least one row.
	/// </summary>
	private void PlayDefaultTrack() {
		m_target = m_layerTrack[ 0 ];
		PlayTrack();
	}
}
