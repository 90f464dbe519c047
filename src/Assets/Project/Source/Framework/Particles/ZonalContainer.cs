/*
 * Creates one copy of the Emitter prefab at a random point near this object, parents it here and
 * keeps drifting it toward random points on an ellipse with radii RadiusX and RadiusY, rotated
 * with this transform. m_Time rises by MoveSpeed per second, and each time it passes 1 a new
 * target is picked, so MoveSpeed 0.5 changes target every 2 s. The gizmo draws the same ellipse.
 */
using UnityEngine;

public class ZonalContainer : MonoBehaviourEx {
	public GameObject Emitter;
	public float RadiusX;
	public float RadiusY;
	
	public bool Regenerate;
	public float MoveSpeed;
	
	GameObject m_Enniter;
	float m_Time;
	Vector3 m_Target;
	
	// Use this for initialization
	void Start () {
		if(Emitter != null) {
			m_Enniter = (GameObject)Instantiate(Emitter, GeneratePoint(), transform.localRotation);
			m_Enniter.transform.parent = gameObject.transform;
		}
		m_Time = 0;
		m_Target = GetPointOnElips(Randomizer.Float(0, 360));
	}
	
	// Update is called once per frame
	public override void DoUpdate (float timeDelta) {
		m_Time += timeDelta * MoveSpeed;
		while(m_Time >= 1.0f) {
			m_Time--;
			m_Target = GetPointOnElips(Randomizer.Float(0, 360));
		}
		// Lerps from the current position, not a fixed start, so the emitter eases toward the
		// target faster as m_Time nears 1.
		m_Enniter.transform.position = Vector3.Lerp(m_Enniter.transform.position, m_Target, m_Time);
	}
	Vector3 GeneratePoint() {
		float uRadiusX = Randomizer.Float(0, RadiusX);
		float uRadiusY = Randomizer.Float(0, RadiusY);
		
		float uAngle = Randomizer.Float(0, Mathf.PI*Mathf.PI);
		
		Vector3 pos = Vector3.zero;
		// Both axes use the sine of one random angle, each scaled by its own random radius in [0,
		// radius].
		pos.x = Mathf.Sin(uAngle) * uRadiusX;
		pos.y = Mathf.Sin(uAngle) * uRadiusY;
		
		return transform.position + transform.rotation * pos; 
	}


	Vector3 GetPoint(float angleRadian) {
		Vector3 pos = Vector3.zero;
		// Angle 0 maps to (0, RadiusY), the top of the ellipse, and 90 degrees to (RadiusX, 0), so
		// points move clockwise.
		pos.x = Mathf.Sin(angleRadian) * RadiusX;
		pos.y = Mathf.Cos(angleRadian) * RadiusY;
		
		return pos; 
	}
	Vector3 GetPointOnElips(float angleDegree) {
		return transform.position + transform.rotation*GetPoint(Mathf.Deg2Rad * angleDegree); 
	}
	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		// 36 segments of 10 degrees; the first joins 0 to -10 degrees, which closes the loop.
		for(int i = 0; i < 360; i+=10) {
			Vector3 pos0 = transform.position + transform.rotation*GetPoint(Mathf.Deg2Rad * i); 
			Vector3 pos1 = transform.position + transform.rotation*GetPoint(Mathf.Deg2Rad * (i-10)); 
		
			Gizmos.DrawLine(pos0,pos1);
		}
	}
}
