/*
 * Handles the chess table zoom: taking the energy crystal ends the idle glow and reveals the ice
 * chess slot, applying the ice chess opens the board to expose the ice squirrel, and taking the
 * squirrel lifts the tube and closes the zoom. The 25_take_ice_squirrel flag set here drives the
 * tube sequence in the ice cave scene.
 */
using UnityEngine;

public class Scene_25_zoom_chess_table : ZoomSceneBig
{
	[SerializeField]
	private ActiveZone m_zoneApplyIceChess;

	[SerializeField]
	private ActiveZone m_zoneTakeEnergyCrystal;

	[SerializeField]
	private ActiveZone m_zoneTakeIceSquirrel;

	[SerializeField]
	private Sprite m_layerEnergyCrystal;

	[SerializeField]
	private Sprite m_layerIceSquirrel;

	[SerializeField]
	private CompositionSequence m_animationChessboardOpen;

	[SerializeField]
	private CompositionSequence m_animationClock;

	[SerializeField]
	private CompositionSequence m_animationCrystalGlow;

	[SerializeField]
	private CompositionSequence m_animationFace;

	[SerializeField]
	private CompositionSequence m_animationTubeLift;

	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneApplyIceChess, "25_no_ice_chess_1", "25_no_ice_chess_2");
		m_zoneApplyIceChess.Hide();
		m_zoneTakeIceSquirrel.Hide();
		m_animationChessboardOpen.Stop();
		m_animationClock.Stop();
		m_animationCrystalGlow.StopAndHide();
		m_animationFace.Stop();
		m_animationTubeLift.StopAndHide();
		PlayAnimCrystalGlow();
	}

	public override void Start()
	{
		base.Start();
		AddFindToolTask("21_energy_crystal#1", m_layerEnergyCrystal.gameObject, m_zoneTakeEnergyCrystal, delegate(Task task)
		{
			m_zoneApplyIceChess.Show();
			if (!task.complete)
			{
				GameState.Set("25_take_energy_crystal");
			}
		});
		AddApplyToolTask("26_ice_chess", m_zoneApplyIceChess, delegate(Task task)
		{
			m_zoneApplyIceChess.Hide();
			if (!task.complete)
			{
				// Clock and face start 0.33 seconds after the board begins opening.
				AddTimer(0.33f, delegate
				{
					m_animationClock.Play();
					m_animationFace.Play();
				});
				PlaySound("25/25_apply_ice_chess");
				m_animationChessboardOpen.Play();
				m_animationChessboardOpen.onFinish = delegate
				{
					m_zoneTakeIceSquirrel.Show();
				};
			}
			else
			{
				m_animationClock.Play();
				m_animationFace.Play();
				// Restored state: clock and face run, the board is rewound to its start and then
				// to its end frame, and the squirrel pickup is shown.
				m_animationChessboardOpen.Rewind(complete: false);
				m_animationChessboardOpen.Rewind(complete: true);
				m_zoneTakeIceSquirrel.Show();
			}
		});
		AddFindToolTask("25_ice_squirrel", m_layerIceSquirrel.gameObject, m_zoneTakeIceSquirrel, delegate(Task task)
		{
			if (!task.complete)
			{
				GameState.Set("25_take_ice_squirrel");
				GameState.Set("25_mq_can_take_gemstone_apple", value: true);
			}
			else
			{
				Disable();
			}
		});
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);
		// After the squirrel pickup finishes, the tube lift plays and the zoom disables itself
		// once the lift's duration has passed.
		if (tool.name == "25_ice_squirrel" && this != null)
		{
			PlaySound("25/25_tube_lift");
			m_animationChessboardOpen.Hide();
			m_animationTubeLift.ShowAndPlay();
			DisableAt(m_animationTubeLift.duration);
		}
	}

	/// <summary>
	/// Each pass waits Randomizer.Int(7, 12) seconds and reschedules itself only after its glow
	/// ends, so the loop stops for good once 25_take_energy_crystal is set.
	/// </summary>
	private void PlayAnimCrystalGlow()
	{
		AddTimer(Randomizer.Int(7, 12), delegate
		{
			if (!GameState.Has("25_take_energy_crystal"))
			{
				m_animationCrystalGlow.ShowAndPlay();
				m_animationCrystalGlow.onFinish = delegate
				{
					m_animationCrystalGlow.Hide();
					PlayAnimCrystalGlow();
				};
			}
		});
	}
}
