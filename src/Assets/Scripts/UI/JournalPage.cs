/*
 * On Start, stores a weak reference to the GameElement on the parent transform, if there is one.
 */
using UnityEngine;

public class JournalPage : GameElement {
	void Start() {
		Transform parent = transform.parent;
		if(parent != null) {
			GameElement parentElement = parent.GetComponent<GameElement>();
			if(parentElement != null) {
				m_parent = new System.WeakReference(parentElement);
			}
		}
	}
}
