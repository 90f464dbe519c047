/*
 * Builds a two-column list of chapter titles from a name-to-page map and sends a click on a title
 * to the parent StrategyGuideScreen's ShowPage with that title's page index. Each title is a
 * TextMesh created at run time and recorded in m_indexator, which later fade, Show and Hide loops
 * walk. Titles whose index is PAGE_COUNT or more are drawn grey and get no mouse handlers. Show
 * and Hide switch every title's rendering and mouse input together and put the home button in the
 * opposite state, so either the chapter list or the home button is available.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SGChapters : GameElement 
{	
	private const float			SEEK = 80f;
	private const float			STARTPOS = 60f;


	[SerializeField]
	private Button				m_btnHome;
	
	/// <summary>
	/// Maps each created title to its page index. The click handler finds the entry by taking the
	/// clicked object's TextMesh, so every key is a title built by CreateChapterReference.
	/// </summary>
	private Dictionary<TextMesh, int> m_indexator = new Dictionary<TextMesh, int>();
	
	private bool				m_isShowed = true;
	
	public bool isShowd
	{
		get 
		{ 
			return m_isShowed;
		}
		set 
		{ 
			m_isShowed = value;
		}
	}
	/// <summary>
	/// Positions follow the dictionary's enumeration order. Each call adds a new set of titles, so
	/// a second call would stack duplicates.
	/// </summary>
	public void Init(Dictionary<string, int> chaptersInfo)
	{
		int counter = 0;
		foreach(KeyValuePair<string, int> item in chaptersInfo)
		{
			CreateChapterReference(item.Key, GetNewPosition(counter, chaptersInfo.Count), item.Value);	
			counter++;
		}
		
		// The titles start visible (m_isShowed is true), so the home button starts hidden to match
		// Show.
		m_btnHome.Hide();
	}
	
	UnityEngine.Vector2 GetNewPosition(int index, int count)
	{
		int startX = 0;
		// halfCount rounds up, so an odd count puts the extra title in the left column. With count
		// 5, halfCount is 3: indexes 0–2 go to x -380 at y 60, -20 and -100; index 3 becomes row 0
		// at x 180, y 60; index 4 is at x 180, y -20.
		int halfCount = count / 2 + count % 2;
		
		if (index >= halfCount)
		{
			index -= halfCount;
			startX = 180;
		}	
		else
			startX = -380;
		
		return new UnityEngine.Vector2(startX, (STARTPOS - SEEK * index));
	}
	

	
	void CreateChapterReference (string chapterName, UnityEngine.Vector2 textPos, int chapterIndex)
	{
		// Makes a new GameObject named after the chapter that carries both the TextMesh and the
		// GameElement used for mouse events.
		GameElement el = new UnityEngine.GameObject("text_" + chapterName.ToLower()).AddComponent<TextMesh>().gameObject.AddComponent<GameElement>();
		TextMesh chapterTxt = el.GetComponent<TextMesh>();

		el.gameObject.AddComponent<MeshRenderer>();
		
		UnityEngine.Font  fnt = (UnityEngine.Font)UnityEngine.Resources.Load("gui/font/nrkis");
		chapterTxt.font = fnt;
		chapterTxt.text = chapterName;
		
		// The font's own material is needed for the TextMesh glyphs to render.
		chapterTxt.renderer.sharedMaterial = fnt.material;
		chapterTxt.anchor = UnityEngine.TextAnchor.MiddleLeft;
		chapterTxt.characterSize = 15;

		el.AttachTo(gameObject);
		// A z of -1 puts the title in front of its parent's plane.
		el.transform.localPosition = new UnityEngine.Vector3(textPos.x, textPos.y, -1.0f);
		
		// Gives the title a collider so it can be hit by the mouse.
		el.gameObject.AddComponent<UnityEngine.BoxCollider>();
		
		if (chapterIndex < StrategyGuideScreen.PAGE_COUNT)
		{
			// renderer.material gives this title its own material instance, so hover recolouring
			// affects only the title under the cursor.
			chapterTxt.renderer.material.color = UnityEngine.Color.black;
			el.onMouseEnter	+= OnTextMouseEnter;
			el.onMouseLeave	+= OnTextMouseLeave;
			el.onMouseClick	+= OnTextMouseClick;
		}
		else
		{
			chapterTxt.renderer.material.color = new UnityEngine.Color(0.6f, 0.6f, 0.6f);		
		}
		
		m_indexator.Add(chapterTxt, chapterIndex);
	}
	
	void OnTextMouseEnter(MouseResponder text)
	{
		UnityEngine.TextMesh txt = text.gameObject.GetComponent<UnityEngine.TextMesh>();
		txt.renderer.material.color = new UnityEngine.Color(82 / 255.0f, 0 / 255.0f, 103 / 255.0f, 1f); 
	}
	
	void OnTextMouseLeave(MouseResponder text)
	{
		UnityEngine.TextMesh txt = text.gameObject.GetComponent<UnityEngine.TextMesh>();
		txt.renderer.material.color = UnityEngine.Color.black;
	}
	
	void OnTextMouseClick(MouseResponder text)
	{
		// Requires this object's transform parent to carry a StrategyGuideScreen.
		StrategyGuideScreen parent = gameObject.transform.parent.GetComponent<StrategyGuideScreen>();
		// Hide runs first so the titles vanish and the home button appears before the page opens.
		Hide();
		parent.ShowPage(m_indexator[text.gameObject.GetComponent<TextMesh>()]);
	}
	
	public override void FadeIn(float to)
	{
		base.FadeIn(to);
		
		foreach(TextMesh text in m_indexator.Keys)
			text.FadeInOldWay(1.0f, 0.25f);
	}
	
	public override void FadeOut()
	{
		base.FadeOut();
		
		foreach(TextMesh text in m_indexator.Keys)
			text.FadeOutOldWay(0.25f);
	}
	
	public void Show()
	{
		m_isShowed = true;
		foreach(TextMesh text in m_indexator.Keys)
		{
			text.renderer.enabled = true;
			text.GetComponent<GameElement>().ignoreMouse = false;
		}
		
		m_btnHome.Hide();
	}
	
	public void Hide()
	{
		m_isShowed = false;
		foreach(TextMesh text in m_indexator.Keys)
		{
			text.renderer.enabled = false;
			text.GetComponent<GameElement>().ignoreMouse = true;
		}

		m_btnHome.Show();
	}
}
