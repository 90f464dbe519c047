/*
 * Runs the well close-up: the frog is pushed away to drop a puzzle piece, a bucket is applied and
 * lowered, a mechanism lifts it full of water, and then the bucket of water and the puzzle piece
 * are picked up. Awake puts every zone and animation into its start state. Start registers the
 * tasks, and each task's callback shows the zone for the next step. Each callback has two
 * branches: when task.complete is false the step plays live with sounds and delays and records its
 * GameState flag, otherwise it jumps straight to the end state.
 */
using System;
using UnityEngine;

public class Scene_11_zoom_well : ZoomSceneBig
{	
	[SerializeField]ActiveZone m_zoneApplyBucket;
	[SerializeField]ActiveZone m_zonePushFrog;
	[SerializeField]ActiveZone m_zonePushMechanism;
	[SerializeField]ActiveZone m_zoneTakeBucketOfWater;
	[SerializeField]ActiveZone m_zoneTakePuzzle;
	[SerializeField]ActiveZone m_zoneTipPuzzle;
	[SerializeField]CompositionSequence m_layerBucket;
	[SerializeField]CompositionSequence m_layerBucketOfWater;
	[SerializeField]Sprite m_layerPuzzle;
	[SerializeField]CompositionElement m_layerWater;
	[SerializeField]CompositionSequence m_animationBucketDown;
	[SerializeField]CompositionSequence m_animationBucketUp;
	[SerializeField]CompositionSequence m_animationPuzzleFall;
	[SerializeField]UnityEngine.Animator m_animatorFrog;

	public override void Awake()
	{
		base.Awake();

		PlaySound("11/11_well_idle", true);

		ShowTipOnClick(m_zoneApplyBucket, "11_no_bucket");
		ShowTipOnClick(m_zoneTipPuzzle, "11_tip_puzzle");
		m_zonePushFrog.Hide();
		m_zonePushMechanism.Hide();
		m_zoneTakeBucketOfWater.Hide();
		m_zoneTakePuzzle.Hide();
		m_layerBucket.Hide();
		m_animationBucketDown.Stop();
		m_animationBucketUp.StopAndHide();
		m_animationPuzzleFall.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		// The jump plays only on the first visit; later visits start with the frog already idle
		// and pushable.
		if(false == GameState.Has("11_zoom_well_first_in"))
		{
			GameState.Set("11_zoom_well_first_in", true);
			PlaySound("11/11_frog_jump", false);
			// The push zone stays hidden for the 2.933 s of the jump, so the frog can't be pushed
			// in mid-jump.
			AddTimer(2.933f,
				delegate
				{
					PlaySound("11/11_frog_idle", true);
					m_animatorFrog.SetFloat("idle", 1.0f);
					m_zonePushFrog.Show();
				});
		}
		else
		{
			PlaySound("11/11_frog_idle", true);
			m_animatorFrog.SetFloat("idle", 1.0f);
			m_zonePushFrog.Show();
		}

		AddTriggerTask(m_zonePushFrog,
			delegate(Task task)
			{
				m_zonePushFrog.Hide();
				m_zoneTipPuzzle.Hide();
				StopSound("11/11_frog_idle");
				if(false == task.complete)
				{
					GameState.Set("11_zoom_well_push_frog", true);
					// All three timers start together: the puzzle layer goes at 4 s, its fall
					// plays at 6.5 s, and at 8.333 s the frog is removed and the piece can be
					// taken.
					AddTimer(4.0f,
						delegate
						{
							m_layerPuzzle.Hide();
						});
					AddTimer(6.5f,
						delegate
						{
							m_animationPuzzleFall.ShowAndPlay();
						});
					PlaySound("11/11_frog_exit", false);
					m_animatorFrog.SetBool("exit", true);
					AddTimer(8.333f,
						delegate
						{
							Destroy(m_animatorFrog.gameObject);
							m_zoneTakePuzzle.Show();
							ShowTip("11_frog_get_puzzle");
						});
				}
				else
				{
					Destroy(m_animatorFrog.gameObject);
					m_layerPuzzle.Hide();
					m_animationPuzzleFall.Show();
					m_animationPuzzleFall.Rewind(true);
					m_zoneTakePuzzle.Show();
				}
			}, Cursor.Type.HandAnimated);

		AddApplyToolTask("11_bucket", m_zoneApplyBucket,
			delegate(Task task)
			{
				m_zoneApplyBucket.Hide();
				if(false == task.complete)
				{
					GameState.Set("11_bucket_applied", true);
					PlaySound("11/11_apply_bucket", false);
					m_layerBucket.Show();
					m_animationBucketDown.Play();
					m_animationBucketDown.onFinish =
						delegate
						{
							m_zonePushMechanism.Show();
						};
				}
				else
				{
					// Restores the lowered bucket and opens the mechanism at once, with no sound
					// and no wait for onFinish.
					m_animationBucketDown.Rewind(false);
					m_animationBucketDown.Rewind(true);
					m_zonePushMechanism.Show();
				}
			}, Cursor.Type.Apply, false);

		AddTriggerTask(m_zonePushMechanism,
			delegate(Task task)
			{
				m_zonePushMechanism.Hide();
				m_animationBucketDown.Hide();
				m_animationBucketUp.Show();
				if(false == task.complete)
				{
					GameState.Set("11_lift_bucket_of_water", true);
					PlaySound("11/11_push_mechanism", false);
					m_animationBucketUp.Play();
					m_animationBucketUp.onFinish =
						delegate
						{
							m_layerWater.paused = false;
							m_zoneTakeBucketOfWater.Show();
						};
				}
				else
				{
					m_animationBucketUp.Rewind(true);
					m_layerWater.paused = false;
					m_zoneTakeBucketOfWater.Show();
				}
			}, Cursor.Type.HandAnimated);

		// Disable runs only after both find tasks below, for the bucket of water and the puzzle
		// piece, are complete.
		MakeCompositeTask("11_zoom_well_unused",
			AddFindToolTask("11_bucket_of_water", m_layerBucketOfWater.gameObject, m_zoneTakeBucketOfWater,
				delegate(Task task)
				{
					if(false == task.complete)
					{
						GameState.Set("11_take_bucket_of_water", true);
					}
				}),
			AddFindToolTask("09_puzzle#1", m_animationPuzzleFall.gameObject, m_zoneTakePuzzle,
				delegate(Task task)
				{
				})).onComplete +=
			delegate
			{
				Disable();
			};
	}
}
