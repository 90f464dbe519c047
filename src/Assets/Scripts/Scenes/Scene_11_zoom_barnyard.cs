/*
 * Runs the barnyard zoom as a chain of tasks. Taking the paper shows a postcard and reveals the
 * bucket zone, and applying water reveals the medal zone. Applying the clippers gives the fleece
 * and disables the zoom. In each task callback, the not-complete branch plays sounds, animations
 * and tips, while the complete branch sets the end state directly without them.
 */
using UnityEngine;
using System;

public class Scene_11_zoom_barnyard : ZoomSceneBig
{
	[SerializeField] ActiveZone m_zoneApplyBucketOfWater;
	[SerializeField] ActiveZone m_zoneApplyClippers;
	[SerializeField] ActiveZone m_zoneTakeBucket;
	[SerializeField] ActiveZone m_zoneTakeMedalOfPigs;
	[SerializeField] ActiveZone m_zoneTakePaper;

	[SerializeField] Sprite m_layerBucket;
	[SerializeField] Sprite m_layerBucketShadow;
	[SerializeField] Sprite m_layerMedalOfPigs;
	[SerializeField] Sprite m_layerMedalReflection;
	[SerializeField] Sprite m_layerPaper;
	[SerializeField] Sprite m_layerPaperBig;

	[SerializeField] CompositionSequence m_animationApplyBucketOfWater;
	[SerializeField] CompositionSequence m_animationApplyClippers;
	[SerializeField] CompositionSequence m_animationPigDirt;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyBucketOfWater, "11_no_bucket_of_water");
		// The clippers zone has two tip keys, where the bucket-of-water zone has one.
		ShowTipOnClick(m_zoneApplyClippers, "11_no_clippers_1", "11_no_clippers_2");

		m_zoneTakeBucket.Hide();
		m_zoneTakeMedalOfPigs.Hide();
		
		m_layerPaperBig.Hide();
		// The postcard's children are hidden along with it, so nothing from it shows before
		// ShowPostCard runs.
		foreach (GameElement layer in m_layerPaperBig.GetObjects<GameElement>(true))
		{
			layer.Hide();
		}

		m_animationApplyBucketOfWater.StopAndHide();
		m_animationApplyClippers.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneTakePaper, (task) =>
		{
			m_zoneTakePaper.Hide();
			if (!task.complete)
			{
				ShowTip("11_about_pig");

				// The bucket zone appears only after the postcard closes and the paper has flown
				// to the diary.
				ShowPostCard(m_layerPaperBig, () =>
				{
					FlyToDiary(m_layerPaper, "page_7");
					m_zoneTakeBucket.Show();
				});
			}
			else
			{
				// When the paper task is already complete, the paper sprite is destroyed and its
				// field nulled, and the page goes straight into the journal.
				Destroy(m_layerPaper.gameObject);
				m_layerPaper = null;
				m_zoneTakeBucket.Show();
				Profiles.current.journal.AddPage("page_7");
			}
		},
		Cursor.Type.HandAnimated);

		AddFindToolTask("11_bucket", m_layerBucket.gameObject, m_zoneTakeBucket, task =>
		{
			m_layerBucketShadow.Hide();
		});

		AddApplyToolTask("11_bucket_of_water", m_zoneApplyBucketOfWater, task =>
		{
			m_zoneApplyBucketOfWater.Hide();
			// The pig dirt is hidden in both branches, so a completed wash never shows dirt again.
			m_animationPigDirt.Hide();
			if (!task.complete)
			{
				PlaySound("11/11_apply_bucket_of_water", false);
			
				m_animationApplyBucketOfWater.ShowAndPlay();
				m_animationApplyBucketOfWater.onFinish = (a) =>
				{
					// The medal becomes takeable only once the washing animation has finished.
					m_zoneTakeMedalOfPigs.Show();
					ShowTip("11_after_apply_water");
				};
			}
			else
			{
				m_zoneTakeMedalOfPigs.Show();
			}
				
		}, Cursor.Type.Apply, false);

		AddFindToolTask("11_medal_of_pigs", m_layerMedalOfPigs.gameObject, m_zoneTakeMedalOfPigs, task =>
		{
			m_layerMedalReflection.Hide();
		});

		AddApplyToolTask("12_clippers", m_zoneApplyClippers, task =>
		{
			m_zoneApplyClippers.Hide();
			if (!task.complete)
			{	
				PlaySound("11/11_apply_clippers", false);
				m_animationApplyClippers.ShowAndPlay();
				m_animationApplyClippers.onFinish = (a) =>
				{
					m_animationApplyClippers.Hide();
					// The fleece is added to Tools when the clippers animation ends, and the
					// inventory panel reloads after the found-tool screen closes.
					ToolFoundScreen.Show(Tools.Add("11_fleece"), (tfs) =>
					{
						InventoryPanel.Reload(true);
					});
				};
				// The zoom is disabled at the clippers animation's duration, the same point at
				// which the fleece is granted.
				DisableAt(m_animationApplyClippers.duration);
			}
			else
			{
				// If the clippers were already applied, the zoom is disabled at once.
				Disable();
			}
		}, Cursor.Type.Apply, false);
	}

}
