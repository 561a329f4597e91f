/*
 * Builds the scene, runs one first frame, then reads commands until quit or end of input. Run
 * handles each command by stepping whole frames, sending touches, back presses, messages or pause
 * changes. Status reads the Playground root's controllers and prefs for the line printed after
 * every command that succeeds. Touch gives each touched name a finger id that it keeps for the
 * whole session.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Does the engine's part, as no engine is here: builds the scene, runs the frame loop and takes typed
/// commands from standard input, one a line, answering each with a status line.
/// </summary>
public static class Program
{
	/// <summary>
	/// One frame of game time at 60 frames a second; "frames 60" advances one second.
	/// </summary>
	public const float FRAME = 1f / 60f;

	// One finger for each touched name.
	private static readonly Dictionary<string, int> fingers = new Dictionary<string, int>();

	public static void Main(string[] args)
	{
		// Set before Start, so any prefs read during the first frame come from this file next to
		// the program.
		PlayerPrefs.path = Path.Combine(AppContext.BaseDirectory, "game.prefs");
		Start();
		Console.WriteLine(Status());
		string line;
		// End of input stops the loop just as quit does; spaces around quit are ignored.
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			try
			{
				string shown = Run(line);
				if (shown != null)
				{
					Console.WriteLine(shown);
				}
				Console.WriteLine(Status());
			}
			catch (Exception e)
			{
				// A bad command, such as an unknown word, a missing argument or an unknown name,
				// prints its message and no status line. Frames it already ran are not undone.
				Console.WriteLine("error: " + e.Message);
			}
		}
		Engine.ApplicationQuit();
	}

	/// <summary>Builds the scene and runs the first frame, in which the game starts.</summary>
	public static void Start()
	{
		Scene.Build();
		Engine.Step(FRAME);
	}

	/// <summary>Runs one command; returns what show shows, else null.</summary>
	public static string Run(string line)
	{
		// A null separator array splits on any whitespace, and RemoveEmptyEntries drops runs of
		// spaces, so a blank line gives zero words.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		switch (words.Length == 0 ? "" : words[0])
		{
			case "":
				return null;
			case "frames":
				// A missing or non-numeric count throws here, and Main reports it.
				Frames(int.Parse(words[1], CultureInfo.InvariantCulture));
				return null;
			case "down":
				Touch(words[1], TouchPhase.Began);
				return null;
			case "up":
				Touch(words[1], TouchPhase.Ended);
				return null;
			// Touch only queues input for the next frame, so tap spends one frame on the press and
			// one on the release.
			case "tap":
				Touch(words[1], TouchPhase.Began);
				Frames(1);
				Touch(words[1], TouchPhase.Ended);
				Frames(1);
				return null;
			case "back":
				Engine.PressBack();
				Frames(1);
				return null;
			case "place":
				Scene.objects[words[1]].transform.position = new Vector3(float.Parse(words[2], CultureInfo.InvariantCulture),
					float.Parse(words[3], CultureInfo.InvariantCulture), 0f);
				return null;
			case "event":
				Scene.objects[words[1]].SendMessage(words[2]);
				return null;
			case "show":
				return Show(Scene.objects[words[1]]);
			case "pause":
			case "resume":
				// Pause and resume share one call; the flag is true only for pause.
				Engine.ApplicationPause(words[0] == "pause");
				return null;
			default:
				throw new ArgumentException("unknown command " + words[0]);
		}
	}

	public static string Status()
	{
		// The Playground root is read even while the menu shows; layout is reported from whether
		// that root is active.
		GameObject root = Scene.objects["Playground"];
		PlaygroundController playground = root.GetComponent<PlaygroundController>();
		ScoreController score = root.GetComponent<ScoreController>();
		// The score is shown as on screen, a tenth of score truncated: 1234.5 prints as 123.
		return string.Format(CultureInfo.InvariantCulture,
			"layout={0} state={1} score={2} diamonds={3} gas={4:F2} y={5:F2} speed={6:0.##} price={7} music={8} sounds={9} tips={10}",
			root.activeSelf ? "Playground" : "Menu", playground.gameState, (int)(score.score * 0.1f), score.diamonds, score.gasAmount,
			playground.player.transform.position.y, playground.speed, playground.gasPrise, AudioController.IsMusicEnabled() ? "on" : "off",
			AudioController.IsSoundsEnabled() ? "on" : "off", PlayerPrefs.GetInt("ShowTips"));
	}

	private static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Step(FRAME);
		}
	}

	/// <summary>A touch on the centre of the named object's collider, for the next frame.</summary>
	private static void Touch(string name, TouchPhase phase)
	{
		GameObject target = Scene.objects[name];
		Collider2D collider = target.GetComponent<Collider2D>();
		// The collider offset is added as it is, with no scaling or rotation by the object's
		// transform.
		Vector3 point = target.transform.position + (collider == null ? Vector3.zero : (Vector3)collider.offset);
		if (!fingers.ContainsKey(name))
		{
			// A new name takes the next id: the first name touched is finger 0, the second 1, and
			// so on. Ids are never freed, so a down and a later up on one name share a finger, and
			// two names can be held at once.
			fingers[name] = fingers.Count;
		}
		Engine.Touch(fingers[name], Camera.main.WorldToScreenPoint(point), phase);
	}

	private static string Show(GameObject shown)
	{
		string text = string.Format(CultureInfo.InvariantCulture, "{0} active={1} position={2} scale={3:0.##}", shown.name,
			shown.activeInHierarchy, (Vector2)shown.transform.position, shown.transform.localScale.x);
		TextMesh mesh = shown.GetComponent<TextMesh>();
		SpriteRenderer sprite = shown.GetComponent<SpriteRenderer>();
		SkeletonAnimation skeleton = shown.GetComponent<SkeletonAnimation>();
		if (mesh != null)
		{
			text += " text=\"" + mesh.text + "\"";
		}
		if (sprite != null && sprite.sprite != null)
		{
			text += " sprite=" + sprite.sprite.name;
		}
		// Only track 0 is reported, and nothing is added when no animation is playing on it.
		if (skeleton != null && skeleton.state.GetCurrent(0) != null)
		{
			text += " animation=" + skeleton.state.GetCurrent(0).Animation.Name;
		}
		return text;
	}
}
