/*
 * Plays a clip on the next pooled effect source. It does nothing unless a SoundManager is already
 * cached, so it never creates one.
 */
using UnityEngine;

public static class SoundExtension
{
	public static void Play(this AudioClip audio)
	{
		if (!AutoCreateSingletonMonoBehaviour<SoundManager>.Exists)
		{
			return;
		}
		var se = AutoCreateSingletonMonoBehaviour<SoundManager>.Instance.FetchSE();
		se.clip = audio;
		se.Play();
	}
}
