/*
 * Handles the coffin close-up: a link to the lock zoom, princess tips, a blue-frog achievement and
 * a puzzle piece to find. ValidateLayers runs at Start and when a zoom closes, so returning from
 * the lock zoom with "31_lock_open" set triggers the mechanism. The first time,
 * "31_mechanism_work" is set and the zoom disables itself after the mechanism animation's
 * duration; on later visits it disables immediately.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
#pragma warning disable 0108


public class Scene_31_zoom_coffin : ZoomSceneBig
{

	// -------------------------------------------------------------------------
	// Unity scene references
	// -------------------------------------------------------------------------

	[SerializeField] ActiveZone m_zoneTakePuzzle;
	[SerializeField] ActiveZone m_zoneTipPrincess;
	[SerializeField] ActiveZone m_zoneZoomLockCoffin;
	[SerializeField] Sprite m_layerPuzzle;
	[SerializeField] CompositionSequence m_animationMechanism;
	[SerializeField] List<CompositionSequence> m_animRandom;


	// -------------------------------------------------------------------------
	// Quest scene methods
	// -------------------------------------------------------------------------

	public override void Awake()
	{
		base.Awake();

		CreateZoomLink(m_zoneZoomLockCoffin, "31_zoom_lock_coffin");

		ShowTipOnClick(m_zoneTipPrincess,
		new string [] {"31_tip_princess_1", "31_tip_princess_2"});

		m_animationMechanism.Stop();

		PlayRandomAnimations(m_animRandom);
	}

	public override void Start()
	{
		base.Start();

		AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.blue, 3);

		ValidateLayers();

		AddFindToolTask("29_puzzle#5", m_layerPuzzle.gameObject, m_zoneTakePuzzle, delegate(Task task) {
		});
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	void ValidateLayers()
	{
		if (GameState.Has("31_lock_open"))
		{
			if (!GameState.Has("31_mechanism_work"))
			{
				GameState.Set("31_mechanism_work", true);

				// When AtLeastOneSkipped(18, 31) is false, the mechanism plays only in the
				// callback of the achievement call; otherwise it plays directly.
				if (!AtLeastOneSkipped(18, 31))
				{
					AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.blue, 5, delegate {
						PlaySound("31/31_mechanism");
						m_animationMechanism.Play();
						// The zoom closes once the mechanism animation has had time to finish.
						DisableAt(m_animationMechanism.duration);
					});
				}
				else
				{
					PlaySound("31/31_mechanism");
					m_animationMechanism.Play();
					DisableAt(m_animationMechanism.duration);
				}
			}
			else
			{
				Disable();
			}
		}
	}
}
