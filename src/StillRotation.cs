/*
 * Resets the object's world rotation to identity every frame, cancelling any rotation inherited
 * from a parent.
 */
using UnityEngine;

public class StillRotation : MonoBehaviour
{
    private void Update()
    {
        gameObject.transform.rotation = Quaternion.identity;
    }
}
