using DG.Tweening;
using UnityEngine;

/// <summary>
/// The round's distance score, the diamonds (kept from round to round) and the gas in the tank; ends
/// the round when the tank is empty and the balloon is down on the water.
/// </summary>
public class ScoreController : BaseController
{
	public static ScoreController Instance;

	// A full tank lasts 20 s of burner.
	private const float GAS_BURN_RATE = 0.05f;

	// Below this level a can is asked for; UpdateCellsCount moves a missed can on at the same level.
	private const float LOW_GAS_AMOUNT = 0.4f;

	public TextMesh scoreText;
	public TextMesh diamondsText;
	public Transform gasBar;

	public float score { get; set; }
	public int diamonds { get; set; }
	public float gasAmount { get; set; }
	public bool isGasNeeded { get; set; }
	public bool isGasCollected { get; set; }

	// Set while a can is on its way: DisableGas clears isGasNeeded when a can is taken, and its gas
	// arrives 0.2 s later.
	private bool isGasAsked;

	void Awake()
	{
		Instance = this;
	}

	public override void Init()
	{
		score = 0;
		diamonds = PlayerPrefs.GetInt("Diamonds");
		gasAmount = PlaygroundController.FULL_CAN_AMOUNT;
		isGasNeeded = false;
		isGasCollected = true;
		isGasAsked = false;
		UpdateScores();
	}

	public void AddScore(int count)
	{
		diamonds += count;
		UpdateScores();
	}

	public void UpdateScores()
	{
		PlayerPrefs.SetInt("Diamonds", diamonds);
		scoreText.text = ((int)(score * 0.1f)).ToString();
		diamondsText.text = diamonds.ToString();
		gasBar.localScale = new Vector3(gasAmount, gasBar.localScale.y, 1f);
	}

	public void AddGas()
	{
		gasAmount = PlaygroundController.FULL_CAN_AMOUNT;
		isGasAsked = false;
		UpdateScores();
	}

	public void GetDamage(float damage)
	{
		gasAmount = Mathf.Max(0f, gasAmount - damage / 100f);
	}

	public override void Process()
	{
		PlayerController player = PlaygroundController.Instance.player;
		if (player.isMovingUp || (player.isForcing && !player.isHasTouchedWater))
		{
			gasAmount = Mathf.Max(0f, gasAmount - GAS_BURN_RATE * Time.deltaTime);
		}
		if (gasAmount < LOW_GAS_AMOUNT && !isGasAsked)
		{
			isGasNeeded = true;
			isGasAsked = true;
		}
		UpdateScores();

		if (gasAmount <= 0f && player.isHasTouchedWater)
		{
			PlaygroundController.Instance.gameState = PlaygroundController.GameState.Buying;
			Time.timeScale = 0f;
			DOTween.defaultTimeScaleIndependent = true;
			PlaygroundController.Instance.InitBuyingMenu();
		}
	}
}
