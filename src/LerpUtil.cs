/*
 * Coroutine that calls an action each frame with elapsed time divided by duration, starting at 0,
 * then once more with exactly 1; with a zero duration only 1 is passed.
 */
using UnityEngine;
using System.Collections;
using System;

public static class LerpUtil
{
	public static IEnumerator Lerp(float duration, Action<float> action)
	{
		var time = 0.0f;
		while (time < duration)
		{
			var lerp = time / duration;
			action(lerp);
			time += Time.deltaTime;
			yield return null;
		}
		action(1.0f);
	}

}
