/*
 * Checks the edge cases behind the jobs: buying with too few diamonds, keeping the best score,
 * when a round may end, gas cans, beast attacks, the music volume and where touches go. CansOut
 * counts the gas cans standing in both active and pooled cells.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests : GameTest
{
	private static int CansOut()
	{
		return Playground.activeCells.Concat(Playground.cells).Count(cell => cell.isGasActive);
	}

	[Fact]
	public void BuyIsDisabledAndThePriceRedWhenDiamondsAreShort()
	{
		EndRound();
		// The constructor cleared the diamonds, so after one round they are below the price.
		Assert.True(Score.diamonds < Playground.gasPrise);
		Assert.False(Playground.buyButon.collider.enabled);
		Assert.Equal("Buy_down", Find("Buy").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(Color.red, Find("GasPrise").GetComponent<TextMesh>().color);
		// While Buy is disabled, tapping it leaves the game in Buying.
		Run("frames 20", "tap Buy");
		Assert.Equal(PlaygroundController.GameState.Buying, Playground.gameState);
	}

	[Fact]
	public void BestScoreIsKeptWhenNotBeaten()
	{
		PlayerPrefs.SetInt("Best", 99999);
		EndRound();
		Assert.Equal("99999", Find("Best").GetComponent<TextMesh>().text);
		Assert.Equal(99999, PlayerPrefs.GetInt("Best"));
	}

	[Fact]
	public void RoundEndsOnlyOnceDownOnTheWater()
	{
		PlayOnWater();
		// The balloon is lifted first, so the tank empties in the air. The round ends only once it
		// has come down on the water.
		Run("down MoveUp", "frames 40", "up MoveUp");
		BeeBite();
		BeeBite();
		BeeBite();
		Assert.Equal(0f, Score.gasAmount);
		Assert.False(Player.isHasTouchedWater);
		Assert.Equal(PlaygroundController.GameState.Playing, Playground.gameState);
		Run("frames 200");
		Assert.Equal(PlaygroundController.GameState.Buying, Playground.gameState);
	}

	[Fact]
	public void OneGasCanIsAskedForEachShortage()
	{
		PlayOnWater();
		BeeBite();
		BeeBite();
		Run("frames 30");
		Assert.Equal(1, CansOut());
		CellController cell = Playground.activeCells.First(c => c.isGasActive);
		Bring(cell.gasTransform);
		// The can's gas arrives 0.2 s after it is taken; no other can is asked for meanwhile.
		Run("frames 6");
		Assert.True(Score.gasAmount < 0.4f);
		Assert.False(Score.isGasNeeded);
		Assert.Equal(0, CansOut());
		Run("frames 10");
		Assert.Equal(1f, Score.gasAmount);
		BeeBite();
		BeeBite();
		Assert.Equal(1, CansOut());
	}

	[Fact]
	public void BeastAttacksOncePerSpawn()
	{
		PlayOnWater();
		Transform body = Find("SharkBody").transform;
		Run("place Shark 0.5 -6", "frames 80");
		Assert.True(Playground.Shark.isHasAttacked);
		// Local y 0 is where the body ends after an attack. A shark sent away and brought back in
		// the same spawn does not attack again, but a new round does.
		Assert.Equal(0f, body.localPosition.y, 3);
		Run("place Shark 18 -6", "frames 2", "place Shark 0.5 -6", "frames 20");
		Assert.Equal(0f, body.localPosition.y, 3);
		Run("back", "tap Play", "frames 1");
		Assert.False(Playground.Shark.isHasAttacked);
		Run("place Shark 0.5 -4", "frames 10");
		Assert.True(Playground.Shark.isHasAttacked);
	}

	[Fact]
	public void DisabledMusicKeepsItsVolumeAndRestoresIt()
	{
		PlayOnWater();
		AudioController.SetMusicVolume(0.5f);
		Run("tap OpenPause", "tap Music");
		Assert.Equal(0f, GameManager.Instance.musikAudioSource.volume);
		// While the music is off, its volume is kept as 0.5 in PlayerPrefs and comes back when it
		// is turned on.
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("music_volume"));
		Run("tap Music");
		Assert.Equal(0.5f, GameManager.Instance.musikAudioSource.volume);
	}

	[Fact]
	public void BackPressedInTheMenuDoesNotEndTheNextRound()
	{
		Program.Start();
		Run("back", "tap Play", "frames 5");
		Assert.True(Find("Playground").activeSelf);
		Assert.Equal(PlaygroundController.GameState.Playing, Playground.gameState);
	}

	[Fact]
	public void TouchesGoToTheFocusedButtonAloneAndNoAttackWhilePaused()
	{
		PlayOnWater();
		SkeletonAnimation basket = Find("Basket").GetComponent<SkeletonAnimation>();
		// Holding OpenPause keeps a tap on the field from swinging the paddle, and no swing
		// happens while paused.
		Run("down OpenPause", "frames 1", "tap Field");
		Assert.NotEqual("Attack", basket.state.GetCurrent(0).Animation.Name);
		Run("tap OpenPause");
		Assert.Equal(PlaygroundController.GameState.Paused, Playground.gameState);
		Run("tap Field");
		Assert.NotEqual("Attack", basket.state.GetCurrent(0).Animation.Name);
	}
}
