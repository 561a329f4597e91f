/*
 * Runs one side-scrolling play session. Each frame in the Playing state it scrolls a chain of
 * level segments and several parallax layers to the left, recycles segments that leave the screen,
 * and steps the player, score and beasts. Segment instances move between two lists: the pool
 * `cells` and the ordered chain `activeCells`, where each new segment is placed at the previous
 * segment's edge. Init must run before Process, because it builds the pool and the chain that
 * Process reads; Release destroys both lists. Pause, ShowTutorial and HideTutorial share tempPich,
 * isPaused and Time.timeScale to freeze play and resume it.
 */
using DG.Tweening;
using UnityEngine;

public class PlaygroundController: BaseController
{
    /// <summary>
    /// Set in Awake, so it holds whichever instance woke last.
    /// </summary>
    public static PlaygroundController Instance;

    /// <summary>
    /// Process handles Playing, Paused, StartState and Tutorial; in Buying or FinalState the switch
    /// matches no case, so only the back-to-menu check runs.
    /// </summary>
    public enum GameState
    {
        Playing,
        Buying,
        FinalState,
        StartState,
        Paused,
        Tutorial
    }

    #region CELLS
    /// <summary>
    /// Length of the chain, start segment included; initActiveCells takes the other three from the
    /// pool, so the pool needs at least three cells.
    /// </summary>
    private const float ACTIVE_CELLS_COUNT = 4;

    public System.Collections.Generic.List<CellController> cellsPrefabs;
    /// <summary>
    /// Pool of inactive segments; random picks are removed from it and retired segments are added
    /// back.
    /// </summary>
    public System.Collections.Generic.List<CellController> cells;
    /// <summary>
    /// Index 0 is the oldest, leftmost segment; each later entry starts at the edge of the one
    /// before it.
    /// </summary>
    public System.Collections.Generic.List<CellController> activeCells;
    /// <summary>
    /// Its copy heads the chain; when it retires, UpdateCellsCount destroys it instead of pooling
    /// it if it carries the StartCell tag.
    /// </summary>
    public CellController startCell;
    #endregion

    #region GAMEOBJECTS
    public System.Collections.Generic.List<Transform> stars;

    public PlayerController player;

    public BoxCollider2D attack_btn;

    public Transform cellsGroup;
    /// <summary>
    /// MovePlayground moves only this parent, so every chained segment scrolls together.
    /// </summary>
    public Transform activeSellsGroup;

    public static Vector3 PlayerSourceScale = new Vector3(0.65f, 0.65f, 1f);

    public Transform mountains;
    public Transform water;

    /// <summary>
    /// Marker transforms whose x is compared with the screen's left side to decide when a layer
    /// wraps back.
    /// </summary>
    public Transform bgEdge;
    public Transform grassMiddleEdge;
    public Transform grassEdge;
    public Transform waterEdge;

    public Transform playerGameObject;

    /// <summary>
    /// Propeller pitch saved when pausing or showing a tutorial, restored on resume.
    /// </summary>
    private float tempPich = 0.0f;
    /// <summary>
    /// Time.time at the last HideTutorial; because Time.time stops while timeScale is 0, paused
    /// time doesn't count toward TUTORIAL_TIME.
    /// </summary>
    private float lastTutorialTime = 0;
    #endregion

    #region BUTTONS
    public ButtonController musicButton;
    public ButtonController soundButton;
    public ButtonController buyButon;
    public ButtonController backToMainMenuButton;
    public ButtonController ShowTipsButton;

    public BeastController Bird,Shark,Bee;
        
    public GameObject starPrefab,gasPrefab,magnetPrefab,PortalInPrefab,PortalOutPrefab,Gui,tutorialObject;
    public System.Collections.Generic.List<GameObject> tutorials;
    public GameObject buyingMenu;
    public ButtonController openPausePannel_btn;
    public ButtonController closePausePannel_btn;
    public MultiButtonController forceForward_btn;
    public MultiButtonController forceUp_btn;
    public Alignment pausePannel,grassMiddle,grass;
    #endregion

