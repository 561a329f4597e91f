/*
 * Makes the whole scene in code and records every object by name in objects, which Program looks
 * up. Build clears the registry and names layers 0 and 8. It then makes the camera, the Prefabs
 * holder, the MainMenu root, the Playground with its GUI, player, beasts and cell templates, and
 * finally GameManager. Only the camera and the manager are activated here; MainMenu and Playground
 * wait for GameManager's layout switch, and Prefabs is never activated. The helpers below all go
 * through Make, so every name must be unique.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Builds the game's scene in code, as loading the Unity scene would: each root is built inactive and
/// activated once its objects and fields are set. Art and sound are blank placeholders.
/// </summary>
public static class Scene
{
	// Every object by its name, unique in the scene.
	public static readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

	/// <summary>
	/// A single clip, made in Build before any Button call, is shared by every button.
	/// </summary>
	private static AudioClip click;

	public static void Build()
	{
		// Clearing lets Build run again; objects from an earlier build only leave the registry and
		// are not destroyed.
		objects.Clear();
		LayerMask.layerNames[0] = "Default";
		// The Rock template below is put on layer 8, so code that looks up the layer named ground
		// finds it.
		LayerMask.layerNames[8] = "ground";
		click = new AudioClip("click", 0.2f);

		GameObject camera = Make("Main Camera", null, 0f, 0f);
		camera.transform.position = new Vector3(0f, 0f, -10f);
		// orthographicSize 5 gives a view 10 high, from y -5 to 5. At a 16:9 aspect it is 17.78
		// wide, from x -8.89 to 8.89, the sizes the backgrounds and the Field trigger use.
		camera.AddComponent<Camera>().orthographicSize = 5f;
		camera.SetActive(true);

		GameObject prefabs = Make("Prefabs", null, 0f, 0f);
		// MainMenu stays inactive until LayoutTransition(Menu), run from GameManager.Start,
		// activates it.
		GameObject menuObject = Make("MainMenu", null, 0f, 0f);
		BaseController menu = menuObject.AddComponent<BaseController>();
		// self is the object LayoutTransition activates and deactivates for this layout.
		menu.self = menuObject;
		Button("Play", menuObject, 0f, 0.5f, ButtonController.Button.Play);
		Button("Rate", menuObject, -3f, -2.5f, ButtonController.Button.Rate);
		Button("MoreGames", menuObject, 0f, -2.5f, ButtonController.Button.MoreGames);
		Button("Purchase", menuObject, 3f, -2.5f, ButtonController.Button.Purchase);

		GameObject playground = BuildPlayground(prefabs);

		GameObject managerObject = Make("GameManager", null, 0f, 0f);
		GameManager manager = managerObject.AddComponent<GameManager>();
		// The order must follow GameManager.Scenes, index 0 Menu and 1 Playground, because
		// LayoutTransition indexes this array by (int)scene.
		manager.layouts = new BaseController[] { menu, playground.GetComponent<PlaygroundController>() };
		// Thirteen separate sources, one for each field, all on the manager object.
		manager.musikAudioSource = managerObject.AddComponent<AudioSource>();
		manager.propellerAudioSource = managerObject.AddComponent<AudioSource>();
		manager.fireAudioSource = managerObject.AddComponent<AudioSource>();
		manager.wavesAudioSource = managerObject.AddComponent<AudioSource>();
		manager.waterSplashAudioSource = managerObject.AddComponent<AudioSource>();
		manager.pointAudoiSource = managerObject.AddComponent<AudioSource>();
		manager.Portal = managerObject.AddComponent<AudioSource>();
		manager.fightAudioSource = managerObject.AddComponent<AudioSource>();
		manager.playerAttackAudioSource = managerObject.AddComponent<AudioSource>();
		manager.punchAudioSource = managerObject.AddComponent<AudioSource>();
		manager.SharkAudioSource = managerObject.AddComponent<AudioSource>();
		manager.BirdAudioSource = managerObject.AddComponent<AudioSource>();
		manager.BeesAudioSource = managerObject.AddComponent<AudioSource>();
		// InputManager's Awake, which sets Instance, runs only once the manager is activated at
		// the end.
		managerObject.AddComponent<InputManager>();
		LanguageAudio language = managerObject.AddComponent<LanguageAudio>();
		language.clips = new List<AudioClip>();
		// GetSoundByName compares these names exactly. Only MenuMusic is long, at 60 s; the rest
		// are 1 s.
		foreach (string clip in new[] { "MenuMusic", "propeller", "fireBoost", "Waves", "waterSplash", "point", "GasCollect", "in", "out",
			"fight", "PlayerAttack", "punch", "SharkRoar", "SharkDeath", "BirdRoar", "BirdDeath", "bees", "beeDeath" })
		{
			language.clips.Add(new AudioClip(clip, clip == "MenuMusic" ? 60f : 1f));
		}
		// Activated last, so GameManager.Awake (Instance, AudioController.Init) and then Start,
		// which shows the menu, find every field above already set.
		managerObject.SetActive(true);
	}

	/// <summary>
	/// Returns the Playground root, left inactive. Its pickups, rock and cell templates go under
	/// prefabs rather than under the root.
	/// </summary>
	private static GameObject BuildPlayground(GameObject prefabs)
	{
		GameObject root = Make("Playground", null, 0f, 0f);
		PlaygroundController playground = root.AddComponent<PlaygroundController>();
		ScoreController score = root.AddComponent<ScoreController>();
		playground.self = root;
		playground.cells = new List<CellController>();
		playground.activeCells = new List<CellController>();
		// Both groups and both cell lists start empty here.
		playground.cellsGroup = Make("CellsGroup", root, 0f, 0f).transform;
		playground.activeSellsGroup = Make("ActiveCells", root, 0f, 0f).transform;

		// Backgrounds: each layer's edge child marks where it wraps back to the screen's left.
		float left = -8.89f;
		// x -8.89 is the view's left edge with the camera above, and each edge child sits 4 units
		// to the right of its layer.
		playground.mountains = Make("Mountains", root, left, 0f).transform;
		playground.bgEdge = Make("MountainsEdge", playground.mountains.gameObject, 4f, 0f).transform;
		// Only the two grass layers get Alignment, so SetAlignment can snap them to GetScreen.left
		// with offset 0.
		playground.grassMiddle = Make("GrassMiddle", root, left, -2f).AddComponent<Alignment>();
		playground.grassMiddleEdge = Make("GrassMiddleEdge", playground.grassMiddle.gameObject, 4f, 0f).transform;
		playground.grass = Make("Grass", root, left, -4.4f).AddComponent<Alignment>();
		playground.grassEdge = Make("GrassEdge", playground.grass.gameObject, 4f, 0f).transform;
		playground.water = Make("Water", root, left, -4.6f).transform;
		playground.waterEdge = Make("WaterEdge", playground.water.gameObject, 4f, 0f).transform;

		BuildGui(root, playground, score);
		playground.player = BuildPlayer(root);
		// Beasts start right of the view, which ends at x 8.89. The shark is at 14 on the water
		// line, the bird at 16 high up and the bees at 18 at mid height.
		playground.Shark = Beast("Shark", root, 14f, -4.6f, new Vector2(2.4f, 1.2f));
		playground.Bird = Beast("Bird", root, 16f, 3f, new Vector2(1.4f, 1f));
		// Only the bird gets skins; Beast gives the others an empty list.
		playground.Bird.skins = new List<string> { "Blue", "Green" };
		playground.Bee = Beast("Bees", root, 18f, 0f, new Vector2(1.2f, 1.2f));

		// Prefabs stay under an inactive holder, out of the scene.
		playground.starPrefab = Make("Star", prefabs, 0f, 0f);
		playground.starPrefab.AddComponent<SkeletonAnimation>();
		playground.gasPrefab = Make("GasCan", prefabs, 0f, 0f);
		playground.magnetPrefab = Make("Magnet", prefabs, 0f, 0f);
		playground.magnetPrefab.AddComponent<Animator>();
		playground.PortalInPrefab = Make("PortalIn", prefabs, 0f, 0f);
		playground.PortalOutPrefab = Make("PortalOut", prefabs, 0f, 0f);
		GameObject rock = Make("Rock", prefabs, 0f, 0f);
		rock.layer = 8;
		// The rock's collider is not a trigger, unlike the touch areas, so it blocks bodies
		// instead of only reporting overlap.
		rock.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 3f);

		// Cells are 10 wide; y -3.6 is the low path just over the water, the rocks reach up to -2.
		playground.startCell = Cell("StartCell", prefabs, rock, new[] { V(9.5f, -3.6f) }, new Vector2[0], new Vector2[0], new Vector2[0], V(5f, -3.8f), null);
		playground.startCell.gameObject.tag = "StartCell";
		// A rock placed at y -3.5 with height 3 spans y -5 to -2, so a star at y -0.8 over it
		// clears the top. Cell3 links a low portal at x 3 to an exit high at y 1.5, and only Cell2
		// has a magnet.
		playground.cellsPrefabs = new List<CellController>
		{
			Cell("Cell1", prefabs, rock, new[] { V(2f, -3.6f), V(5f, -0.8f), V(8f, -3.6f) }, new[] { V(5f, -3.5f) }, new Vector2[0], new Vector2[0], V(8.5f, -3.8f), null),
			Cell("Cell2", prefabs, rock, new[] { V(6f, -3.6f), V(7.5f, -3.6f), V(9f, -3.6f) }, new Vector2[0], new Vector2[0], new Vector2[0], V(5f, -3.8f), V(3f, -3.7f)),
			Cell("Cell3", prefabs, rock, new[] { V(9.5f, -3.6f) }, new Vector2[0], new[] { V(3f, -3.6f) }, new[] { V(8f, 1.5f) }, V(6f, -3.8f), null),
			Cell("Cell4", prefabs, rock, new[] { V(3f, -0.8f), V(7f, -3.6f) }, new[] { V(3f, -3.5f) }, new Vector2[0], new Vector2[0], V(8f, -3.8f), null)
		};
		return root;
	}

	private static void BuildGui(GameObject root, PlaygroundController playground, ScoreController score)
	{
		GameObject gui = playground.Gui = Make("Gui", root, 0f, 0f);
		// Touch areas are triggers, so the balloon flies through them.
		playground.attack_btn = Trigger(Make("Field", gui, 0f, 0f), new Vector2(17.78f, 10f));
		// Passing hold as true makes Button add a MultiButtonController, so the cast holds.
		playground.forceUp_btn = (MultiButtonController)Button("MoveUp", gui, 7.5f, -3.5f, ButtonController.Button.MoveUp, true);
		playground.forceForward_btn = (MultiButtonController)Button("MoveForward", gui, 5.2f, -3.5f, ButtonController.Button.MoveForward, true);
		playground.openPausePannel_btn = Button("OpenPause", gui, -8f, 4.2f, ButtonController.Button.OpenPausePannel, size: 4f);
		// The open and close pause buttons cover the same 4 by 4 area. InputManager takes the
		// first enabled InputBase that it finds at the point.
		playground.closePausePannel_btn = Button("ClosePause", gui, -8f, 4.2f, ButtonController.Button.ClosePausePannel, size: 4f);
		GameObject pausePanel = Make("PausePanel", gui, 0f, 0f);
		playground.pausePannel = pausePanel.AddComponent<Alignment>();
		// With offset -2.7, SetAlignment puts the panel at x -8.89 - 2.7 = -11.59, left of the
		// view.
		playground.pausePannel.offset = -2.7f;
		playground.soundButton = Button("Sounds", pausePanel, 0f, 1f, ButtonController.Button.Sounds, radio: true);
		playground.musicButton = Button("Music", pausePanel, 0f, -1f, ButtonController.Button.Music, radio: true);

		playground.buyingMenu = Make("BuyingMenu", gui, 0f, 0f);
		playground.BuyingMenuScores = Text("BuyingMenuScores", playground.buyingMenu, 0f, 2f);
		playground.gasPriseText = Text("GasPrise", playground.buyingMenu, 0f, 1f);
		playground.highScore = Text("HighScore", playground.buyingMenu, 0f, 0f);
		playground.bestText = Text("Best", playground.buyingMenu, 0f, -1f);
		playground.buyButon = Button("Buy", playground.buyingMenu, 1.5f, -2.5f, ButtonController.Button.Buy);
		playground.backToMainMenuButton = Button("Menu", playground.buyingMenu, -1.5f, -2.5f, ButtonController.Button.Menu);

		playground.tutorialObject = Make("Tutorial", gui, 0f, 0f);
		// Make deactivates only roots, so this child and the tips below are switched off one by
		// one.
		playground.tutorialObject.SetActive(false);
		// Both tips sit at the same local spot, (0, 1).
		playground.tutorials = new List<GameObject> { Make("Tip1", playground.tutorialObject, 0f, 1f), Make("Tip2", playground.tutorialObject, 0f, 1f) };
		playground.tutorials.ForEach(tip => tip.SetActive(false));
		Button("CloseTutorial", playground.tutorialObject, 2f, -2f, ButtonController.Button.CloseTutorial);
		playground.ShowTipsButton = Button("ShowTips", playground.tutorialObject, -2f, -2f, ButtonController.Button.ShowTips, radio: true);

		score.scoreText = Text("ScoreText", gui, 0f, 4.5f);
		score.diamondsText = Text("DiamondsText", gui, 4f, 4.5f);
		// ScoreController.UpdateScores sets this bar's x scale to the gas amount.
		score.gasBar = Make("GasBar", gui, -4f, 4.5f).transform;
	}

	private static PlayerController BuildPlayer(GameObject root)
	{
		GameObject playerObject = Make("Player", root, 0f, -2f);
		PlayerController player = playerObject.AddComponent<PlayerController>();
		// The body falls under this gravity scale from y -2 until something pushes it up.
		playerObject.AddComponent<Rigidbody2D>().gravityScale = PlaygroundController.NORMAL_GRAVITY_SCALE;
		PolygonCollider2D body = playerObject.AddComponent<PolygonCollider2D>();
		body.size = new Vector2(1.4f, 3f);
		body.offset = new Vector2(0f, 0.9f);

		player.basket = Skeleton("Basket", playerObject, 0f, 0f);
		GameObject dog = Make("Dog", player.basket.gameObject, 0f, 0f);
		Trigger(dog, new Vector2(1f, 1f));
		// The type tells ColliderController which part of the player, dog or paddle, a contact
		// came from.
		dog.AddComponent<ColliderController>().type = ColliderController.Type.Dog;
		GameObject paddle = Make("Paddle", player.basket.gameObject, 1.1f, -0.2f);
		// The paddle's trigger, 1.1 ahead of the basket, is kept as paddleCollider.
		player.paddleCollider = Trigger(paddle, new Vector2(1.4f, 1.2f));
		paddle.AddComponent<ColliderController>().type = ColliderController.Type.Paddle;
		player.balloon = Skeleton("Balloon", playerObject, 0f, 2f);
		player.balloonTransform = player.balloon.transform;
		player.flame = Skeleton("Flame", playerObject, 0f, 0.9f);
		player.prop = Skeleton("Prop", playerObject, -0.9f, 0f);

		// The rays look ahead at the balloon's height and the basket's bottom, and down under it.
		player.LineCastingObject = Make("Rays", playerObject, 0f, 0f).transform;
		GameObject rays = player.LineCastingObject.gameObject;
		// In Rays' local units, the three obstacle rays run from x 0.8 to 4 at heights 0, -0.25
		// and -0.5. The ground ray runs down from y -0.6 to -1.2.
		player.lineCastObstical1Start = Make("Ray1Start", rays, 0.8f, 0f).transform;
		player.lineCastObstical1End = Make("Ray1End", rays, 4f, 0f).transform;
		player.lineCastObstical2Start = Make("Ray2Start", rays, 0.8f, -0.25f).transform;
		player.lineCastObstical2End = Make("Ray2End", rays, 4f, -0.25f).transform;
		player.lineCastObstical3Start = Make("Ray3Start", rays, 0.8f, -0.5f).transform;
		player.lineCastObstical3End = Make("Ray3End", rays, 4f, -0.5f).transform;
		player.lineCastGroundStart = Make("GroundRayStart", rays, 0f, -0.6f).transform;
		player.lineCastGroundEnd = Make("GroundRayEnd", rays, 0f, -1.2f).transform;

		player.collector = Make("Collector", playerObject, 0f, 0f).transform;
		player.magnetTransform = Make("MagnetPoint", playerObject, 0f, 3.2f).transform;
		player.magnet = Make("PlayerMagnet", player.magnetTransform.gameObject, 0f, 0f);
		player.fight = Make("Fight", playerObject, 0.5f, 0f).AddComponent<ParticleSystem>();
		player.WaterRipples = Make("Ripples", playerObject, 0f, -0.5f).AddComponent<Animator>();
		player.ropes = new List<LineRenderer>();
		player.ropesEdge = new List<Transform>();
		// The loop adds two ropes with their tops at x -0.6 and 0.6. ropesEdge ends ordered top1,
		// top2, bottom1, bottom2.
		for (int i = 1; i <= 2; i++)
		{
			player.ropes.Add(Make("Rope" + i, playerObject, 0f, 0f).AddComponent<LineRenderer>());
			player.ropesEdge.Add(Make("RopeTop" + i, playerObject, i == 1 ? -0.6f : 0.6f, 1f).transform);
		}
		player.ropesEdge.Add(Make("RopeBottom1", playerObject, -0.5f, 0.3f).transform);
		player.ropesEdge.Add(Make("RopeBottom2", playerObject, 0.5f, 0.3f).transform);
		return player;
	}

	/// <summary>A beast: its body carries the Spine animation and the trigger, tagged as ColliderController checks.</summary>
	private static BeastController Beast(string name, GameObject root, float x, float y, Vector2 size)
	{
		GameObject beastObject = Make(name, root, x, y);
		// The tag equals the name, Shark, Bird or Bees.
		beastObject.tag = name;
		beastObject.AddComponent<Animator>();
		BeastController beast = beastObject.AddComponent<BeastController>();
		beast.skins = new List<string>();
		beast.skeletonAnimation = Skeleton(name + "Body", beastObject, 0f, 0f);
		// The body gets the same tag because the trigger sits on the body.
		beast.skeletonAnimation.gameObject.tag = name;
		beast.collider2D = Trigger(beast.skeletonAnimation.gameObject, size);
		// Teeth sit at the trigger's right edge, half its width: x 1.2 for the shark.
		beast.teeth = Make(name + "Teeth", beast.skeletonAnimation.gameObject, size.x / 2f, 0f).transform;
		beast.wateSplash = Make(name + "Splash", beastObject, 0f, -0.5f);
		return beast;
	}

	/// <summary>
	/// Makes a cell template under prefabs. Each array becomes numbered placeholders in a group,
	/// and gas and the optional magnet become single placeholders.
	/// </summary>
	private static CellController Cell(string name, GameObject prefabs, GameObject rock, Vector2[] stars, Vector2[] rocks,
		Vector2[] portalsIn, Vector2[] portalsOut, Vector2 gas, Vector2? magnet)
	{
		GameObject cellObject = Make(name, prefabs, 0f, 0f);
		CellController cell = cellObject.AddComponent<CellController>();
		cell.stars = new List<SkeletonAnimation>();
		cell.portalsIn = new List<GameObject>();
		cell.portalsOut = new List<GameObject>();
		cell.ObstaclePrefabs = new List<GameObject>();
		// The edge sits at x 10, the cell's width.
		cell.edge = Make(name + "Edge", cellObject, 10f, 0f).transform;
		cell.placeholdersGroup = Group(name + "Obstacles", cellObject, rocks);
		// One shared Rock template is added for each rock placeholder, so ObstaclePrefabs lines up
		// with them by index.
		for (int i = 0; i < rocks.Length; i++)
		{
			cell.ObstaclePrefabs.Add(rock);
		}
		cell.starsPlaceholdersGroup = Group(name + "Stars", cellObject, stars);
		cell.elementsGroup = Make(name + "Elements", cellObject, 0f, 0f).transform;
		cell.portalsInGroup = Group(name + "PortalsIn", cellObject, portalsIn);
		cell.portalsOutGroup = Group(name + "PortalsOut", cellObject, portalsOut);
		cell.gasTransform = Make(name + "Gas", cellObject, gas.x, gas.y).transform;
		// Without a magnet position, magnetPlaceholder stays null.
		if (magnet.HasValue)
		{
			cell.magnetPlaceholder = Make(name + "Magnet", cellObject, magnet.Value.x, magnet.Value.y).transform;
		}
		return cell;
	}

	private static Transform Group(string name, GameObject parent, Vector2[] places)
	{
		GameObject group = Make(name, parent, 0f, 0f);
		for (int i = 0; i < places.Length; i++)
		{
			// Children are named with a 1-based index, as in Cell1Stars1 to Cell1Stars3. They
			// enter objects too.
			Make(name + (i + 1), group, places[i].x, places[i].y);
		}
		return group.transform;
	}

	private static ButtonController Button(string name, GameObject parent, float x, float y, ButtonController.Button type,
		bool hold = false, bool radio = false, float size = 2f)
	{
		GameObject buttonObject = Make(name, parent, x, y);
		buttonObject.AddComponent<SpriteRenderer>();
		Trigger(buttonObject, new Vector2(size, size));
		ButtonController button = hold ? buttonObject.AddComponent<MultiButtonController>() : buttonObject.AddComponent<ButtonController>();
		button.type = type;
		button.radio = radio;
		button.click_sound = click;
		// Radio buttons get four sprites, in the order on, on pressed, off, off pressed; others
		// get up and down.
		button.sprites = radio
			? new[] { new Sprite(name + "_on"), new Sprite(name + "_on_pressed"), new Sprite(name + "_off"), new Sprite(name + "_off_pressed") }
			: new[] { new Sprite(name + "_up"), new Sprite(name + "_down") };
		return button;
	}

	private static TextMesh Text(string name, GameObject parent, float x, float y)
	{
		return Make(name, parent, x, y).AddComponent<TextMesh>();
	}

	private static SkeletonAnimation Skeleton(string name, GameObject parent, float x, float y)
	{
		return Make(name, parent, x, y).AddComponent<SkeletonAnimation>();
	}

	private static BoxCollider2D Trigger(GameObject owner, Vector2 size)
	{
		BoxCollider2D trigger = owner.AddComponent<BoxCollider2D>();
		trigger.isTrigger = true;
		trigger.size = size;
		return trigger;
	}

	private static Vector2 V(float x, float y)
	{
		return new Vector2(x, y);
	}

	/// <summary>A root is made inactive; a child is placed at its local position.</summary>
	private static GameObject Make(string name, GameObject parent, float x, float y)
	{
		GameObject made = new GameObject(name);
		if (parent == null)
		{
			// Only roots are deactivated; a child keeps its own flag and runs once its root
			// becomes active.
			made.SetActive(false);
		}
		else
		{
			made.transform.parent = parent.transform;
		}
		made.transform.localPosition = new Vector3(x, y, 0f);
		// A repeated name replaces the earlier entry, which leaves the earlier object out of
		// objects.
		objects[name] = made;
		return made;
	}
}
