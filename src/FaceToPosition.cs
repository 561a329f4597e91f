/*
 * Rotates the object about z to point at target: Atan2 gives the angle in radians, 57.29578
 * converts it to degrees and 90 is added on top. A Lerp factor of 1 returns the target rotation,
 * so the turn is instant.
 */
using UnityEngine;

public class FaceToPosition : MonoBehaviour
{
	public void faceTarget()
	{
		Vector3 a = this.target.position - base.transform.position;
		float z = 90f + Mathf.Atan2(a.y, a.x) * 57.29578f;
		Quaternion to = Quaternion.AngleAxis(z, Vector3.forward);
		base.transform.rotation = Quaternion.Lerp(base.transform.rotation, to, 1f);
	}

	public Transform target;
}
