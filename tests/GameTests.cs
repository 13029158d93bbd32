/*
 * Xunit tests drive the game with text commands passed to Host.Do, such as tap, wait, swipe, key,
 * slide and toggle, and check the screen text each command returns. They also count lines in the
 * captured console output. The constructor redirects the console before booting, so boot output is
 * counted too. Some tests reach components through FindObjectsOfType and call game methods or set
 * fields directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static System.FormattableString;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the game through the example's scenes and the stand-in's frames, each test from a new boot
/// with a fresh PlayerPrefs file; what the stand-ins print is read from the console.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Collects everything written to the console after the constructor's SetOut. Printed searches
	/// this whole log, so counts include output from every boot and command in the test.
	/// </summary>
	private readonly StringWriter log = new StringWriter();

	public GameTests()
	{
		// Each test object writes its own new temporary file path into this variable before it
		// boots.
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.GetTempFileName());
		// Redirected before Host.Boot so the boot's own output, such as the local-player line,
		// lands in the log.
		Console.SetOut(log);
		Host.Boot();
	}

	/// <summary>
	/// Single throws when there are zero or several objects of T, so every Find also asserts that
	/// exactly one exists.
	/// </summary>
	private static T Find<T>() where T : Component => Object.FindObjectsOfType<T>().Single();

	/// <summary>
	/// Regex.Escape makes the brackets in lines like "[sound] Collision" match literally.
	/// </summary>
	private int Printed(string line) => Regex.Matches(log.ToString(), Regex.Escape(line)).Count;

	private static void Play()
	{
		// The three-second wait passes the intro message, so a Target is falling once Play
		// returns.
		Host.Do("tap Start");
		Host.Do("wait 3");
	}

	/// <summary>
	/// A swipe from top to bottom, offset screen pixels right of the fruit's centre (96 to a unit,
	/// 1.5 to one of the fruit's 64 pixels).
	/// </summary>
	private static string Cut(float offset, float toY = 10)
	{
		// The swipe keeps the same screen x from top to bottom. Invariant formatting keeps a dot
		// as the decimal separator in any culture.
		var x = Camera.main.WorldToScreenPoint(Find<Target>().transform.position).x + offset;
		return Host.Do(Invariant($"swipe {x} 950 {x} {toY}"));
	}

	[Fact]
	public void BootInitialisesTheServicesLogsInAndOpensMain()
	{
		Assert.Equal(1, Printed("playing as a local player"));
		Assert.Contains("buttons: Settings, Pause, Start", Host.Do("wait 0"));
	}

	[Fact]
	public void StartShowsTheIntroThenTheFirstTargetFalls()
	{
		var screen = Host.Do("tap Start");
		Assert.Contains("Message: Start\nDetail: Swipe a falling target.", screen);
		Host.Do("wait 3");
		var y = Find<Target>().transform.position.y;
		Assert.Contains("Level: Level: 1", Host.Do("wait 0.5"));
		Assert.True(Find<Target>().transform.position.y < y);
	}

	[Fact]
	public void AnEvenCutIsPerfectScoresWipesTheBackgroundAndStartsTheNextLevel()
	{
		Play();
		// The background line is saved before the cut so the assertion below can show a perfect
		// cut replaces it.
		var before = Host.Do("wait 0").Split('\n').First(l => l.StartsWith("background"));
		var screen = Cut(0);
		Assert.Contains("Left: 50%\nRight: 50%", screen);
		Assert.Contains("Rating: Perfect!", screen);
		Assert.DoesNotContain(before, screen);
		Assert.Equal(1, Printed("[sound] PerfectDivide"));
		Assert.Equal(1, Printed("[vibration] UnityVibrate"));
		Assert.Contains("Score: 100", Host.Do("wait 0.5"));
		Assert.Contains("Level: Level: 2", Host.Do("wait 0.6"));
		Host.Do("wait 1");
		// Each Wipe image must end both disabled and with no fill left.
		Assert.All(Object.FindObjectsOfType<Image>().Where(i => i.name.StartsWith("Wipe")), i => Assert.False(i.enabled || i.fillAmount > 0));
	}

	[Fact]
	public void AFruitOnTheGroundShowsTheResultAndRetryStartsAfresh()
	{
		Play();
		Cut(0);
		Host.Do("wait 0.1");
		Assert.Equal(0, Printed("[sound] Collision"));
		Host.Do("wait 2");
		// The next fruit falls onto a half that has landed.
		var (half, target) = (Object.FindObjectsOfType<DividedTarget>()[0].transform, Find<Target>().transform);
		// Only x changes, so the falling fruit keeps its height but now lies above a landed half.
		target.position = new Vector3(half.position.x, target.position.y);
		var screen = Host.Do("wait 6");
		Assert.Equal(2, Printed("[sound] Collision"));
		Assert.Contains("NewRecord: New Record!\nResultScore: 100\nBest: 0", screen);
		Assert.Contains("buttons: Retry, Settings\npanels: Result", screen);
		Assert.Contains("buttons: Settings, Pause, Start\npanels: \n", Host.Do("tap Retry"));
	}

	[Fact]
	public void EscapePausesResumeGoesOnAndRetryLoadsMainAfresh()
	{
		Play();
		Assert.Contains("panels: Pause", Host.Do("key escape"));
		var y = Find<Target>().transform.position.y;
		Host.Do("wait 2");
		// Compared to three decimal places. While paused, two seconds of waiting leave the fruit
		// where it was.
		Assert.Equal(y, Find<Target>().transform.position.y, 3);
		Host.Do("tap Resume");
		Assert.Equal(1, Time.timeScale);
		Host.Do("key escape");
		Assert.Contains("buttons: Settings, Pause, Start", Host.Do("tap Pause Retry"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void SettingsAreSavedAndReadBackAtTheNextMainAndSilenceVibration()
	{
		// Moving a slider before Settings has been opened leaves SEVolume at 1.
		Find<Slider>().value = 0.5f;
		Assert.Equal(1, AutoCreateSingletonMonoBehaviour<SoundManager>.Instance.SEVolume);
		Host.Do("tap Settings");
		Host.Do("slide SE 0.3");
		Host.Do("toggle Vibration");
		Host.Do("tap Close");
		// The second boot keeps the same PlayerPrefs path, so the values saved here are read back.
		Host.Boot();
		Assert.Contains("SE: 0.3\nVibration: off", Host.Do("tap Settings"));
		Play();
		Cut(0);
		Host.Do("wait 8");
		Assert.Equal(0, Printed("[vibration]"));
		Assert.Contains("[sound] PerfectDivide at volume 0.3", log.ToString());
	}

	[Fact]
	public void CountDownReportsWholeSecondsTimesOutOnceAndStopsOnContinueOrCancel()
	{
		var countDown = new GameObject("CountDown").AddComponent<CountDown>();
		var calls = new List<string>();
		void Count(float seconds) => countDown.StartCountDown(seconds, s => calls.Add(s.ToString()), () => calls.Add("time-out"), () => calls.Add("continue"), () => calls.Add("cancel"));
		Count(2.5f);
		Host.Do("wait 4");
		Count(2.5f);
		countDown.DoContinue();
		Host.Do("wait 4");
		Count(2.5f);
		countDown.DoCancel();
		Host.Do("wait 4");
		Count(0);
		Host.Do("wait 1");
		// A 2.5-second count reports 2, 1 and 0, then times out once. Continue and cancel stop the
		// count with no number reported. A zero count times out at once.
		Assert.Equal(new[] { "2", "1", "0", "time-out", "continue", "cancel", "time-out" }, calls);
	}

	[Fact]
	public void TheSplitCountsPixelsEitherSideAndRatesTheCut()
	{
		Play();
		// A swipe that starts and ends at y 950 has no length, and a swipe 100 pixels right, about
		// 67 fruit pixels, misses the fruit. Neither one splits it.
		Assert.DoesNotContain("%", Cut(0, 950));
		Assert.False(Find<TrailRenderer>().enabled);
		Assert.DoesNotContain("%", Cut(100));
		var background = Host.Do("wait 0").Split('\n').First(l => l.StartsWith("background"));
		// 24 screen pixels is 16 fruit pixels right of centre, so the left part is 48 of 64
		// pixels, which is 75%.
		var screen = Cut(24);
		Assert.Contains("Left: 75%\nRight: 25%", screen);
		Assert.Contains("Rating: Good!", screen);
		Assert.Contains("Score: 4", Host.Do("wait 0.5"));
		Host.Do("wait 1.5");
		screen = Cut(-10);
		Assert.Contains("Left: 39%\nRight: 61%", screen);
		Assert.Contains("Rating: Great!", screen);
		// Unlike a perfect cut, the Good and Great cuts leave this background line unchanged.
		Assert.Contains(background, screen);
		Assert.Contains("Score: 13", Host.Do("wait 0.5"));
	}

	[Fact]
	public void ResultMarksOnlyABeatenRecordAndShowsAnAdOnlyAfterLevelThree()
	{
		Find<Result>().Show(3, 0, 999);
		var screen = Host.Do("wait 2");
		Assert.DoesNotContain("New Record", screen);
		Assert.Equal(0, Printed("[ad]"));
		// Level 4 is past three, so this call shows one ad, and the sound is unmuted again
		// afterwards.
		Find<Result>().Show(4, 10, 5);
		Assert.Contains("NewRecord: New Record!\nResultScore: 10\nBest: 0", Host.Do("wait 2"));
		Assert.Equal(1, Printed("[ad]"));
		Assert.False(AutoCreateSingletonMonoBehaviour<SoundManager>.Instance.Mute);
		// After a reboot the saved best of 10 is shown, and a score of 5 does not beat it.
		Host.Boot();
		Find<Result>().Show(1, 5, 5);
		screen = Host.Do("wait 2");
		Assert.Contains("ResultScore: 5\nBest: 10", screen);
		Assert.DoesNotContain("New Record", screen);
	}

	[Fact]
	public void SoundManagerTakesItsThreeSourcesInTurnAndMutesThemAll()
	{
		var sound = AutoCreateSingletonMonoBehaviour<SoundManager>.Instance;
		// Four fetches give only three distinct sources, and the fourth is the first one again.
		var sources = Enumerable.Range(0, 4).Select(_ => sound.FetchSE()).ToList();
		Assert.Equal(3, sources.Distinct().Count());
		Assert.Same(sources[0], sources[3]);
		sound.Mute = true;
		sound.Divide.Play();
		sound.Mute = false;
		sound.Glass.Play();
		Assert.Equal(0, Printed("[sound] Divide"));
		Assert.Equal(1, Printed("[sound] Glass"));
	}

	[Fact]
	public void TheFailureIsShownOnce()
	{
		Play();
		// Reads the private OnFailed delegate by reflection so it can be called twice directly.
		var failed = (Action)typeof(Target).GetField("OnFailed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find<Target>());
		failed();
		failed();
		Assert.Equal(1, Printed("[vibration] NotificationFailure"));
	}
}
