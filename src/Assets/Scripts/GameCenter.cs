/*
 * Wraps Unity's Social API as a lazily created singleton that signs in the local user and reports
 * achievements. Each reported achievement is first saved as a pending flag in GameState. The flag
 * is removed only when the platform confirms success. After a successful sign-in, all pending
 * flags are reported again, so reports made while offline or that failed are retried.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenter
{
	private const string TODO_REPORT_ACHIEVEMENT = "todo_report_achievement_";
	private Queue<string> m_achievementsBeingReported = new Queue<string>();

	private static GameCenter s_instance = null;
	public static GameCenter instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new GameCenter();
			}
			return s_instance;
		}
	}

	//Callback.
	private Action<bool> m_authenticateFinish;
	public Action<bool> authenticateFinish
	{
		set
		{
			m_authenticateFinish = value;
		}
		get
		{
			return m_authenticateFinish;
		}
	}
	
	private Action<string, bool> m_achieventReportFinish;
	public Action<string, bool> achieventReportFinish
	{
		set
		{
			m_achieventReportFinish = value;
		}
		get
		{
			return m_achieventReportFinish;
		}
	}
	
	//Authentacation.
	private bool m_authenticated;
	int m_authenticateTries = 3;
	public int authenticateTires
	{
		get
		{
			return m_authenticateTries;
		}
	}
	
	public void TryAuthenticate()
	{
		if(authenticated)
		{
			return;
		}
		
		// Over the singleton's whole lifetime, at most three sign-in attempts are made.
		// authenticateTires shows how many are left.
		if(m_authenticateTries > 0)
		{
			m_authenticateTries--;
			Authenticate();
		}
	}
		

	private void Authenticate()
	{
		Social.localUser.Authenticate(new Action<bool>(
			ProccesAuthentication));
	}
	
	public bool authenticated
	{
		get
		{
			return m_authenticated;
		}
	}
	
	//Achievements.
	public void ReportAchievement(string achievement)
	{
		// The pending flag is written before the sign-in check, so an achievement earned while
		// signed out is kept and sent later by ReportDelayedAchievements.
		GameState.Set(TODO_REPORT_ACHIEVEMENT + achievement);
		if (!m_authenticated)
			return;

		// Result callbacks are matched to reports through this queue in FIFO order. The pairing is
		// only correct if the platform answers in the same order the reports were made.
		m_achievementsBeingReported.Enqueue(achievement);

		Social.ReportProgress(Achievements.GCID(achievement), 100, 
			new Action<bool>(ProccesAchievementProgress));
	}
	
	public void ShowAchievementsBoard()
	{
		Social.ShowAchievementsUI();
	}

	//Proccess.
	private void ProccesAuthentication(bool success)
	{
		m_authenticated = success;
		
		if(m_authenticated)
		{
			ReportDelayedAchievements();
		}
		
		if(m_authenticateFinish != null)
		{
			m_authenticateFinish.Invoke(success);
		}
	}
	
	private void ProccesAchievementProgress(bool success)
    {
		// The oldest outstanding achievement is taken as the one this result belongs to.
		string achievement = m_achievementsBeingReported.Dequeue();
		
		if (achievement != null)
		{
			if (success)
			{
				GameState.Remove(TODO_REPORT_ACHIEVEMENT + achievement);
			}
			if (m_achieventReportFinish != null)
			{
				m_achieventReportFinish(achievement, success);
			}
		}
    }

	public void ReportDelayedAchievements()
	{
		if (!m_authenticated)
			return;

		List<string> achievementIds = Achievements.ids;
		foreach (string id in achievementIds)
		{
			if (GameState.Has(TODO_REPORT_ACHIEVEMENT + id))
			{
				// Each pending id is reported with a fresh request. ReportAchievement sets the
				// flag again, and only a successful callback clears it.
				ReportAchievement(id);
			}
		}
	}
}
