/*
 * End-of-game screen. Show reads the stored best score, registers the new score, marks whether it
 * is a record and formats the best accuracy. A coroutine then fades the panel in and counts the
 * score up. Past level 3, with an interstitial ready, it mutes sound around the ad before
 * revealing Retry.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using HyperCasual;
using HyperCasual.Ads;
using HyperCasual.User;

public class Result : MonoBehaviour
{
	[SerializeField] CanvasGroup canvasGroup;
    [SerializeField] Button retry;
    [SerializeField] Text scoreText, bestScoreText, newRecordText, bestDiffText;

	private void Awake()
	{
        canvasGroup.alpha = 0.0f;
        retry.gameObject.SetActive(false);
	}

    public void Retry()
    {
        SceneManager.LoadScene("Main");
    }

	public void Show(int level, int score, float bestDiff)
    {
        // Read before RegisterScore so that the comparison and the label use the previous best.
        var beforeScore =SettingsObject<UserDataManager>.Instance.GetBestScore();
        bestScoreText.text = beforeScore.ToString();
        SettingsObject<UserDataManager>.Instance.RegisterScore(score, 0, 0);
        var newRecord = score > beforeScore;
        newRecordText.gameObject.SetActive(newRecord);
        if (score > 0)
        {
            // bestDiff is in percentage points from 50%, so dividing by 100 and using the P format
            // shows 2.5 as about ±2.50%.
            bestDiffText.text = $"Best Acc. ±{(bestDiff / 100.0f):P}";
        }
        else
        {
            bestDiffText.text = string.Empty;
        }
		StartCoroutine(_Show(level, score));
	}

	private IEnumerator _Show(int level, int score)
	{
		yield return new WaitForSeconds(0.5f);
		canvasGroup.Show();
		yield return LerpUtil.Lerp(1.0f, (t) =>
		{
			var k = (int)Mathf.Lerp(0, score, t);
			scoreText.text = k.ToString();
		});
		yield return new WaitForSeconds(0.2f);

		// Both the completion and the error callbacks unmute sound and show Retry, so the button
		// appears either way.
		if (level > 3 && SettingsObject<AdManager>.Instance.IsInterstitialLoaded())
		{
			AutoCreateSingletonMonoBehaviour<SoundManager>.Instance.Mute = true;
			SettingsObject<AdManager>.Instance.ShowInterstitial(() =>
			{
				AutoCreateSingletonMonoBehaviour<SoundManager>.Instance.Mute = false;
				retry.gameObject.SetActive(true);
			},
			(e) =>
			{
				AutoCreateSingletonMonoBehaviour<SoundManager>.Instance.Mute = false;
				retry.gameObject.SetActive(true);
			});
		}
		else
		{
			retry.gameObject.SetActive(true);
		}
	}
}
