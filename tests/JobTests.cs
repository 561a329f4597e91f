/*
 * Drives the example scene through the command strings that Program.Run takes (tap, down and up on
 * a named button, frames, place, event, back, pause and resume) and checks controllers, scene
 * objects, audio sources, PlayerPrefs and console text afterwards. The GameTest constructor gives
 * each test a fresh engine, cleared settings and tips turned off. Program.Start has to come before
 * any command, and tapping Play has to come before the gameplay checks, because the controllers
 * reached through Playground, Player and Score are read from their Instance fields.
 */
using Spine.Unity;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, played through the example's scene.</summary>
public class JobTests : GameTest
{
	/// <summary>
	/// Gives the name of the animation now playing on track 0 of the object's SkeletonAnimation. It
	/// throws if nothing is playing on that track, because GetCurrent then returns null.
	/// </summary>
	private static string Animation(string name)
	{
		return Find(name).GetComponent<SkeletonAnimation>().state.GetCurrent(0).Animation.Name;
	}

	[Fact]
	public void StartLoadsTheSoundSettingsAndShowsTheMenu()
	{
		// Writing the setting before Program.Start means the assertion below holds only if
		// start-up reads PlayerPrefs, rather than keeping the defaults that the GameTest
		// constructor set.
		PlayerPrefs.SetInt("music_enabled", 0);
		Program.Start();
		Assert.False(AudioController.IsMusicEnabled());
		Assert.True(Find("MainMenu").activeSelf);
		Assert.False(Find("Playground").activeSelf);
		// The Play button's sprite is checked only after one frame has run.
		Run("frames 1");
		Assert.Equal("Play_up", Find("Play").GetComponent<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void PlayOpensThePlayground()
	{
		Program.Start();
		// Output captures the console, so the ad text printed by tapping Play can be matched
		// below.
		string output = Output("tap Play");
		Assert.False(Find("MainMenu").activeSelf);
		Assert.Equal(PlaygroundController.GameState.Playing, Playground.gameState);
		Assert.Equal(4, Playground.activeCells.Count);
		Assert.All(Playground.activeCells, cell => Assert.True(cell.gameObject.activeInHierarchy));
		// Right after the tap there are four active cells and exactly one cell waiting in the
		// pool.
		Assert.Single(Playground.cells);
		Assert.True(Playground.Shark.gameObject.activeSelf && Playground.Bird.gameObject.activeSelf && Playground.Bee.gameObject.activeSelf);
		Assert.True(GameManager.Instance.musikAudioSource.isPlaying);
		Assert.Equal("MenuMusic", GameManager.Instance.musikAudioSource.clip.name);
		Assert.Equal("0", Find("ScoreText").GetComponent<TextMesh>().text);
		Assert.Contains("banner", output);
	}

	[Fact]
	public void FlyingScrollsTheWorldRecyclesCellsAndWrapsBackgrounds()
	{
		Program.Start();
		Run("tap Play");
		// The first active cell and the single pooled cell are kept here, so that after scrolling
		// the test can show the first was dropped and the second reused.
		CellController startCell = Playground.activeCells[0];
		CellController pooled = Playground.cells[0];
		// Above the rocks the world runs at full speed.
		Run("down MoveUp", "frames 480");
		Assert.True(int.Parse(Find("ScoreText").GetComponent<TextMesh>().text) >= 40);
		Assert.DoesNotContain(startCell, Playground.activeCells);
		Assert.Equal(4, Playground.activeCells.Count);
		Assert.Same(pooled, Playground.activeCells[3]);
		// The reused cell sits as the last of the four, and its x matches the edge of the cell
		// before it to three decimals.
		Assert.Equal(Playground.activeCells[2].edge.position.x, pooled.transform.position.x, 3);
		float left = GetScreen.left;
		// The grass and the water lie within 4 units left of the screen's left edge, so they were
		// wrapped round rather than scrolled away.
		Assert.InRange(Playground.grass.transform.position.x, left - 4f, left);
		Assert.InRange(Playground.water.position.x, left - 4f, left);
	}

	[Fact]
	public void BurnerLiftsTheBalloonWhileHeld()
	{
		PlayOnWater();
		float y = Player.transform.position.y;
		Run("down MoveUp", "frames 60");
		Assert.True(Player.transform.position.y > y + 1f);
		Assert.Equal("Expand", Animation("Balloon"));
		Assert.True(Find("Flame").activeSelf);
		Assert.True(GameManager.Instance.fireAudioSource.isPlaying);
		// A gasAmount of 1 is a full tank, so any burner use leaves it below 1.
		Assert.True(Score.gasAmount < 1f);
		Run("up MoveUp", "frames 1");
		Assert.False(Find("Flame").activeSelf);
		Assert.Equal("Shrink", Animation("Balloon"));
	}

	[Fact]
	public void PropellerSpeedsUpWhileHeldAndSlowsDownOnRelease()
	{
		Program.Start();
		// MoveUp stays held the whole time. Only MoveForward is released, so the drop from 4 to 2
		// comes from the propeller alone.
		Run("tap Play", "down MoveUp", "frames 60", "down MoveForward", "frames 30");
		Assert.Equal(4f, Playground.speed);
		Assert.True(Player.thisRigidBody.rotation > 0f);
		Run("up MoveForward", "frames 1");
		Assert.Equal(2f, Playground.speed);
	}

	[Fact]
	public void TouchOnThePlayfieldSwingsThePaddle()
	{
		Program.Start();
		Run("tap Play", "frames 10", "tap Field");
		Assert.Equal("Attack", Animation("Basket"));
		Assert.True(Player.paddleCollider.enabled);
		Assert.True(GameManager.Instance.playerAttackAudioSource.isPlaying);
		// Once the swing is over, still in the air, the paddle is put away and the dog swings again.
		Run("frames 60");
		Assert.False(Player.isHasTouchedWater);
		Assert.Equal("Idle", Animation("Basket"));
		Assert.False(Player.paddleCollider.enabled);
		Run("tap Field");
		Assert.Equal("Attack", Animation("Basket"));
	}

	[Fact]
	public void ObstaclesSlowTheWorldFlagTheCollisionAndHoldTheBalloon()
	{
		PlayOnWater();
		GameObject rock = ActiveCell(cell => cell.elements.Count > 0).elements[0];
		// Bring lines the rock up with the player. Shifting the world 3 units right then leaves
		// the rock just ahead, where the right-hand ray sees it and the world's acceleration falls
		// below 0.5.
		Bring(rock.transform);
		Playground.activeSellsGroup.position += Vector3.right * 3f;
		Run("frames 60");
		Assert.True(Player.isAnObsticalOnTheRight);
		Assert.True(Playground.acceleration < 0.5f);
		Bring(rock.transform);
		Run("frames 2");
		Assert.True(Player.isCollided);
		// Just over the rock's top, the ground ray finds it.
		Player.transform.position = new Vector3(0f, -1.3f, 0f);
		Run("frames 2");
		Assert.True(Player.isGrounded);
		Assert.Equal(0f, Player.thisRigidBody.gravityScale);
		// A rock ahead whose underside hangs between the first ray and the lower ones is seen too.
		Player.transform.position = new Vector3(0f, 2f, 0f);
		Run("frames 1");
		Vector3 ray = Player.lineCastObstical1Start.position;
		// This puts the rock 1.5 units ahead of the first ray's start and 1.38 units above it.
		rock.transform.position = new Vector3(ray.x + 1.5f, ray.y + 1.38f, 0f);
		Run("frames 1");
		Assert.True(Player.isAnObsticalOnTheRight);
	}

	[Fact]
	public void BalloonComingDownOnARockPastTheRaysStartStopsTheWorldAndMovesOnOnceClear()
	{
		Program.Start();
		// Two short burner bursts lift the balloon, so that it later comes down on a rock. After
		// each later step the world's x must not become NaN and the score must not fall. In the
		// last 120 frames the score has to rise, which shows the world moving again.
		Run("tap Play", "down MoveUp", "frames 10", "up MoveUp", "down MoveUp", "frames 20", "up MoveUp");
		float score = Score.score;
		foreach (string command in new[] { "frames 300", "down MoveUp", "frames 90", "up MoveUp" })
		{
			Run(command);
			Assert.False(float.IsNaN(Playground.activeSellsGroup.position.x));
			Assert.True(Score.score >= score);
			score = Score.score;
		}
		Run("frames 120");
		Assert.True(Score.score > score);
	}

	[Fact]
	public void WaterStartsPaddlingAndLiftingOffEndsIt()
	{
		PlayOnWater();
		Assert.True(Find("Ripples").activeSelf);
		Assert.Equal("PaddleOut", Animation("Basket"));
		Assert.True(GameManager.Instance.wavesAudioSource.isPlaying);
		Assert.Equal("waterSplash", GameManager.Instance.waterSplashAudioSource.clip.name);
		Run("down MoveUp", "frames 40");
		Assert.False(Player.isHasTouchedWater);
		Assert.False(Find("Ripples").activeSelf);
		Assert.Equal("PaddleIn", Animation("Basket"));
		Assert.False(GameManager.Instance.wavesAudioSource.isPlaying);
	}

	[Fact]
	public void StarInReachFliesToThePlayerAndAddsADiamond()
	{
		Program.Start();
		Run("tap Play");
		// The first star of the first active cell starts in reach of the player.
		SkeletonAnimation star = Playground.activeCells[0].stars[0];
		Run("frames 60");
		Assert.False(star.gameObject.activeSelf);
		Assert.True(Score.diamonds > 0);
		// Each diamond is written to PlayerPrefs at once and shown in DiamondsText.
		Assert.Equal(Score.diamonds, PlayerPrefs.GetInt("Diamonds"));
		Assert.Equal(Score.diamonds.ToString(), Find("DiamondsText").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void LowGasPutsACanTwoCellsAheadAndTakingItRefills()
	{
		PlayOnWater();
		BeeBite();
		BeeBite();
		// Each bite takes 0.4 of the tank, so two bites leave about 0.2, below the 0.4 mark.
		Assert.True(Score.gasAmount < 0.4f);
		// With four active cells, Count - 2 is index 2: the second cell ahead of the first.
		CellController cell = Playground.activeCells[Playground.activeCells.Count - 2];
		Assert.True(cell.isGasActive && cell.gas.activeSelf);
		Bring(cell.gasTransform);
		Run("frames 20");
		Assert.Equal(1f, Score.gasAmount);
		Assert.False(cell.gas.activeSelf);
	}

	[Fact]
	public void MagnetWidensTheReachFor15Seconds()
	{
		Program.Start();
		Run("tap Play");
		CellController cell = ActiveCell(c => c.magnet != null);
		// Moving the magnet onto the collector makes the player take it within one frame.
		cell.magnet.transform.position = Player.collector.position;
		Run("frames 1");
		Assert.Equal(PlaygroundController.MAGNET_FEAT_DIST, Playground.minFeatDist);
		Assert.True(Player.magnet.activeSelf);
		// After 881 frames the wide reach still holds, and after 911 it has ended. The magnet then
		// goes back, active, under its own cell's placeholder.
		Run("frames 880");
		Assert.Equal(PlaygroundController.MAGNET_FEAT_DIST, Playground.minFeatDist);
		Run("frames 30");
		Assert.Equal(PlaygroundController.MIN_FEAT_DIST, Playground.minFeatDist);
		Assert.False(Player.magnet.activeSelf);
		Assert.True(cell.isMagnetActive && cell.magnet.activeSelf);
		Assert.Same(cell.magnetPlaceholder, cell.magnet.transform.parent);
	}

	[Fact]
	public void PortalsShrinkAndCarryThePlayerToTheOutPortal()
	{
		PlayOnWater();
		CellController cell = ActiveCell(c => c.portalsIn.Count > 0);
		Bring(cell.portalsIn[0].transform);
		Run("frames 10");
		Assert.True(Player.isInPortal);
		Assert.True(Player.transform.localScale.x < 0.1f);
		float top = Player.transform.position.y;
		// The highest y over the next 60 frames is tracked frame by frame. It must reach the
		// out-portal's y to one decimal place.
		for (int i = 0; i < 60; i++)
		{
			Run("frames 1");
			top = Mathf.Max(top, Player.transform.position.y);
		}
		Assert.Equal(cell.portalsOut[0].transform.position.y, top, 1);
		Assert.False(Player.isInPortal);
		Assert.Equal(PlaygroundController.PlayerSourceScale.x, Player.transform.localScale.x, 3);
	}

	[Fact]
	public void BeastsBiteAndDieUnderThePaddle()
	{
		PlayOnWater();
		// A shark placed at (0.5, -6) below the balloon attacks and bites. One bite leaves exactly
		// 0.5 of the gas.
		Run("place Shark 0.5 -6", "frames 40");
		Assert.True(Playground.Shark.isHasAttacked && Playground.Shark.isHasBitten);
		Assert.Equal(0.5f, Score.gasAmount, 3);
		Assert.True(GameManager.Instance.fightAudioSource.isPlaying);
		// The bird is placed next to the basket, so the paddle swing hits it.
		Run("place Bird 1.5 -4.3", "frames 2", "tap Field");
		Assert.True(Playground.Bird.isHasBeenHit);
		Assert.Equal("Die", Animation("BirdBody"));
		Assert.True(GameManager.Instance.punchAudioSource.isPlaying);
		Run("frames 60");
		Assert.True(Find("BirdBody").transform.position.y < GetScreen.bottom);
		Assert.True(Find("BirdSplash").activeSelf);
		// The clip's events: the bird spawns again and attacks again; the bees buzz.
		Run("place Bird 16 3", "event Bird Refresh");
		Assert.True(Find("BirdBody").activeSelf && Playground.Bird.collider2D.enabled && !Playground.Bird.isHasBeenHit);
		Assert.Equal(-0.3f, Find("BirdBody").transform.localPosition.y, 3);
		Run("place Bird 1.5 -3", "frames 2");
		Assert.Equal("Attack", Animation("BirdBody"));
		Run("event Bees BeeSound");
		Assert.Equal("bees", GameManager.Instance.BeesAudioSource.clip.name);
		Assert.True(GameManager.Instance.BeesAudioSource.isPlaying);
	}

	[Fact]
	public void PauseStopsTheGameAndResumes()
	{
		PlayOnWater();
		Run("tap OpenPause", "frames 20");
		Assert.Equal(PlaygroundController.GameState.Paused, Playground.gameState);
		Assert.Equal(0f, Time.timeScale);
		// The open pause panel sits at the screen's left plus the panel's offset plus 5.2, and
		// closing slides it back by those 5.2 units.
		float shown = GetScreen.left + Playground.pausePannel.offset + 5.2f;
		Assert.Equal(shown, Find("PausePanel").transform.position.x, 3);
		float score = Score.score;
		// With timeScale at 0, frames run but the score does not change.
		Run("frames 20");
		Assert.Equal(score, Score.score);
		Run("tap ClosePause", "frames 20");
		Assert.Equal(PlaygroundController.GameState.Playing, Playground.gameState);
		Assert.Equal(shown - 5.2f, Find("PausePanel").transform.position.x, 3);
		Assert.True(Score.score > score);
	}

	[Fact]
	public void TipsShowEveryTwoSecondsAndTheButtonTurnsThemOff()
	{
		// Clearing PlayerPrefs drops the ShowTips 0 set by the GameTest constructor, so tips come
		// up. The first tip pauses the game until it is closed.
		PlayerPrefs.DeleteAll();
		Program.Start();
		Run("tap Play", "frames 130");
		Assert.True(Find("Tip1").activeInHierarchy);
		Assert.Equal(PlaygroundController.GameState.Paused, Playground.gameState);
		Run("tap CloseTutorial");
		Assert.False(Find("Tutorial").activeSelf);
		Assert.Equal(PlaygroundController.GameState.Playing, Playground.gameState);
		Run("frames 130");
		Assert.True(Find("Tip2").activeInHierarchy);
		// Each tap on ShowTips flips the stored value between 0 and 1 and swaps the button's
		// sprite.
		Run("tap ShowTips");
		Assert.Equal(0, PlayerPrefs.GetInt("ShowTips"));
		Assert.Equal("ShowTips_off", Find("ShowTips").GetComponent<SpriteRenderer>().sprite.name);
		Run("tap ShowTips");
		Assert.Equal(1, PlayerPrefs.GetInt("ShowTips"));
	}

	[Fact]
	public void RoundEndsOutOfGasAndBuyingRefillsAndResumes()
	{
		// 120 diamonds are stored before the round, enough for the first price of 50.
		PlayerPrefs.SetInt("Diamonds", 120);
		EndRound();
		Run("frames 30");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1f, Playground.buyingMenu.transform.localScale.x, 3);
		// The score shown is a tenth of the score, cut to an int: a score of 437.6 shows as 43.
		// The same number is stored as Best.
		int shownScore = (int)(Score.score * 0.1f);
		int diamonds = Score.diamonds;
		Assert.Equal(diamonds.ToString(), Find("BuyingMenuScores").GetComponent<TextMesh>().text);
		Assert.Equal("50", Find("GasPrise").GetComponent<TextMesh>().text);
		Assert.Equal(Color.white, Find("GasPrise").GetComponent<TextMesh>().color);
		Assert.Equal(shownScore.ToString(), Find("HighScore").GetComponent<TextMesh>().text);
		Assert.Equal(shownScore, PlayerPrefs.GetInt("Best"));
		Assert.True(Playground.buyButon.collider.enabled);
		Run("tap Buy", "frames 1");
		// Buying takes 50 diamonds, fills the tank, restarts time and doubles the price to 100.
		Assert.Equal(diamonds - 50, Score.diamonds);
		Assert.Equal(1f, Score.gasAmount);
		Assert.Equal(PlaygroundController.GameState.Playing, Playground.gameState);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(100, Playground.gasPrise);
	}

	[Fact]
	public void MenuButtonAndBackKeyReturnToTheMenuAndPlayStartsANewRound()
	{
		EndRound();
		Run("frames 30", "tap Menu");
		Assert.True(Find("MainMenu").activeSelf);
		Assert.False(Find("Playground").activeSelf);
		// Going back to the menu empties the active cells. A new round starts with a full tank, a
		// score under 10 and four cells again.
		Assert.Empty(Playground.activeCells);
		Run("tap Play", "frames 1");
		Assert.Equal(PlaygroundController.GameState.Playing, Playground.gameState);
		Assert.Equal(1f, Score.gasAmount);
		Assert.True(Score.score < 10f);
		Assert.Equal(4, Playground.activeCells.Count);
		// The back key works during a round as well.
		Run("back");
		Assert.True(Find("MainMenu").activeSelf);
		Assert.False(Find("Playground").activeSelf);
	}

	[Fact]
	public void SoundAndMusicButtonsTurnTheChannelsOffAndOn()
	{
		PlayOnWater();
		// Both buttons are tapped inside the pause panel. Music off is stored as music_enabled 0
		// and sets the volume to 0, while turning sounds off mutes the waves.
		Run("tap OpenPause", "tap Sounds", "tap Music");
		Assert.False(AudioController.IsSoundsEnabled());
		Assert.Equal(0, PlayerPrefs.GetInt("music_enabled"));
		Assert.Equal(0f, GameManager.Instance.wavesAudioSource.volume);
		Assert.Equal(0f, GameManager.Instance.musikAudioSource.volume);
		Assert.Equal("Music_off", Find("Music").GetComponent<SpriteRenderer>().sprite.name);
		Run("tap Music");
		Assert.Equal(1f, GameManager.Instance.musikAudioSource.volume);
		Assert.Equal("Music_on", Find("Music").GetComponent<SpriteRenderer>().sprite.name);
		// The splash is over by now: resuming goes on with what was playing and does not replay it.
		Run("tap Sounds", "frames 60", "pause");
		Assert.False(GameManager.Instance.musikAudioSource.isPlaying);
		Run("resume");
		Assert.True(GameManager.Instance.musikAudioSource.isPlaying);
		Assert.True(GameManager.Instance.wavesAudioSource.isPlaying);
		Assert.False(GameManager.Instance.waterSplashAudioSource.isPlaying);
		// Quitting the application stops the music.
		Engine.ApplicationQuit();
		Assert.False(GameManager.Instance.musikAudioSource.isPlaying);
	}

	[Fact]
	public void RateAndMoreGamesOpenTheirOwnLinks()
	{
		Program.Start();
		// MoreGames opens a market search, and Rate opens some other URL.
		Assert.Contains("OpenURL: market://search?q=pub:ExampleStudio", Output("tap MoreGames"));
		string rate = Output("tap Rate");
		Assert.Contains("OpenURL:", rate);
		Assert.DoesNotContain("market://search", rate);
	}

	[Fact]
	public void PurchaseAsksBillingAndIsNotPaid()
	{
		Program.Start();
		string output = Output("tap Purchase");
		// Tapping Purchase prints the billing request and then a not-purchased result.
		Assert.Contains("purchase of admob", output);
		Assert.Contains("not purchased", output);
	}

	[Fact]
	public void FaceTargetTurnsAndFeatFliesToThePlayerInReach()
	{
		GameObject target = new GameObject("Target");
		FaceToPosition face = new GameObject("Face").AddComponent<FaceToPosition>();
		face.target = target.transform;
		target.transform.position = new Vector3(1f, 1f, 0f);
		face.faceTarget();
		// The target is at 45 degrees from the face, which stays where it was created. The face
		// must end at 135 degrees, a quarter turn further.
		Assert.Equal(135f, face.transform.eulerAngles.z, 3);

		Program.Start();
		Run("tap Play");
		FeatController feat = new GameObject("Feat").AddComponent<FeatController>();
		feat.isActive = true;
		feat.transform.position = Player.transform.position + Vector3.right * 3f;
		// Three units away the feat stays active, out of reach. One unit away, process turns it
		// off, and within 30 frames it has flown to the player's x.
		feat.process();
		Assert.True(feat.isActive);
		feat.transform.position = Player.transform.position + Vector3.right;
		feat.process();
		Assert.False(feat.isActive);
		Run("frames 30");
		Assert.Equal(Player.transform.position.x, feat.transform.position.x, 3);
	}
}
