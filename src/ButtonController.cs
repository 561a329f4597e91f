/*
 * A sprite-based touch button whose behaviour is chosen by the type field: touch events from the
 * input system swap its sprite between pressed and normal and, on release inside its collider, run
 * the action for that type. Radio buttons carry an on/off state in is_enabled that picks between a
 * second pair of sprites. Most actions reach shared singletons to change audio, scenes, the
 * playground and player, or scores. Awake must fetch the renderer before Init, which Start calls
 * and which ends by setting the sprite.
 */
using UnityEngine;

public class ButtonController : InputBase
{
	public enum Button {
		Sounds,
		Music,
		Play,
		Settings,
		Pause,
		Resume,
		Menu,
		Restart,
        Purchase,
		MoveUp,
		MoveForward,
        OpenPausePannel,
        ClosePausePannel,
        Buy,
        Rate,
        MoreGames,
        CloseTutorial,
        ShowTips
	}
	/// <summary>
	/// Selects which branch of OnButtonPress and OnButtonUp runs.
	/// </summary>
	public Button type;

	/// <summary>
	/// Indexed as 0 normal and 1 pressed; radio buttons also use 2 and 3 as the normal and pressed
	/// sprites while is_enabled is false, so they need four entries.
	/// </summary>
	public Sprite[] sprites;
	public bool radio;

	public AudioClip click_sound;								// clicking sound
	public bool is_enabled = true;  // button state

	public BoxCollider2D	collider		{ get; private set; }
	public SpriteRenderer 	button_renderer { get; private set; }

	void Awake ()
	{
		// get sprite renderer
		button_renderer	= gameObject.GetComponent<SpriteRenderer>();
	}

	void Start ()
	{
		Init();
	}

	/// <summary>
	/// Public so callers can refresh the button again after Start; it reads the stored audio
	/// setting for radio Music and Sounds buttons before ButtonUp, so the first sprite drawn
	/// matches that setting.
	/// </summary>
	public void Init ()
	{
		// get existing collider
		collider = GetComponent<BoxCollider2D>();

		// set button state
		if (radio) {
			if (type == Button.Music) {
				SwitchRadio(AudioController.IsMusicEnabled());
			} else if (type == Button.Sounds) {
				SwitchRadio(AudioController.IsSoundsEnabled());
			}
		}

		ButtonUp();
	}

    /// <summary>
    /// Refreshes the sprite right away because a radio button's sprite depends on is_enabled.
    /// </summary>
    public void SetButtonState(bool enable)
    {
        is_enabled = enable;
        ButtonUp();
    }

	public void MoveForwardButton () 
	{
		PlayerController.Instance.isForcing = true;
	}

    public void RateButton()
    { 
        Application.OpenURL("");
    }

    public void MoreGamesButton()
    {
        Application.OpenURL("market://search?q=pub:ExampleStudio");
    }

    public void OpenPausePannel()
    {
        PlaygroundController.Instance.Pause();
    }

    public void ClosePausePannel()
    {
        PlaygroundController.Instance.Pause();
    }

	/// <summary>
	/// Only stores the flag; unlike SetButtonState it leaves the sprite alone, so Init follows it
	/// with ButtonUp.
	/// </summary>
	void SwitchRadio (bool enable)
	{
		is_enabled = enable;
	}

	// Turn sounds on & off
	public void SoundsButton () 
	{
		// Flips the setting first, then reads it back so the button shows the stored value.
		AudioController.EnableSounds(!AudioController.IsSoundsEnabled());
		SetButtonState(AudioController.IsSoundsEnabled());
	}

	// Turn music on & off
	public void MusicButton () 
	{
		AudioController.EnableMusic(!AudioController.IsMusicEnabled());
		SetButtonState(AudioController.IsMusicEnabled());
	}

	// Play/Start button
	public void PlayButton () 
	{
		GameManager.Instance.LayoutTransition(GameManager.Scenes.Playground);
	}

	/// <summary>
	/// Resumes normal time and tween timing, hides the buying menu and brings back the force
	/// buttons in their released look. The current price is taken from diamonds and shown in the
	/// label before it rises: with gasPrise 100, diamonds drop by 100, the text reads 100 and
	/// gasPrise becomes 150.
	/// </summary>
	public void BuyButton ()
	{
        Time.timeScale = 1;
        DG.Tweening.DOTween.defaultTimeScaleIndependent = false;

		PlaygroundController.Instance.buyingMenu.transform.localScale = Vector2.zero;
		PlaygroundController.Instance.forceUp_btn.gameObject.SetActive(true);
		PlaygroundController.Instance.forceForward_btn.gameObject.SetActive(true);
		PlaygroundController.Instance.forceUp_btn.ButtonUp();
		PlaygroundController.Instance.forceForward_btn.ButtonUp();
		ScoreController.Instance.diamonds -= PlaygroundController.Instance.gasPrise;
		ScoreController.Instance.UpdateScores();
		ScoreController.Instance.AddGas();
		PlaygroundController.Instance.attack_btn.enabled = true;
		PlaygroundController.Instance.gasPriseText.text = PlaygroundController.Instance.gasPrise.ToString();
		PlaygroundController.Instance.gasPrise += 50;
		PlaygroundController.Instance.speed = 2;
		PlaygroundController.Instance.gameState = PlaygroundController.GameState.Playing;
        PlaygroundController.Instance.pausePannel.SetAlignment();
    }

	// Show settings
	public void SettingsButton () 
	{
    }

