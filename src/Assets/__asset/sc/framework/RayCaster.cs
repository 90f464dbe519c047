using UnityEngine;

/**
* Marks an object that shows a camera's picture: a ray that hits it is cast on through that camera.
*/

public class RayCaster : MonoBehaviour
{
	private UnityEngine.Camera m_camera;

	public new UnityEngine.Camera camera
	{
		get { return m_camera; }
		set { m_camera = value; }
	}
}
