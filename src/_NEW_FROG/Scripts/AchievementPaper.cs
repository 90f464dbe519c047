/*
 * Tracks which story pages of one frog's achievement have been found and drives hover feedback for
 * them. Start hides the description label, then reads the saved underscore-joined page indices for
 * frog m_frogNumber from GameState into m_findPaper, and writes a found/total counter. It then
 * gives each page sprite hover handlers: found pages get a tint and a shared caption, and unfound
 * pages stay invisible until hovered and then show a per-page localized description.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Страница истории на достижении
/// </summary>
public class AchievementPaper : MonoBehaviourEx 
{
	[SerializeField]
	int m_frogNumber;
	[SerializeField]
	TextMesh m_labelNumber;
	[SerializeField]
	TextMesh m_labelDescription;
	[SerializeField] string m_frogPrefixKey = string.Empty;
	[SerializeField]
	List<Sprite> m_layerPaper;

	/// <summary>
	/// Indices of found pages. PaperInit tests them against positions in m_layerPaper, so each
	/// stored number is a 0-based index into that list.
	/// </summary>
	List<int> m_findPaper = new List<int>();

	void Start ()
	{
		// The description only appears while a page is hovered.
		m_labelDescription.renderer.enabled = false;
		// FindPaperInit must run first, because PaperInit reads the m_findPaper list it fills.
		FindPaperInit();
		PaperInit();
	}

	/// <summary>
	/// Инициализация списка изоображений.
	/// </summary>
	void FindPaperInit ()
	{
		string achievementResult = GameState.Get("achievement_frog_" + m_frogNumber, string.Empty).ToString();
		if (!string.IsNullOrEmpty(achievementResult)) {
			// For example, "0_2_5" gives [0, 2, 5], and with six sprites the counter reads "3/6".
			// An empty stored value leaves the list empty and the counter reads "0/N".
			string[] paperNumbers = achievementResult.Split('_');
			foreach (string number in paperNumbers) {
				m_findPaper.Add(int.Parse(number));
			}
		}
		m_labelNumber.text = m_findPaper.Count + "/" + m_layerPaper.Count;
	}

	/// <summary>
	/// Инициализация состояния картинок.
	/// </summary>
	void PaperInit ()
	{
		for (int i = 0; i < m_layerPaper.Count; i++) {
			Sprite layer = m_layerPaper[i];
			if (m_findPaper.Contains(i)) {
				layer.onMouseEnter = OnUnlockedPaperEnter;
				layer.onMouseLeave = OnUnlockedPaperLeave;
			} else {
				// Unfound pages are fully transparent. OnLockedPaperEnter raises them to half
				// opacity only while hovered.
				layer.opacity = 0; 
				layer.onMouseEnter = OnLockedPaperEnter;
				layer.onMouseLeave = OnLockedPaperLeave;
			}
		}
	}
	/// <summary>
	/// Обработчики событий мыши.
	/// </summary>
	void OnUnlockedPaperEnter (MouseResponder m)
	{
		(m as Sprite).color = new Color32(252, 234, 255, 255);
		m_labelDescription.text = Localization.GetString("avatar_unlocked", "achievements");
		m_labelDescription.AlignWords(680, 210);
		m_labelDescription.renderer.enabled = true;
	}
	void OnUnlockedPaperLeave (MouseResponder m)
	{
		(m as Sprite).color = Color.white;
		m_labelDescription.renderer.enabled = false;
	}
	void OnLockedPaperEnter (MouseResponder m)
	{
		Sprite paper = m as Sprite;
		paper.opacity = .5f;
		// The key is the prefix followed by the sprite's position in the list. For the fourth
		// sprite that is prefix + "3".
		m_labelDescription.text = Localization.GetString(m_frogPrefixKey + m_layerPaper.IndexOf(paper), "achievements");
		m_labelDescription.AlignWords(680, 210);
		m_labelDescription.renderer.enabled = true;
	}
	void OnLockedPaperLeave (MouseResponder m)
	{
		(m as Sprite).opacity = 0;
		m_labelDescription.renderer.enabled = false;
	}
}
