/*
 * Makes an object sparkle at random intervals. After a random delay it scales up to 1.3 and back
 * to zero, fades in and out if it has a GameElement, and turns 180 degrees over 1.6 s; the end of
 * that turn marks it free again. The delay counts down only while free, so each gap of 0.8 to 1.0
 * times pause starts after the previous sparkle ends.
 */
using UnityEngine;

public class Sparkle : MonoBehaviourEx {
	float m_CurrentTime;
	public float pause = 10;
	bool mFree = true;

	// Use this for initialization
	void Start () {
		transform.localScale = new Vector3(0,0,0);
		m_CurrentTime = Randomizer.Float(0, pause);
	}
	public override void DoUpdate(float timeDelta) {
		if(!mFree) {
			return;
		}
		m_CurrentTime-=timeDelta;
		if(m_CurrentTime <=0) {
			mFree = false;
			transform.localScale = Vector3.zero;
			Actions.SingleAction action1 = Actions.ScaleTo.Create(0.8f, new Vector3(1.3f, 1.3f, 1.3f));
			Actions.SingleAction action2 = Actions.ScaleTo.Create(0.8f, new Vector3(0.0f, 0.0f, 0.0f));
			RunAction(Actions.Sequence.Create(action1, action2));
			GameElement element = gameObject.GetComponent<GameElement>();
			if(element != null) {
				element.opacity = 0;
			}
			Actions.SingleAction action6 = Actions.FadeTo.Create(0.8f, 1.0f);
			Actions.SingleAction action7 = Actions.FadeTo.Create(0.8f, 0.0f);
			RunAction(Actions.Sequence.Create(action6, action7));
			transform.eulerAngles = Vector3.zero;
			RunAction(Actions.Sequence.Create(Actions.LocalRotateTo.Create(1.6f, 180), Actions.CallFunc.Create(delegate{mFree = true;})));
			m_CurrentTime = Randomizer.Float(pause*0.8f, pause);
		}
	}
}
