/*
 * Debug input: each released key flips one bool on the required Animator, polled in FixedUpdate.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.Animator))]
public class frog_3_statue_wh : MonoBehaviour 
{
	private UnityEngine.Animator anim;

	void Start () 
	{
		anim = GetComponent<UnityEngine.Animator>();
	}
	
	void FixedUpdate () 
	{
		if(Input.GetKeyUp(KeyCode.Q))
		{
			// A second press of the same key restores the previous value.
			anim.SetBool("click", !anim.GetBool("click"));
		}
		
		if(Input.GetKeyUp(KeyCode.A))
		{
			anim.SetBool("click2", !anim.GetBool("click2"));
		}
		
		if(Input.GetKeyUp(KeyCode.Z))
		{
			anim.SetBool("click3", !anim.GetBool("click3"));
		}
		
		if(Input.GetKeyUp(KeyCode.W))
		{
			anim.SetBool("actient", !anim.GetBool("actient"));
		}
		
		if(Input.GetKeyUp(KeyCode.E))
		{
			anim.SetBool("jump", !anim.GetBool("jump"));
		}
	}
}
