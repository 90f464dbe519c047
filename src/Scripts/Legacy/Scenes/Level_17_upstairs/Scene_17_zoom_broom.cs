using UnityEngine;
public class Scene_17_zoom_broom : ZoomSceneWide
{
	#region VARS

	// Zonas:
	[SerializeField] ActiveZone m_zoneApplyKeyFromBroom;

	// Animaciones:
	[SerializeField] private CompositionSequence m_animationApplyKeyFromBroom;
	[SerializeField] private CompositionSequence m_animationBroomGetout;
	[SerializeField] private CompositionSequence m_animationBroomIdle;
	[SerializeField] private CompositionSequence m_animationChainBroom;
	[SerializeField] private CompositionSequence m_animationChainDown;
	[SerializeField] private CompositionSequence m_animationChainIdle;

	private System.Action m_onKeyApply;
	private float m_disableTime;

	#endregion
	#region METHODS

	public override void Awake()
	{
		base.Awake();

		// Se muestra un tip cuando se hace click a la zona que da a la llave:
		ShowTipOnClick(m_zoneApplyKeyFromBroom, "17_no_key_from_broom_1", "17_no_key_from_broom_2");

		// Se detienen las animaciones:
		m_animationApplyKeyFromBroom.Stop();
		m_animationBroomGetout.Stop();
		m_animationBroomIdle.Stop();
		m_animationChainDown.StopAndHide();
		m_animationChainIdle.Stop();

		// Se prepara la repetición de la animación:
		PlayAnimBroomIdle();

		// Se reproduce el sonido de la escoba:
		PlaySound("17/17_broom_idle", true);
	}

	public override void Start()
	{
		base.Start();

		// Se aplica la llave, lo que desbloquea la cerradura:
		AddApplyToolTask("04_key_from_broom", m_zoneApplyKeyFromBroom, (task) =>
		{
			m_zoneApplyKeyFromBroom.Hide();
			if (!task.complete)
			{
                GameState.Set("17_key_from_broom_applied", true);
                PlaySound("17/17_apply_key_from_broom", false);
                m_animationApplyKeyFromBroom.Play();
				AddTimer(0.8f, delegate (Timer t)
				{
					m_animationApplyKeyFromBroom.Stop();
					m_onKeyApply = AfterApplyKeyFromBroom;
				});

				// Se calcula el tiempo hasta poder deshabilitar la zoom (en caso de que se haga antes, no se espera):
				float time = m_animationBroomIdle.currentTime / m_animationBroomIdle.speed;
				if(time > 1.167f) { m_disableTime = (m_animationBroomIdle.duration / m_animationBroomIdle.speed) - time + 1.167f; }
				m_disableTime += m_animationApplyKeyFromBroom.duration + m_animationChainDown.duration;
				DisableAt(m_disableTime);
			}
			else { Disable(); }
		}, Cursor.Type.Apply, false);
	}

	private void AfterApplyKeyFromBroom()
	{
		m_onKeyApply = null;

		// Se detiene el sonido de idle, y suena el sonido para abrir la cerradura:
		StopSound("17/17_broom_idle");
		PlaySound("17/17_open_lock", false);

		// Se continúa la animación de la llave, y se ejecutan los movimientos posteriores:
		m_animationApplyKeyFromBroom.PlayFrom(0.8f);
		m_animationApplyKeyFromBroom.onFinish = delegate (CompositionSequence a)
		{
			m_animationChainBroom.StopAndHide();
			m_animationChainIdle.StopAndHide();
			m_animationChainDown.ShowAndPlay();
			m_animationBroomGetout.Play();
		};
	}

	#endregion
	#region OTHERS

	private void PlayAnimBroomIdle()
	{
		m_animationChainIdle.Play();
		m_animationBroomIdle.Play();
		m_animationBroomIdle.onFinish = delegate (CompositionSequence a) { PlayAnimBroomIdle(); };
		AddTimer(1.967f, delegate (Timer a) { if(m_onKeyApply != null) { m_onKeyApply.Invoke(); } });
	}

	#endregion
}
