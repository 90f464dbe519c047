/*
 * Runs a zoom view where caustic poison frees a trapped frog, while the winged heart and a snail
 * can be taken on their own. Awake starts the looping frog sound and hides the poison layer. Start
 * registers the two find tasks and the poison task. Applying poison plays the poison animation and
 * then the frog's freedom animation, and it disables the view once both have had time to run.
 */
using UnityEngine;

public class Scene_08_zoom_thorns : ZoomSceneWide
{
    // INSPECTOR
    [SerializeField]
    private ActiveZone m_zoneApplyCausticPoison;

    [SerializeField]
    private ActiveZone m_zoneTakeSnail;

    [SerializeField]
    private ActiveZone m_zoneTakeWingedHeart;

    [SerializeField]
    private ActiveZone m_zoneTipFrog;

    [SerializeField]
    private Sprite m_layerCausticPoison;

    [SerializeField]
    private Sprite m_layerSnail;

    [SerializeField]
    private Sprite m_layerWingedHeart;

    [SerializeField]
    private CompositionSequence m_animationApplyCausticPoison;

    [SerializeField]
    private CompositionSequence m_animationSnail;

    [SerializeField]
    private UnityEngine.Animator m_animatorFrog;

    [SerializeField]
    private UnityEngine.Animator m_animatorFrogShadow;

    // UNITY
    public override void Awake()
    {
        base.Awake();
        
        PlaySound("08/08_frog_thorns", loop: true);

        ShowTipOnClick(m_zoneApplyCausticPoison, "08_no_caustic_poison_1", "08_no_caustic_poison_2");

        ShowTipOnClick(m_zoneTipFrog, "08_tip_frog_1", "08_tip_frog_2");

        m_layerCausticPoison.Hide();

	    m_animationApplyCausticPoison.Stop();
    }

    public override void Start()
    {
        base.Start();

        if (!GameState.Has("08_thorns_first_in"))
        {
        	GameState.Set("08_thorns_first_in", true);
            AddTimer(1.0f, t =>
            {
                ShowTip("08_thorns_first_in");
            });
        }

        AddFindToolTask("08_winged_heart", m_layerWingedHeart.gameObject, m_zoneTakeWingedHeart, task =>
	    {
	    });

        // The snail's idle animation is removed once the snail is taken.
        AddFindToolTask("08_snail#2", m_layerSnail.gameObject, m_zoneTakeSnail, task =>
	    {
            m_animationSnail.StopAndHide();
	    });

        AddApplyToolTask("10_caustic_poison", m_zoneApplyCausticPoison, task =>
	    {
			// Both zones are hidden in either branch, because the frog is either leaving or
			// already gone.
			m_zoneApplyCausticPoison.Hide();
			m_zoneTipFrog.Hide();
			
			if (!task.complete)
			{
				// The applied flag is set only on a fresh completion.
				GameState.Set("08_caustic_poison_applied", true);
                ShowTip("08_after_poison");
                PlaySound("08/08_apply_caustic_poison");

                m_layerCausticPoison.Show();
				m_animationApplyCausticPoison.Play();
				m_animationApplyCausticPoison.onFinish = a =>
				{
					StopSound("08/08_frog_thorns");
					PlaySound("08/08_frog_freedom");
					
					PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "freedom", 6.333f, () =>
					{
						Destroy(m_animatorFrog.gameObject);
						Destroy(m_animatorFrogShadow.gameObject);
					});
				};
				
				// The delay equals the poison animation length plus 6.333, the length passed to
				// the frog animation, so the view closes after both; for example, a 2-second
				// poison animation gives 8.333 seconds.
				DisableAt(m_animationApplyCausticPoison.duration + 6.333f);
			}
			else
			{
				// When task.complete is already set, the frog and its shadow are removed and the
				// view is disabled immediately.
				Destroy(m_animatorFrog.gameObject);
				Destroy(m_animatorFrogShadow.gameObject);
				Disable();
			}
		}, Cursor.Type.Apply, false);
    }
}
