/*
 * Pauses and resumes this GameObject's Animator along with the freeze cycle: freezing saves the
 * current speed and sets it to zero, and unfreezing restores the saved speed.
 */
using UnityEngine;

public class AnimatorEx : MonoBehaviourEx 
{

	private float m_animatorSpeed;
	private UnityEngine.Animator m_instance = null;

	private UnityEngine.Animator instance
	{
		get 
		{
			if (m_instance == null)
				m_instance = gameObject.GetComponent<UnityEngine.Animator>();

			return m_instance;
		}

	}

	public override void OnFreeze ()
	{
		base.OnFreeze ();
		
		if(instance != null)
		{
			m_animatorSpeed = instance.speed;
			instance.speed = 0;
		}
			
	}
	public override void OnUnFreeze ()
	{
		base.OnUnFreeze ();
		
		if(instance != null)
				instance.speed = m_animatorSpeed;
	}



}
