/*
 * Sets up a scrollable exploration level. At Awake it resumes music and widens positive scroll
 * distances when the view is narrower than the screen. It also grows the fade overlay and the
 * input-blocker collider by the camera's pan bounds. At Start it saves the level, reloads the
 * inventory and shows only the inventory panel.
 */
using UnityEngine;

public class QuestScene : Scene
{
	void            OnAwake()
	{   
		AudioSystem.ContinueMusic();
		
		if (UI.viewSize.x < App.ScreenWidth)
		{
			// A 1024-wide screen with an 800-wide view gives a shift of 112. With a perspective
			// camera it becomes 100.8.
			float shift = (App.ScreenWidth - UI.viewSize.x) / 2;
			if (m_camera != null && !m_camera.orthographic)
			{
				shift *= 0.9f;
			}
			if (scrollLeftDistance > 0)
			{
				scrollLeftDistance += shift;
			}
			if (scrollRightDistance > 0)
			{
				scrollRightDistance += shift;
			}
		}
		
		if (m_camera != null)
		{
			PanZoomCameraController cameraController = m_camera.GetComponent<PanZoomCameraController>();
			if (cameraController != null)
			{
				Vector2 fullBounds = new Vector2(cameraController.scrollBoundsLeft  + cameraController.scrollBoundsRight,
				                                 cameraController.scrollBoundsTop + cameraController.scrollBoundsBottom);

				// The pan bounds are added to both sizes so the fade and the click blocker still
				// cover the view when the camera pans to any edge.
				m_fade.Init(m_fade.size + fullBounds);
			    m_fade.HotSpotToCenter();
				m_fade.pos = UI.middle;
				
				BoxCollider col = m_inputBlocker.GetComponent<BoxCollider>();
				col.size += (Vector3)fullBounds;
			}
		}
    }
		
	public override void	OnLeave()
	{
		base.OnLeave();
	}
	
	public	override	void Awake()
	{
		base.Awake();
		
		OnAwake();
		
		// stop music
		AudioSystem.StopInternoise();
	}
	
	public override void Start()
	{
		base.Start();
		
// save last LevelID
		if (Profiles.current != null)
		{
			Profiles.current.lastLevel = name;
		}		
		
		Profiles.current.Save();
		
		InventoryPanel.Reload(true);
		
		GenericPanel<InventoryPanel>.Show();
		GenericPanel<HiddenObjectPanel>.Hide();
		GenericPanel<MinigamePanel>.Hide();
	}
			
	public	override void		DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
	}
}
