using UnityEngine;

/// <summary>
/// The program's start: loads the sound settings, shows the menu, switches layouts and runs the
/// current one each frame. Holds the scene's audio sources for the other scripts.
/// </summary>
public class GameManager : MonoBehaviour
{
	public enum Scenes
	{
		Menu,
		Playground
	}

	public static GameManager Instance;

	// One layout for each Scenes value, in the enum's order.
	public BaseController[] layouts;

	public AudioSource musikAudioSource;
	public AudioSource propellerAudioSource;
	public AudioSource fireAudioSource;
	public AudioSource wavesAudioSource;
	public AudioSource waterSplashAudioSource;
	public AudioSource pointAudoiSource;
	public AudioSource Portal;
	public AudioSource fightAudioSource;
	public AudioSource playerAttackAudioSource;
	public AudioSource punchAudioSource;
	public AudioSource SharkAudioSource;
	public AudioSource BirdAudioSource;
	public AudioSource BeesAudioSource;

	public bool isLayOutBack { get; set; }

	private BaseController currentLayout;

	void Awake()
	{
		Instance = this;
		AudioController.Init();
	}

	void Start()
	{
		LayoutTransition(Scenes.Menu);
	}

	public void LayoutTransition(Scenes scene)
	{
		if (currentLayout != null)
		{
			currentLayout.Release();
			currentLayout.self.SetActive(false);
		}
		currentLayout = layouts[(int)scene];
		currentLayout.self.SetActive(true);
		currentLayout.Init();
		// A back pressed before the switch belongs to the old layout.
		isLayOutBack = false;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			isLayOutBack = true;
		}
		if (currentLayout != null)
		{
			currentLayout.Process();
		}
	}

	void OnApplicationPause(bool pause)
	{
		AudioController.Pause(pause);
	}

	void OnApplicationQuit()
	{
		AudioController.Release();
	}
}