	// Back to the main menu
	public void MenuButton () 
	{
		GameManager.Instance.LayoutTransition(GameManager.Scenes.Menu);
	}

	// Pause button
	public void PauseButton () 
	{
	}

    public void MoveUpButton()
    {
    }

    public void CloseTutorialButton()
    {
        PlaygroundController.Instance.HideTutorial();
    }

	// Resume button
    public void ResumeButton()
    {
    }

    public void ShowTipsButton()
    {
        // GetInt returns 0 for a missing key, so the first press turns tips on and each later
        // press toggles between 0 and 1.
        if (PlayerPrefs.GetInt("ShowTips") == 0)
        {
            PlayerPrefs.SetInt("ShowTips", 1);
            SetButtonState(true);
        }
        else
        {
            PlayerPrefs.SetInt("ShowTips", 0);
            SetButtonState(false);
        }
    }

	// Restart button
	public void RestartButton () {}
	
	// Purchase button
	public void PurchaseButton () 
	{
		BillingManager.Instance.Purchase("admob");
	}

	// Default button logic on press
	public void OnButtonPress () {

		// play sound if needed
		if (click_sound != null) {
			AudioController.PlaySound(click_sound);
		} else {
			print("WARNING: Click sound is not attached to button '" + gameObject.name + "'");
		}

		// process button type
		switch (type) {
				
			case Button.Sounds 		: 	SoundsButton();				break;
			case Button.Music 		: 	MusicButton();				break;
			case Button.Play		:	PlayButton(); 				break;
			case Button.Settings 	: 	SettingsButton();			break;
			case Button.Pause 		: 	PauseButton();				break;
			case Button.Resume 		: 	ResumeButton();				break;
			case Button.Menu 		: 	MenuButton();				break;
			case Button.Restart 	: 	RestartButton();			break;
			case Button.Purchase 	: 	PurchaseButton();			break;
            case Button.MoveUp: MoveUpButton(); break;
            case Button.MoveForward: MoveForwardButton(); break;
            case Button.OpenPausePannel: OpenPausePannel(); break;
            case Button.ClosePausePannel: ClosePausePannel(); break;
            case Button.Buy: BuyButton(); break;
            case Button.MoreGames: MoreGamesButton(); break;
            case Button.Rate: RateButton(); break;
            case Button.CloseTutorial: CloseTutorialButton(); break;
            case Button.ShowTips: ShowTipsButton(); break;
		}
	}

    public void OnButtonDown()
    {
    }


    /// <summary>
    /// Runs on every release that had focus, even one outside the collider, so a held movement
    /// button always stops.
    /// </summary>
    public void OnButtonUp()
    {
        if (type == Button.MoveForward)
        {
            // Ends the forward push started by MoveForwardButton before the playground speed is
            // normalised.
            if (PlaygroundController.Instance.player.isForcing)
            {
                PlaygroundController.Instance.player.isForcing = false;
            }
            PlaygroundController.Instance.NormalizeSpeed();
        }
        if (type == Button.MoveUp)
        {
            PlayerController.Instance.flame.gameObject.SetActive(false);
            // The balloon shrinks only if the player was rising and is not inside a portal;
            // isMovingUp is cleared in every case.
            if (!PlayerController.Instance.isInPortal && PlayerController.Instance.isMovingUp)
            {
                PlaygroundController.Instance.player.balloon.Shrink();
                PlaygroundController.Instance.player.isBig = false;
            }
            PlayerController.Instance.isMovingUp = false;
        }
    }

    public void OnButtonDownProcess()
    {
        OnButtonDown();
    }

    // Default button logic to set button to pressed state
    public void ButtonDown () {
	
		// update sprite
		if (radio) { 	button_renderer.sprite = (is_enabled) ? sprites[1] : sprites[3]; 	}
		else { 		button_renderer.sprite = sprites[1]; 	}
	}
	
	// Default button logic to restore button to normal state after release
	public void ButtonUp () {
	
		// update sprite
		if (radio) {	button_renderer.sprite = (is_enabled) ? sprites[0] : sprites[2]; 	}
		else { 		button_renderer.sprite = sprites[0]; 	}
	}

	// Process touch down event
	public override bool OnTouchDown (Vector2 point) 
	{
		// Focus marks this button as owning the current touch; OnTouchUp and OnTouchMove ignore
		// events without it.
		focus = true;
		
		// take focus for this object only
		InputManager.Instance.SetFocus(GetComponent<InputBase>());

		// change button state
		ButtonDown();
        OnButtonDown();
		return true;
	}

	// Process touch up event
	public override bool OnTouchUp (Vector2 point) 
	{
		if (focus) {

			focus = false;

			// release focus
			InputManager.Instance.RemoveFocus(GetComponent<InputBase>());

			// check if touch is still within collider
			if (gameObject.GetComponent<Collider2D>().OverlapPoint(point)) {
				OnButtonPress();		// process button logic
			}

			// change button state
			ButtonUp();
            OnButtonUp();
		}

		return true;
	}

	// Process touch move event
	public override bool OnTouchMove (Vector2 point) 
	{
		if (focus) {
			
			// change button state
			if (gameObject.GetComponent<Collider2D>().OverlapPoint(point)) {
				ButtonDown();
			} else {
				ButtonUp();
			}

            OnButtonDownProcess();
		}

		return true;
	}

	// Process touch exit event
	public override bool OnTouchExit (Vector2 point) {
		// Leaves InputManager focus untouched and fires no action, only resetting the sprite.
		focus = false;
		ButtonUp();
		return true;
	}
}
