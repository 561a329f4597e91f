using UnityEngine;

/// <summary>
/// An object that takes touches from InputManager, in world points. focus is set while it holds a
/// touch that began on it.
/// </summary>
public abstract class InputBase : MonoBehaviour
{
	public bool focus;

	public abstract bool OnTouchDown(Vector2 point);

	public abstract bool OnTouchUp(Vector2 point);

	public abstract bool OnTouchMove(Vector2 point);

	public abstract bool OnTouchExit(Vector2 point);
}
