/*
 * Runs a zoom view where pushing a branch uncovers a snail, and taking both the snail and the egg
 * shell closes the view. Awake hides the snail zone and the end and push branch animations. Start
 * registers the branch trigger and a composite of the two find tasks, whose onComplete disables
 * the view.
 */
using UnityEngine;

public class Scene_08_zoom_nest : ZoomSceneQuadrateBig
{
	// INSPECTOR
	[SerializeField] 
	private ActiveZone m_zonePushBranch;

	[SerializeField] 
	private ActiveZone m_zoneTakeEggShell;

	[SerializeField] 
	private ActiveZone m_zoneTakeSnail;

	[SerializeField] 
	private Sprite m_layerEggShell;

	[SerializeField] 
	private CompositionSequence m_animationBranchEnd, m_animationBranchStart;

	[SerializeField] 
	private CompositionSequence m_animationPushBranch;

	[SerializeField] 
	private CompositionSequence m_animationSnail;

    // UNITY
    public override void Awake()
    {
        base.Awake();

        m_zoneTakeSnail.Hide();
        
        m_animationBranchEnd.StopAndHide();
        m_animationPushBranch.StopAndHide();
    }

    public override void Start()
    {
        base.Start();
        
        AddTriggerTask(m_zonePushBranch, task =>
        {
        	m_zonePushBranch.Hide();
        	
        	m_animationBranchStart.StopAndHide();
            
            // On a fresh push the push animation plays and the snail zone opens after 2 seconds.
            // When task.complete is already set, the branch goes straight to its end loop and the
            // zone opens at once.
            if (!task.complete)
            {
	            PlaySound("08/08_push_branch");

				m_animationPushBranch.ShowAndPlay();
				// The push animation hands off to the end-state branch loop when it finishes.
				m_animationPushBranch.onFinish = a =>
				{
					m_animationPushBranch.Hide();
					m_animationBranchEnd.ShowAndPlay();
				};

                AddTimer(2.0f, t =>
                {
                    m_zoneTakeSnail.Show();
                });
            }
            else
            {
				m_animationBranchEnd.ShowAndPlay();
				m_zoneTakeSnail.Show();
            }
        }, Cursor.Type.HandAnimated);
        
		// The snail pickup uses the animated snail's own game object as its found item.
		MakeCompositeTask("08_zoom_nest_unused", 
		    AddFindToolTask("08_snail#1", m_animationSnail.gameObject, m_zoneTakeSnail, task =>
		    {
		    }),
		    AddFindToolTask("08_egg_shell", m_layerEggShell.gameObject, m_zoneTakeEggShell, task =>
			{
			})).onComplete += a =>
		    {
			    Disable();
		    };
    }
}
