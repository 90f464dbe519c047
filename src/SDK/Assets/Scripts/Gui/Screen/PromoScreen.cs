/*
 * Promo screen with a picture gallery. Hovering a thumbnail raises its _Shininess, and clicking it
 * shows the big picture at the same list index. Exit opens the survey URL, loads main_menu and
 * minimizes the window. Start adds a half-scale animated logo and hides the game panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PromoScreen : Screen  
{
	[SerializeField]
	TextButton			    m_btnExit;
	[SerializeField]
	List<Sprite>   		    m_pictureBig;
	[SerializeField]
	List<Sprite>			m_pictureSmall;
	
	
	public override void Awake()
	{
		base.Awake();

		// All big pictures are hidden, then the first is shown as the default.
		HidePictureBig();
	
		m_pictureBig[0].Show();
		
		// The handlers are assigned rather than added, so they replace any earlier ones.
		m_btnExit.onMouseClick = OnExitClick;
		
		foreach(Sprite photo in m_pictureSmall)
		{
			photo.onMouseEnter = OnPictureEnter;
			photo.onMouseLeave = OnPictureLeave;
			photo.onMouseClick = OnPictureClick;
		}
	}
	
	public override void Start()
	{	
		base.Start();
		
		CompositionSequence logo = AnimatedLogo.Create();
		
		logo.AttachTo(gameObject);
		logo.transform.localScale = new Vector3(0.5f,0.5f,1f);
		logo.transform.position = new Vector3((960f + 373f ),1800f - 900f,-500f);

		GenericPanel<InventoryPanel>.Hide();
		GenericPanel<MinigamePanel>.Hide();
		// The panel's movie fade-out is used when HideDynamically returns false.
		if(!IngamePanel.HideDynamically())
			IngamePanel.MovieFadeOut();
	}
	
	void OnExitClick(MouseResponder m)
	{
		App.OpenSurveyURL();
		App.LoadLevel("main_menu");
		App.MinimizeWindow();
	}

	void OnPictureEnter(MouseResponder m)
	{
		(m as Sprite).renderer.material.SetFloat("_Shininess", 0.8f);
	}
	
	void OnPictureLeave(MouseResponder m)
	{
		(m as Sprite).renderer.material.SetFloat("_Shininess", 0.0f);
	}
	
	void OnPictureClick(MouseResponder m)
	{
		HidePictureBig();
		// Relies on m_pictureSmall[i] and m_pictureBig[i] showing the same picture.
		int ind = m_pictureSmall.IndexOf(m as Sprite);
		m_pictureBig[ind].Show();
	}
	
	void HidePictureBig()
	{
		foreach(Sprite picture in m_pictureBig)
			picture.Hide();
	}
}
