/*
 * Each DoUpdate, copies the parent's x and y into this object's position when SyncPosition2D is
 * on, keeping this object's own z. Awake turns every sync flag off, so any flag must be set after
 * Awake has run.
 */
using UnityEngine;

public class TransformSynchronizer : MonoBehaviourEx {
	[SerializeField]
	private GameObject	m_parent;
	
	public TransformSynchronizer () {
	}
	
	public virtual void Awake () {
		SyncPosition2D	= false;
		SyncPosition3D	= false;
		SyncRotation	= false;
		SyncScale		= false;
	}
	
	public override void DoUpdate (float timeDelta) {
		base.DoUpdate (timeDelta);
		// Nothing happens while no parent is assigned.
		if (m_parent != null)
		{
			if ( SyncPosition2D == true )
				transform.position = new Vector3(m_parent.transform.position.x, m_parent.transform.position.y, transform.position.z);
		}
	}
	
	public	bool	SyncPosition3D			{ get; set; }
	public	bool	SyncPosition2D			{ get; set; }
	public	bool	SyncScale				{ get; set; }
	public	bool	SyncRotation			{ get; set; }
	
	public	GameObject	Parent				{
		get {return m_parent;}
		set {m_parent = value;}
	}
}