    #region MECHANIC VARIABLES
    
    private float _minStarDist = 3.5f,
                  _minPortalInDist = 1.5f,
                  _minPortalOutDist =0.3f,
                  _minFeatDist = 1.8f,
                  _minBirdDist = 4.5f,
                  _minSharkDist = 4.5f;

    /// <summary>
    /// Both factors multiply into the per-frame scroll distance; speed 2 and acceleration 1 move
    /// the chain 2 units per second.
    /// </summary>
    private float _speed = 2f,
                  _acceleration = 1f;

    private float cellOffset = 2f;

    public const float NORMAL_SPEED = 2f,
                       NORMAL_ACCELERATION = 1f,
                       FORCED_SPEED = 4f,
                       MIN_FEAT_DIST = 1.8f,
                       MAGNET_FEAT_DIST = 5f,
                       NORMAL_GRAVITY_SCALE = 0.2f;
                       
    public const float MIN_SHARK_HIT_DIST = 1.6f,
                       MIN_BIRD_HIT_DIST = 2.2f;
                       
    public const float TUTORIAL_TIME = 2f;
    /// <summary>
    /// 3 inside a portal, otherwise 1.
    /// </summary>
    private float warpSpeed;

    public const int THIRD_CAN_PRISE = 50,
                     HALF_CAN_PRISE = 100,
                     FULL_CAN_PRISE = 150,
                     MIN_GAS_COST = 50;

    /// <summary>
    /// Value acceleration is dropped to while an obstacle is on the player's right.
    /// </summary>
    private float _deltaAcceleration;

    public const float FULL_CAN_AMOUNT = 1f,
                      HALF_CAN_AMOUNT = 0.5f,
                      THIRD_CAN_AMOUNT = 0.3f;

    /// <summary>
    /// Compared against diamonds in InitBuyingMenu; InitGUI resets it to MIN_GAS_COST.
    /// </summary>
    public int gasPrise { get; set; }

    public float gasBought { get; set; }

    /// <summary>
    /// Index of the next tutorial to show; it only increases in this class, so each tip appears
    /// once.
    /// </summary>
    private int lastTutorial = 0;
    #endregion


    public TextMesh BuyingMenuScores;
    public TextMesh gasPriseText;
    public TextMesh highScore, bestText;

    public GameState gameState;

