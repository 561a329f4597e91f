using UnityEngine;

/// <summary>
/// Puts the object at the screen's left edge plus its offset, keeping y and z.
/// </summary>
public class Alignment : MonoBehaviour
{
	public float offset;

	public void SetAlignment()
	{
		transform.position = new Vector3(GetScreen.left + offset, transform.position.y, transform.position.z);
	}
}
