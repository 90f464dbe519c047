/*
 * Toggles the object's animator booleans from the keyboard: Q flips "click", W flips "casket", and
 * E flips "exit" on key release.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.Animator))]
public class frog_6_book_wh : MonoBehaviour {
	
	private UnityEngine.Animator anim;
	
	void Start(){
		anim = GetComponent<UnityEngine.Animator>();
	}
	void FixedUpdate(){
		if(Input.GetKeyUp(KeyCode.Q))
			anim.SetBool("click", !anim.GetBool("click"));
		if(Input.GetKeyUp(KeyCode.W))
			anim.SetBool("casket", !anim.GetBool("casket"));
		if(Input.GetKeyUp(KeyCode.E))
			anim.SetBool("exit", !anim.GetBool("exit"));
	}
}
