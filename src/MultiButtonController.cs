using UnityEngine;

/// <summary>
/// A hold button (MoveUp, MoveForward): it acts while held. Both can be held at once, so it takes no
/// focus.
/// </summary>
public class MultiButtonController : ButtonController
{
	public override bool OnTouchDown(Vector2 point)
	{
		ButtonDown();
		if (type == Button.MoveUp)
		{
			PlaygroundController.Instance.player.isForcingUp = true;
		}
		else if (type == Button.MoveForward)
		{
			MoveForwardButton();
		}
		return true;
	}

	public override bool OnTouchUp(Vector2 point)
	{
		return Release();
	}

	public override bool OnTouchMove(Vector2 point)
	{
		return true;
	}

	public override bool OnTouchExit(Vector2 point)
	{
		return Release();
	}

	private bool Release()
	{
		ButtonUp();
		PlaygroundController.Instance.player.isForcingUp = false;
		OnButtonUp();
		return true;
	}
}
