/*
 * Countdown driven by Update. StartCountDown stores four callbacks and a deadline, and Update then
 * reports the remaining whole seconds about once a second. The countdown ends through a timeout,
 * DoContinue or DoCancel, and each of these clears the counting state before calling its own
 * callback.
 */
using UnityEngine;
using System;

public class CountDown : MonoBehaviour
{
	private Action<int> onCountDown;
	private Action onTimeOut;
	private Action onContinue;
	private Action onCancel;
	private bool counting;
	private float timeLimit;
	private float nextCountDownTime;

	private void Update()
	{
		if (!counting)
		{
			return;
		}
		// No second is reported in the frame that times out, and Clear stops the later ones.
		if (Time.time > timeLimit)
		{
			Clear();
			onTimeOut();
		}
		else if (Time.time > nextCountDownTime)
		{
			nextCountDownTime = Time.time + 1;
			// Truncates, so 4.7 seconds left is reported as 4.
			var remain = (int)(timeLimit - Time.time);
			onCountDown(remain);
		}
	}

	/// <summary>
	/// nextCountDownTime is not reset here, so the first report comes on the first counting frame
	/// whose time is past the stored value, which starts at zero.
	/// </summary>
	public void StartCountDown(float duration, Action<int> onCountDown, Action onTimeOut, Action onContinue, Action onCancel)
	{
		this.onCountDown = onCountDown;
		this.onTimeOut = onTimeOut;
		this.onContinue = onContinue;
		this.onCancel = onCancel;
		this.counting = true;
		this.timeLimit = Time.time + duration;
	}

	public void DoContinue()
	{
		Clear();
		onContinue();
	}

	public void DoCancel()
	{
		Clear();
		onCancel();
	}

	private void Clear()
	{
		counting = false;
		timeLimit = 0;
	}
}
