using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps static state (Instance fields, AudioController, PlayerPrefs, the engine's scene).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene, clock and settings, and drives the game with the example
/// host's commands, as a player does.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		Engine.Reset();
		PlayerPrefs.path = Path.Combine(AppContext.BaseDirectory, "tests.prefs");
		// AudioController's settings outlive a scene, as they would a restart's defaults: set them back.
		AudioController.Init();
		AudioController.SetSoundsVolume();
		AudioController.SetMusicVolume();
		AudioController.EnableSounds(true);
		AudioController.EnableMusic(true);
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("ShowTips", 0);
	}

	protected static PlaygroundController Playground { get { return PlaygroundController.Instance; } }

	protected static PlayerController Player { get { return PlayerController.Instance; } }

	protected static ScoreController Score { get { return ScoreController.Instance; } }

	protected static GameObject Find(string name)
	{
		return Scene.objects[name];
	}

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Program.Run(command);
		}
	}

	/// <summary>What the game printed while the commands ran.</summary>
	protected static string Output(params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Run(commands);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>Starts the program, taps Play and lets the balloon come down on the water.</summary>
	protected static void PlayOnWater()
	{
		Program.Start();
		Run("tap Play", "frames 120");
		Assert.True(Player.isHasTouchedWater);
	}

	/// <summary>Scrolls the world until the item is level with the player, as flying there would.</summary>
	protected static void Bring(Transform item)
	{
		Transform world = Playground.activeSellsGroup;
		world.position = world.position + Vector3.left * (item.position.x - Player.collector.position.x);
	}

	protected static CellController ActiveCell(Func<CellController, bool> match)
	{
		return Playground.activeCells.First(match);
	}

	/// <summary>The bees come at the player and fly off again: one bite, 40 of the gas.</summary>
	protected static void BeeBite()
	{
		Run("place Bees 0 " + Player.transform.position.y.ToString(System.Globalization.CultureInfo.InvariantCulture), "frames 2", "place Bees 18 0", "frames 2");
	}

	/// <summary>Out of gas on the water: the round ends and the buying menu opens.</summary>
	protected static void EndRound()
	{
		PlayOnWater();
		BeeBite();
		BeeBite();
		BeeBite();
		Run("frames 30");
		Assert.Equal(PlaygroundController.GameState.Buying, Playground.gameState);
	}
}
