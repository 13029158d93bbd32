/*
 * Wipes away the previous background colour. Cut tints the two images, rotates them to the cut
 * angle and shows them. Their fill then shrinks from full to empty over 1.25 seconds, after which
 * they are hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CutBackgrounds : MonoBehaviour
{
	[SerializeField] private Image b1, b2;

	private void Awake()
	{
		b1.enabled = false;
		b2.enabled = false;
	}

	public void Cut(float angle, Color color)
	{
		b1.color = color;
		b2.color = color;
		b1.transform.eulerAngles = new Vector3(0, 0, angle);
		b2.transform.eulerAngles = new Vector3(0, 0, angle);
		b1.enabled = true;
		b2.enabled = true;
		StartCoroutine(_Cut());
	}

	private IEnumerator _Cut()
	{
		yield return LerpUtil.Lerp(1.25f, (t) =>
		{
			// t runs from 0 to 1, so the fill goes from 1 down to 0.
			var per = 1 - t;
			b1.fillAmount = per;
			b2.fillAmount = per;
		});
		b1.enabled = false;
		b2.enabled = false;
	}


}
