/*
 * Displays the outcome of one cut. ShowGraph takes the right side's share in percent and labels
 * both sides. It rates how close the split is to half, counts the score label up from the old
 * total to the new one, and then fades the panel out. The rating chooses the message, its colour
 * and the sound. For the closest band it also starts a colour-cycling text and a camera shake,
 * which run as separate coroutines alongside ShowGraph.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using HyperCasual.Vibration;

public class CircleGraph : MonoBehaviour
{
    [SerializeField] CanvasGroup canvasGroup;
	[SerializeField] Text leftText, rightText, messageText, scoreLabel, score;
	[SerializeField] Outline[] outlines;

	private const string perfectRichText = "<color=#f66>P</color><color=#ffa500>e</color><color=#ff0>r</color><color=#6c6>f</color><color=#0ff>e</color><color=#99f>c</color><color=#c6c>t</color>!";

	static readonly Color32[] perfectColors = new[]
	{
		new Color32(255, 096, 096, 255),
		new Color32(255, 255, 000, 255),
		new Color32(000, 255, 255, 255),
		new Color32(192, 096, 192, 255),
    };

    private void Awake()
	{
		canvasGroup.alpha = 0;
		score.text = string.Empty;
	}

	public IEnumerator ShowGraph(float percentage, int oldScore, int newScore)
	{
		var p = percentage / 100.0f;
		scoreLabel.text = string.Empty;
		messageText.text = string.Empty;
		canvasGroup.alpha = 1;
		ShowEvaluation(p);

        // With percentage 37, the left side shows 63% and the right shows 37%; {0:0} rounds to a
        // whole number.
        leftText.text = string.Format("{0:0}%", 100.0f - percentage);
		rightText.text = string.Format("{0:0}%", percentage);
        scoreLabel.text = "Score";
        foreach (var outline in outlines)
        {
            if (outline != null)
            {
                outline.effectColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);
            }
        }
		// Counts from oldScore to newScore over 0.25 seconds, truncating each step to an int.
		yield return LerpUtil.Lerp(0.25f, (lerp) =>
		{
			var k = (int)Mathf.Lerp(oldScore, newScore, lerp);
			score.text = k.ToString();
		});
		yield return new WaitForSeconds(0.75f);
		foreach (var outline in outlines)
		{
			if (outline != null)
			{
				outline.effectColor = Color.clear;
			}
		}
		// Squaring t makes the fade start slowly and speed up toward the end.
		yield return LerpUtil.Lerp(0.25f, (t) =>
		{
			var tc = t * t;
			canvasGroup.alpha = Mathf.Lerp(1.0f, 0.0f, tc);
		});
	}

	/// <summary>
	/// p is a 0 to 1 fraction, and its distance from 0.5 picks the band. For example, p = 0.53
	/// gives 0.03, which gives Perfect; p = 0.6 gives 0.1, which gives Great; anything beyond 0.15
	/// gives Good.
	/// </summary>
	private void ShowEvaluation(float p)
	{
		messageText.color = Color.white;
		var difference = Mathf.Abs(0.5f - p);
		if (difference <= 0.05f)
		{
			messageText.color = Color.white;
			StartCoroutine(PerfectText());
			StartCoroutine(ShakeCamera());
			SettingsObject<VibrationManager>.Instance.Vibrate(VibrationManager.VibrationType.UnityVibrate);
			AutoCreateSingletonMonoBehaviour<SoundManager>.Instance.PerfectDivide.Play();
		}
		else if (difference <= 0.15f)
		{
			messageText.text = "Great!";

			messageText.color = new Color32(125, 255, 066, 255);
			AutoCreateSingletonMonoBehaviour<SoundManager>.Instance.Divide.Play();
		}
		else
		{
			messageText.text = "Good!";
			messageText.color = new Color32(108, 255, 255, 255);
			AutoCreateSingletonMonoBehaviour<SoundManager>.Instance.Divide.Play();
		}
    }

	/// <summary>
	/// Steps through the four colours twice, holding each for 0.1 / 4 = 0.025 seconds, then
	/// replaces the plain text with rich text that colours each letter.
	/// </summary>
	private IEnumerator PerfectText()
	{
		messageText.text = "Perfect!";
		for (var i = 0; i < perfectColors.Length; i++)
		{
			messageText.color = perfectColors[i];
			yield return new WaitForSeconds(0.1f / perfectColors.Length);
		}
		for (var i = 0; i < perfectColors.Length; i++)
		{
			messageText.color = perfectColors[i];
			yield return new WaitForSeconds(0.1f / perfectColors.Length);
		}
		messageText.text = perfectRichText;
	}

	/// <summary>
	/// Moves the main camera to random points within 0.4 units of its start for 0.4 seconds,
	/// leaving it in place on every third frame, then puts it back at the start.
	/// </summary>
	private IEnumerator ShakeCamera()
	{
		var initialPosition = Camera.main.transform.position;
		var camTransform = Camera.main.transform;
		yield return LerpUtil.Lerp(0.4f, (t) =>
		{
			if (Time.frameCount % 3 == 0)
			{
				return;
			}
			camTransform.localPosition = initialPosition + Random.insideUnitSphere * 0.4f;
		});
		Camera.main.transform.position = initialPosition;
	}
}
