/*
 * Runs a play session. GameStart shows an intro overlay, and each level then spawns a target at a
 * random horizontal offset and subscribes to its flick, divide and fail events. A flick animates a
 * trail. A divide turns the two piece sizes into a percentage, scores it, shows the graph and
 * starts the next level a second later. A fail shows the result screen once. The level, total
 * score, best accuracy and background index are fields shared by these handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using HyperCasual.Vibration;

public class Game : MonoBehaviour
{
	[SerializeField] GameObject initialPosition;
    [SerializeField] Target target;
    [SerializeField] Fruit[] fruits;
	[SerializeField] Text levelText, leftText, rightText, messageText, detailMessageText, scoreLabelText;
	[SerializeField] TrailRenderer trail;
	[SerializeField] Image dark;
    [SerializeField] CircleGraph graph;
    [SerializeField] Image mask;
    [SerializeField] Result result;
    [SerializeField] Pause pause;
    [SerializeField] Button pauseButton;
	[SerializeField] Image background;
	[SerializeField] Color[] backgroundColors;
	[SerializeField] CutBackgrounds cut;

	private int level;

	private int totalScore;

	private bool alreadyFailed = false;

	private int backgroundIndex;

	/// <summary>
	/// Smallest distance from a 50/50 split seen so far, in percentage points; the large starting
	/// value remains if no cut succeeds.
	/// </summary>
	private float bestDiference = 999f;

	private float generateRange;

	private void Awake()
	{
		leftText.text = string.Empty;
		rightText.text = string.Empty;
		messageText.text = string.Empty;
		detailMessageText.text = string.Empty;
        mask.color = Color.clear;

		// Random starting colour; later close cuts advance the index, which wraps with modulo.
		backgroundIndex = Random.Range(0, backgroundColors.Length);
		background.color = backgroundColors[backgroundIndex % backgroundColors.Length];
    }

	public void GameStart()
	{
		// World x of the screen's top-right corner, made positive and scaled by 0.65; targets
		// spawn within plus or minus this distance of the start position.
		generateRange = Mathf.Abs(Camera.main.ScreenToWorldPoint(Camera.main.pixelRect.max).x * 0.65f);
		StartCoroutine(_GameStart());
	}

	private IEnumerator _GameStart()
	{
		messageText.text = "Start";
		detailMessageText.text = "Swipe a falling target.";
		var color = Color.clear;
		mask.enabled = true;
		yield return LerpUtil.Lerp(0.25f, (t) => 
		{
			color.a = t / 2;
			mask.color = color;
		});
		yield return new WaitForSeconds(1.5f);
		yield return LerpUtil.Lerp(0.40f, (t) =>
		{
			color.a = 0.5f - (t / 2);
			mask.color = color;
		});
		mask.enabled = false;
		yield return NextLevel();
	}

	private IEnumerator NextLevel()
	{
		level++;
		levelText.text = $"Level: {level}";
		messageText.text = string.Empty;
		detailMessageText.text = string.Empty;
		// Each level instantiates a new target from the prefab, wires its events and activates it
		// only after a 0.75-second wait.
		var t = Instantiate(target, initialPosition.transform.position, Quaternion.identity);
		t.transform.position += new Vector3(Random.Range(-generateRange, generateRange), 0.0f);
        var fruit = fruits[Random.Range(0, fruits.Length)];
        t.Init(fruit);
		t.OnFlicked += OnFlicked;
		t.OnDivided += OnDivided;
		t.OnFailed += OnFailed;
		trail.enabled = false;
		yield return new WaitForSeconds(0.75f);
		t.gameObject.SetActive(true);
	}

	private IEnumerator Succeeded(float per1, float angle)
	{
		var diff = Mathf.Abs(per1 - 50f);
		bestDiference = Mathf.Min(diff, bestDiference);
        // The distance is floored at 1 so the score is at most 100. For example, a 48/52 split
        // gives 100 / 2 = 50, and any split within 1 point gives 100.
        if (diff < 1.0f)
		{
			diff = 1.0f;
		}
		// Within 5 points, the background advances to the next colour and the old colour is wiped
		// away along the cut angle.
		if (diff <= 5f)
		{
			var nowColor = background.color;
			backgroundIndex++;
			background.color = backgroundColors[backgroundIndex % backgroundColors.Length];
			cut.Cut(angle, nowColor);
		}
		var score = (int)(100.0f / diff);
		var oldScore = totalScore;
		totalScore += score;
		StartCoroutine(graph.ShowGraph(per1, oldScore, totalScore));
		yield return new WaitForSeconds(1.0f);
		yield return NextLevel();
	}

	private void OnFlicked(Vector3 from, Vector3 to)
	{
		StartCoroutine(MoveTrail(from, to));
    }

	/// <summary>
	/// a and b are the piece sizes, and bf is a's share in percent, swapped for b's share when the
	/// swipe runs right to left. For example, a = 30 and b = 70 give 30, or 70 after the swap.
	/// </summary>
	private void OnDivided(int a, int b, Vector3 from, Vector3 to)
	{
		var c = a + b;
		var bf = ((float)a / c) * 100.0f;
		var af = 100.0f - bf;
		if (from.x > to.x)
		{
			var swap = bf;
			bf = af;
			af = swap;
		}
		var dir = to - from;
		// Swipe direction in degrees from the x axis, passed on to the background wipe.
		var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		StartCoroutine(Succeeded(bf, angle));
	}

	private IEnumerator MoveTrail(Vector3 from, Vector3 to)
	{
        from.z = 1;
		to.z = 1;
		var dir = to - from;
		// dir * (1000 / |dir|) has length 1000, so each end is pushed 1000 world units outward
		// along the swipe before the trail sweeps across in 0.2 seconds while the black overlay
		// fades.
		var rate = 1000.0f / dir.magnitude;
		from -= dir * rate;
        to += dir * rate;
		trail.enabled = true;
		dark.color = Color.black;
		var color = dark.color;
		yield return LerpUtil.Lerp(0.2f, (lerp) =>
		{
			trail.transform.position = Vector3.Lerp(from, to, lerp);
			color.a = Mathf.Lerp(1, 0, lerp);
			dark.color = color;
		});
		dark.color = Color.clear;
		// Waits for the trail's own lifetime before disabling it.
		yield return new WaitForSeconds(trail.time);
		trail.enabled = false;
	}

	private void OnFailed()
    { 
        // Only the first call has any effect, so the result screen is shown once.
        if (alreadyFailed)
        {
            return;
        }
		alreadyFailed = true;
        mask.enabled = true;
        mask.color = new Color(0.0f, 0.0f, 0.0f, 0.75f);
        pause.gameObject.SetActive(false);
        pauseButton.gameObject.SetActive(false);
        // Restores normal speed, since the pause menu slows time almost to a stop.
        Time.timeScale = 1;
        SettingsObject<VibrationManager>.Instance.Vibrate(VibrationManager.VibrationType.NotificationFailure);
		result.Show(level, totalScore, bestDiference);
	}
}
