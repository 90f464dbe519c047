/*
 * Spawns up to EmittersCount copies of the Emitter prefab at random points around this object,
 * parents them here and can spin the whole group around Z at RotateSpeed degrees per second. With
 * Regenerate on, each spawned ParticlesEmitter runs for its Lifetime, the next spawn waits
 * GeneratePause, and the emitter's onDestroyEvent frees a slot so a replacement appears. With
 * Regenerate off, the pause is never reset, so all copies appear on consecutive updates and emit
 * continuously.
 */
using UnityEngine;

public class ZonalEmitter : MonoBehaviourEx {

	public GameObject Emitter;
	public float RadiusX;
	public float RadiusY;
	
	public bool Regenerate;
	
	
	public bool Rotate;
	public float RotateSpeed;

	public int EmittersCount;
	public float GeneratePause;
	int m_CurrentEmittersCount = 0;
	float m_CurrentGeneratePause;

	public override void DoUpdate (float timeDelta) {
		if(Rotate) {
			gameObject.transform.Rotate(Vector3.forward * (timeDelta * RotateSpeed));
		}
		// Keeps counting down while at capacity, so a freed slot is refilled at once if the pause
		// has already run out.
		m_CurrentGeneratePause -=timeDelta;
		if(m_CurrentEmittersCount >= EmittersCount || m_CurrentGeneratePause > 0) {
			return;
		}
		GameObject uEmit = (GameObject)Instantiate(Emitter, GeneratePoint(), transform.localRotation);
		uEmit.transform.parent = gameObject.transform;
		ParticlesEmitter emitter = uEmit.GetComponent<ParticlesEmitter>();
		if(emitter != null) {
			if(Regenerate) {
				emitter.Continius = false;
				m_CurrentGeneratePause = GeneratePause;
			} else {
				emitter.Continius = true;
			}
			emitter.onDestroyEvent += delegate {
				m_CurrentEmittersCount--;
			};
		}
		// Counted even without a ParticlesEmitter, in which case no onDestroyEvent ever releases
		// the slot.
		m_CurrentEmittersCount++;
	}
	Vector3 GeneratePoint() {
		float uRadiusX = Randomizer.Float(0, RadiusX);
		float uRadiusY = Randomizer.Float(0, RadiusY);
		
		float uAngle = Randomizer.Float(0, Mathf.PI*Mathf.PI);
		
		Vector3 pos = Vector3.zero;
		// Same sampling as ZonalContainer: the sine of one random angle for both axes, each with
		// its own random radius.
		pos.x = Mathf.Sin(uAngle) * uRadiusX;
		pos.y = Mathf.Sin(uAngle) * uRadiusY;
		
		return transform.position + transform.rotation * pos; 
	}

	Vector3 GetPoint(float angleRadian) {
		Vector3 pos = Vector3.zero;
		pos.x = Mathf.Sin(angleRadian) * RadiusX;
		pos.y = Mathf.Cos(angleRadian) * RadiusY;
		
		return pos; 
	}
	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		for(int i = 0; i < 360; i+=10) {
			Vector3 pos0 = transform.position + transform.rotation*GetPoint(Mathf.Deg2Rad * i); 
			Vector3 pos1 = transform.position + transform.rotation*GetPoint(Mathf.Deg2Rad * (i-10)); 
		
			Gizmos.DrawLine(pos0,pos1);
		}
	}
}