    public bool isPaused { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public float speed
    {
        get{ return _speed; }
        set{ _speed = value; }
    }

    public float acceleration
    {
        get{ return _acceleration; }
        set{ _acceleration = value; }
    }

    public float deltaAcceleration
    {
        get{ return _deltaAcceleration; }
        set{ _deltaAcceleration = value; }
    }

    public float minSharktDist { get{ return _minSharkDist; } }

    public float minBirdtDist { get{ return _minBirdDist; } }

    public float minStarDist
    {
        get{ return _minStarDist; }
        set{ _minStarDist = value; }
    }

    public float minPortalInDist { get{ return _minPortalInDist; } }

    public float minPortalOutDist { get{ return _minPortalOutDist; } }

    public float minFeatDist
    {
        get{ return _minFeatDist; }
        set{ _minFeatDist = value; }
    }

    /// <summary>
    /// The literal 2f matches NORMAL_SPEED; also restarts the looping propeller sound.
    /// </summary>
    public void NormalizeSpeed() 
    { 
        speed = 2f;

        AudioController.PlayStream(GameManager.Instance.propellerAudioSource,
                                   LanguageAudio.Instance.GetSoundByName("propeller"),
                                   true);
    }

    /// <summary>
    /// In a portal acceleration is forced to 5. With an obstacle ahead, a value above 0.07 becomes
    /// deltaAcceleration and anything lower becomes 0. Otherwise it ramps up: at 0.5 with deltaTime
    /// 0.02 it becomes 0.51, and from 0.9 upward it snaps to 1. Leaving a portal at 5 therefore
    /// drops to 1 on the next frame.
    /// </summary>
    public void MovePlayground()
    {
        warpSpeed = PlayerController.Instance.isInPortal ? 3 : 1;


        if (PlayerController.Instance.isInPortal)
        {
            acceleration = 5f;
        }
        else
        {
            if (player.isAnObsticalOnTheRight)
            {
                acceleration = acceleration > 0.07f ? deltaAcceleration : 0f;
            }
            else
            {
                acceleration = acceleration < 0.9f ? acceleration + Time.deltaTime * 0.5f * warpSpeed
                                                   : 1f * warpSpeed;
            }
        }
            
        // The layers move at fractions of the chain's rate to give parallax. At speed 2 and
        // acceleration 1 the chain moves 2 units per second, grass 1.6, grassMiddle 0.8 and
        // mountains 0.4; water moves 0.8 because it ignores speed.
        activeSellsGroup.transform.position += Vector3.left * Time.deltaTime * speed * acceleration;
        // grassMiddle and mountains take their y from the player's local y each frame, scaled by
        // 0.1 and 0.17, before the horizontal shift is added.
        grassMiddle.transform.position = new Vector3(grassMiddle.transform.position.x,
                                                     player.transform.localPosition.y*0.1f - MIN_BIRD_HIT_DIST);
        grassMiddle.transform.position += Vector3.left * acceleration*Time.deltaTime * speed * 0.4f;
        grass.transform.position += Vector3.left * acceleration * Time.deltaTime * speed * 0.8f;
        mountains.position = new Vector3(mountains.transform.position.x,
                                                     player.transform.localPosition.y*0.17f - 1f);
        mountains.position += Vector3.left * acceleration*Time.deltaTime * speed * 0.2f;
        water.position += Vector3.left * acceleration * Time.deltaTime * 0.8f;

        //reset bgs
        if(bgEdge.transform.position.x < GetScreen.left)
            mountains.position = new Vector2(GetScreen.left,
                                             mountains.position.y);
        // Once a layer's edge marker passes the left side, the layer is realigned so the tiled art
        // loops.
        if( grassMiddleEdge.transform.position.x < GetScreen.left)
            grassMiddle.SetAlignment();
        if(grassEdge.transform.position.x < GetScreen.left)
            grass.SetAlignment();
        if(waterEdge.transform.position.x < GetScreen.left)
        {
            water.position = new Vector2(GetScreen.left,
                                         water.position.y);
        }

        // Adds acceleration once per frame without deltaTime, so at acceleration 1 the score grows
        // by one per Playing frame.
        ScoreController.Instance.score += acceleration;
    }

    /// <summary>
    /// Shows the score truncated after dividing by ten: 1234.7 displays as 123. Stores it as Best
    /// when it beats the saved value. The buy button stays enabled when diamonds equal the price.
    /// </summary>
    public void InitBuyingMenu()
    {
        ScoreController.Instance.UpdateScores();
        BuyingMenuScores.
            text = ScoreController.Instance.diamonds.
                       ToString();
        attack_btn.enabled = false;
        forceUp_btn.gameObject.SetActive(false);
        forceForward_btn.gameObject.SetActive(false);
        // THIRD_CAN_AMOUNT (0.3) is used here as the tween duration in seconds; InitGUI starts
        // this menu at scale zero.
        buyingMenu.transform.DOScale(1f,
                                     THIRD_CAN_AMOUNT).
                        SetEase(Ease.OutBack);
                                
        highScore.text = ((int)(ScoreController.Instance.score * 0.1f)).
                                                ToString();
        gasPriseText.text =gasPrise.ToString();

        if (gasPrise > ScoreController.Instance.diamonds)
            gasPriseText.color = Color.red;
        else
            gasPriseText.color = Color.white;

        if (ScoreController.Instance.diamonds < gasPrise)
        {
            buyButon.collider.enabled = false;
            buyButon.button_renderer.sprite = buyButon.sprites[1];
        }
        else
        {
            buyButon.collider.enabled = true;
            buyButon.button_renderer.sprite = buyButon.sprites[0];
        }

        if ((int)(ScoreController.Instance.score * 0.1f ) > PlayerPrefs.GetInt("Best"))
        {
            PlayerPrefs.SetInt("Best", (int)(ScoreController.Instance.score * 0.1f));
            bestText.text = ((int)(ScoreController.Instance.score * 0.1f)).
                                                ToString();
        }
        else
        {
            bestText.text = PlayerPrefs.GetInt("Best").
                                        ToString();
        }
    }
        
    /// <summary>
    /// Toggles between paused and playing. Pausing sets timeScale to 0 and turns on DOTween's
    /// defaultTimeScaleIndependent so the panel tweens still run. It hides the force buttons, swaps
    /// the open and close buttons, and slides the panel 5.2 units over 0.2s.
    /// </summary>
    public void Pause()
    {
        if (!isPaused)
        {
            Time.timeScale = 0f;
            tempPich = GameManager.Instance.propellerAudioSource.pitch;
            GameManager.Instance.propellerAudioSource.pitch = 0f;
            attack_btn.GetComponent<BoxCollider2D>().enabled = false;
            forceUp_btn.gameObject.SetActive(false);
            forceForward_btn.gameObject.SetActive(false);
            isPaused = true;
            DOTween.defaultTimeScaleIndependent = true;

            openPausePannel_btn.collider.enabled = false;
            openPausePannel_btn.transform.localScale = Vector2.zero;
            closePausePannel_btn.transform.localScale = Vector2.one * THIRD_CAN_AMOUNT;
            closePausePannel_btn.collider.enabled = true;
            pausePannel.transform.DOMoveX(pausePannel.transform.localPosition.x+5.2f, 0.2f).
                                  SetEase(Ease.OutBack);

            gameState = GameState.Paused;

            // Idle or Paddle is chosen by whether the player has touched water.
            if (!PlayerController.Instance.isHasTouchedWater)
                PlayerController.Instance.SetAnimation("Idle");
            else
                PlayerController.Instance.SetAnimation("Paddle");
        }
        else
        {
            Time.timeScale = 1f;
            GameManager.Instance.propellerAudioSource.pitch = tempPich;
            isPaused = false;
            forceUp_btn.gameObject.SetActive(true);
            forceForward_btn.gameObject.SetActive(true);

            // ButtonUp clears any press held when play froze.
            forceUp_btn.ButtonUp();
            forceForward_btn.ButtonUp();

            closePausePannel_btn.collider.enabled = false;
            // Chained tweens: the close button shrinks, then the open button grows, and only after
            // both finish are the attack and open-pause colliders re-enabled, so nothing fires
            // mid-animation.
            closePausePannel_btn.transform.DOScale(Vector2.zero, 0.1f).OnComplete( () =>
            {
                openPausePannel_btn.transform.DOScale(Vector2.one*0.3f, 0.1f).OnComplete( () =>
                {
                    attack_btn.GetComponent<BoxCollider2D>().enabled = true;
                    openPausePannel_btn.collider.enabled = true;
                });
            });
            pausePannel.transform.DOMoveX(pausePannel.transform.localPosition.x-5.2f, 0.2f).
                                  SetEase(Ease.OutBack);
            gameState = GameState.Playing;
        }
    }

    /// <summary>
    /// The pool is built first because initActiveCells draws from it.
    /// </summary>
    public void InitCells()
    {
        CreateCellsFromPrefabs();
        initActiveCells();
    }

    /// <summary>
    /// Appends to cells, so a second call without ReleaseCells would double the pool.
    /// </summary>
    public void CreateCellsFromPrefabs()
    {
        foreach(CellController cellPrefab in cellsPrefabs)
        {
            cells.Add(Instantiate(cellPrefab.gameObject).
                      GetComponent<CellController>());
        }
        foreach(CellController cell in cells)
        {
            cell.Init();
        }
    }

    /// <summary>
    /// Cells without a magnet are skipped in both lists.
    /// </summary>
    public void DisableMagnets()
    {
        foreach(CellController cell in cells)
        {
            if (cell.magnet != null)
            {
                cell.isMagnetActive = false;
                cell.magnet.SetActive(false);
            }
        }
        foreach(CellController cell in activeCells)
        {
            if (cell.magnet != null)
            {
                cell.isMagnetActive = false;
                cell.magnet.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Every magnet is re-parented under its placeholder at local zero. In the chain, index 0 is
    /// re-parented but not switched on, so only segments from index 1 on get an active magnet.
    /// </summary>
    public void EnableMagnets()
    {
        foreach(CellController cell in cells)
        {

            if (cell.magnet != null)
            {
                cell.isMagnetActive = true;
                cell.magnet.SetActive(true);
                cell.magnet.transform.parent = cell.magnetPlaceholder;
                cell.magnet.transform.localPosition = Vector2.zero;
            }
        }
        foreach(CellController cell in activeCells)
        {
            if (cell.magnet != null)
            {
                cell.magnet.transform.parent = cell.magnetPlaceholder;
                cell.magnet.transform.localPosition = Vector2.zero;
            }
        }
        for(int i = 1; i < activeCells.Count; i++)
        {
            if (activeCells[i].magnet != null)
            {
                activeCells[i].isMagnetActive = true;
                activeCells[i].magnet.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The start copy sits at the screen's left x with y 0. The three further segments are random
    /// pool picks chained edge to edge; Random.Range's upper bound is exclusive, so seed is always
    /// a valid index.
    /// </summary>
    public void initActiveCells()
    {
        activeCells.Add(Instantiate(startCell.gameObject).
                        GetComponent<CellController>());
        print("active [0] = "+activeCells[0]);
        activeCells[0].Init();
        activeCells[0].transform.parent = activeSellsGroup.transform;
        activeCells[0].gameObject.SetActive(true);

        activeCells[0].gameObject.transform.position = Vector2.right* (GetScreen.left);

        for(int i = 1; i < ACTIVE_CELLS_COUNT; i++)
        {
            int seed = Random.Range(0, cells.Count);

            activeCells.Add(cells[seed]);
            cells.RemoveAt(seed);

            activeCells[i].transform.parent = activeSellsGroup.transform;
            activeCells[i].gameObject.SetActive(true);

            activeCells[i].gameObject.transform.position = activeCells[i - 1].edge.transform.position;
        }
    }

    /// <summary>
    /// Retires at most one segment per call, once its edge is cellOffset (2) units past the
    /// screen's left side.
    /// </summary>
    public void UpdateCellsCount()
    {
        if (activeCells[0].edge.transform.position.x < (GetScreen.left - cellOffset))
        {
            activeCells[0].gameObject.SetActive(false);
            activeCells[0].RefreshStars();
            activeCells[0].RefreshPortals();
            // If the retiring segment still held uncollected gas and the gas amount is under 0.4,
            // the gas moves to the next segment so the player gets another chance.
            if (activeCells[0].isGasActive && ScoreController.Instance.gasAmount < 0.4f)
            {

                activeCells[0].isGasActive = false;
                activeCells[1].gas.transform.localPosition = Vector2.zero;
                activeCells[1].gas.SetActive(true);
                activeCells[1].isGasActive = true;
                ScoreController.Instance.isGasCollected = false;
            }

            // Destroy is deferred to the end of the frame, so the reparenting below still works on
            // a destroyed start cell.
            if (activeCells[0].tag != "StartCell")
                cells.Add(activeCells[0]);
            else
                Destroy(activeCells[0].gameObject);

            activeCells[0].gameObject.transform.parent = cellsGroup.transform;
            activeCells[0].gameObject.transform.position = Vector2.zero;
            activeCells.RemoveAt(0);

            // The retired cell is already back in the pool, so it can be picked again right away.
            int seed = Random.Range(0, cells.Count);

            activeCells.Add(cells[seed]);
            cells.RemoveAt(seed);

            activeCells[activeCells.Count-1].transform.parent = activeSellsGroup.transform;
            activeCells[activeCells.Count-1].gameObject.SetActive(true);

            // The new last segment starts at the edge of the one before it, keeping the chain
            // seamless.
            activeCells[activeCells.Count-1].gameObject.transform.position = activeCells[activeCells.Count - 2].edge.transform.position;
        }
    }

    /// <summary>
    /// Each segment is processed before recycling. New gas then goes on the second-to-last segment,
    /// one behind the newest, once it is needed and the previous can was collected.
    /// </summary>
    public void UpdateCells()
    {
        foreach(CellController cell in activeCells)
        {
            cell.Process();
        }
        UpdateCellsCount();
        if (ScoreController.Instance.isGasNeeded && ScoreController.Instance.isGasCollected)
        {
            activeCells[activeCells.Count-2].gas.transform.localPosition = Vector2.zero;
            activeCells[activeCells.Count-2].gas.SetActive(true);
            activeCells[activeCells.Count-2].isGasActive = true;
            ScoreController.Instance.isGasCollected = false;
        }
    }

    public void UpdateTutorial()
    {
        // Shows the next tip only when tips are on, TUTORIAL_TIME has passed since the last hide,
        // and tips remain.
        if (PlayerPrefs.GetInt("ShowTips") == 1 &&
            Time.time - lastTutorialTime >= TUTORIAL_TIME &&
            lastTutorial < tutorials.Count)
        {
            ShowTutorial(lastTutorial);
            lastTutorial++;
        }
    }

    /// <summary>
    /// Freezes play the same way Pause does but hides the pause button. With gameState Paused,
    /// Process returns early, so play resumes only when something calls HideTutorial.
    /// </summary>
    public void ShowTutorial(int n)
    {
        isPaused = true;
        tutorialObject.SetActive(true);
        Time.timeScale = 0f;
        ShowTipsButton.Init();
        gameState = GameState.Paused;
 
        tempPich = GameManager.Instance.propellerAudioSource.pitch;
        GameManager.Instance.propellerAudioSource.pitch = 0f;
        attack_btn.GetComponent<BoxCollider2D>().enabled = false;
        forceUp_btn.gameObject.SetActive(false);
        forceForward_btn.gameObject.SetActive(false);

        if (!PlayerController.Instance.isHasTouchedWater)
            PlayerController.Instance.SetAnimation("Idle");
        else
            PlayerController.Instance.SetAnimation("Paddle");

        tutorials[n].SetActive(true);
        openPausePannel_btn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores timing, sound and controls, hides every tutorial object and restarts the tip timer.
    /// Init calls it to enter the playing layout.
    /// </summary>
    public void HideTutorial()
    {
        lastTutorialTime = Time.time;
        Time.timeScale = 1f;
        GameManager.Instance.propellerAudioSource.pitch = tempPich;
        isPaused = false;
        forceUp_btn.gameObject.SetActive(true);
        forceForward_btn.gameObject.SetActive(true);

        forceUp_btn.ButtonUp();
        forceForward_btn.ButtonUp();
        attack_btn.GetComponent<BoxCollider2D>().enabled = true;
        gameState = GameState.Playing;
        openPausePannel_btn.gameObject.SetActive(true);
        tutorialObject.SetActive(false);

        foreach (var item in tutorials)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Gas has no null check, unlike magnets, so every cell must have one. Marking gas as collected
    /// and not needed stops UpdateCells from spawning more.
    /// </summary>
    public void DisableGas()
    {
        foreach(CellController cell in activeCells)
        {
            cell.gas.SetActive(false);
            cell.isGasActive = false;
        }
        foreach(CellController cell in cells)
        {
            cell.gas.SetActive(false);
            cell.isGasActive = false;
        }

        ScoreController.Instance.isGasCollected = true;
        ScoreController.Instance.isGasNeeded = false;
    }

    public void InitBeasts()
    {
        // Only Bird and Shark have their animators enabled.
        Bird.GetComponent<Animator>().enabled = true;
        Shark.GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// Releases and destroys every pooled and chained segment, then empties both lists so InitCells
    /// can rebuild them.
    /// </summary>
    private void ReleaseCells()
    {
        foreach(CellController cell in cells)
        {
            cell.Release();
            Destroy(cell.gameObject);
        }
        foreach(CellController cell in activeCells)
        {
            cell.Release();
            Destroy(cell.gameObject);
        }
        activeCells.Clear();
        cells.Clear();
    }

    public void InitGUI()
    {        
        Gui.SetActive(true);
        attack_btn.enabled = true;
        gasPrise = MIN_GAS_COST;
        musicButton.Init();
        soundButton.Init();
        pausePannel.SetAlignment();
        forceUp_btn.gameObject.SetActive(true);
        forceForward_btn.gameObject.SetActive(true);
        closePausePannel_btn.Init();
        openPausePannel_btn.Init();
        closePausePannel_btn.collider.enabled = false;
        openPausePannel_btn.collider.enabled = true;
        // Vector2.up times 0.3 gives zero width, which hides the close button until Pause scales
        // it up.
        closePausePannel_btn.transform.localScale = Vector2.up*THIRD_CAN_AMOUNT;
        openPausePannel_btn.transform.localScale = Vector2.one*THIRD_CAN_AMOUNT;
        buyingMenu.transform.localScale = Vector2.zero;
    }

    /// <summary>
    /// GUI, score and player are set up before InitCells, and the state is set to Playing last. The
    /// layer heights are matched to the player the same way MovePlayground does it. ShowTips
    /// defaults to 1 on the first run.
    /// </summary>
    public override void Init()
    { 
        isPaused = false;
        minFeatDist = MIN_FEAT_DIST;
        InitGUI();
        ScoreController.Instance.Init();
        player.Init();
        InitCells();
        Bird.Init();
        Shark.Init();
        Bee.Init();
        gameState = GameState.Playing;
        AudioController.PlayMusic(GameManager.Instance.musikAudioSource,
                                  LanguageAudio.Instance.GetSoundByName("MenuMusic"),
                                  true);

        Time.timeScale = 1f;
        speed = NORMAL_SPEED;

        grassMiddle.transform.position = new Vector3(grassMiddle.transform.position.x,
                                                     player.transform.localPosition.y * 0.1f - MIN_BIRD_HIT_DIST);
        mountains.position = new Vector3(mountains.transform.position.x,
                                                     player.transform.localPosition.y*0.17f - 1f);
        if (!PlayerPrefs.HasKey("ShowTips"))
            PlayerPrefs.SetInt("ShowTips", 1);

        HideTutorial();

        ManagerGoogle.Instance.ShowFullscreenBanner();
    }

    /// <summary>
    /// Undoes Init: destroys segments and releases the beasts, player and score.
    /// </summary>
    public override void Release()
    {
        ReleaseCells();
        Bird.Release();
        Shark.Release();
        Bee.Release();
        player.Release();
        ScoreController.Instance.Release();
        ManagerGoogle.Instance.ShowFullscreenBanner();
    }

    /// <summary>
    /// A pending back request wins: it clears the flag, switches to the menu and skips the frame.
    /// In Playing the order is scroll, player, segments, score, beasts, then the tutorial check.
    /// StartState waits for a touch or a left click.
    /// </summary>
    public override void Process()
    {
        if (GameManager.Instance.isLayOutBack)
        {
            GameManager.Instance.isLayOutBack = false;
            GameManager.Instance.LayoutTransition(GameManager.Scenes.Menu);
            return;
        }
        switch(gameState)
        {
            case GameState.Playing:
                MovePlayground();
                player.Process();
                UpdateCells();
                ScoreController.Instance.Process();
                Shark.Process();
                Bird.Process();
                Bee.Process();
                UpdateTutorial();
                break;
            case GameState.Tutorial:
                break;
            case GameState.Paused:
                return;
            case GameState.StartState:
                if (Input.touchCount > 0)
                    gameState = GameState.Playing;
                if (Input.GetMouseButtonDown(0))
                    gameState = GameState.Playing;
                break;
        }
    }
}
