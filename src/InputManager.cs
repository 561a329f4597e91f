using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns each touch into a world point and hands it to the InputBase it began on; that object gets
/// the touch's moves, end and cancel. A touch that begins on the playfield, on no InputBase, makes
/// the player attack.
/// </summary>
public class InputManager : MonoBehaviour
{
	public static InputManager Instance;

	// While set, touches that begin go to this object alone.
	private InputBase focused;

	private Dictionary<int, InputBase> touched = new Dictionary<int, InputBase>();

	void Awake()
	{
		Instance = this;
	}

	public void SetFocus(InputBase target)
	{
		focused = target;
	}

	public void RemoveFocus(InputBase target)
	{
		if (focused == target)
		{
			focused = null;
		}
	}

	void Update()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			Vector2 point = Camera.main.ScreenToWorldPoint(touch.position);
			InputBase target;
			if (touch.phase == TouchPhase.Began)
			{
				TouchDown(touch.fingerId, point);
			}
			else if (touched.TryGetValue(touch.fingerId, out target))
			{
				if (touch.phase == TouchPhase.Moved)
				{
					target.OnTouchMove(point);
				}
				else if (touch.phase == TouchPhase.Ended)
				{
					touched.Remove(touch.fingerId);
					target.OnTouchUp(point);
				}
				else if (touch.phase == TouchPhase.Canceled)
				{
					touched.Remove(touch.fingerId);
					target.OnTouchExit(point);
				}
			}
		}
	}

	private void TouchDown(int fingerId, Vector2 point)
	{
		InputBase target = focused;
		if (target == null)
		{
			foreach (Collider2D collider in Physics2D.OverlapPointAll(point))
			{
				InputBase found = collider.GetComponent<InputBase>();
				if (found != null && found.enabled)
				{
					target = found;
					break;
				}
			}
		}
		if (target != null)
		{
			touched[fingerId] = target;
			target.OnTouchDown(point);
		}
		else if (PlaygroundController.Instance != null && PlaygroundController.Instance.attack_btn.OverlapPoint(point))
		{
			PlayerController.Instance.Attack();
		}
	}
}
