using UnityEngine;

/// <summary>
/// The main camera's view in world units.
/// </summary>
public static class GetScreen
{
	public static float left
	{
		get { return Camera.main.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect; }
	}

	public static float bottom
	{
		get { return Camera.main.transform.position.y - Camera.main.orthographicSize; }
	}

	public static float height
	{
		get { return Camera.main.orthographicSize * 2f; }
	}
}
