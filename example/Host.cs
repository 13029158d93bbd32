// The host's part, which the Unity player plays: it builds the scenes, steps the engine stand-in's
// frames, takes typed touches and taps, and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds "Boot" and "Main" as the scenes would be, then plays typed commands, one a line.
/// </summary>
public static class Host
{
	/// <summary>
	/// The texts and controls by name, with the panel they lie on (null for none): they show, and
	/// take taps, only while it does.
	/// </summary>
	private static readonly Dictionary<string, (Component item, CanvasGroup panel)> ui = new Dictionary<string, (Component, CanvasGroup)>();
	private static Image background;

	/// <summary>
	/// Boots, prints the first screen, then runs each input line through Do until input ends or
	/// Application.Quit sets isQuitting.
	/// </summary>
	private static void Main()
	{
		Boot();
		Console.Write(Screen());
		string line;
		while (!Application.isQuitting && (line = Console.ReadLine()) != null)
		{
			Console.Write(Do(line));
		}
	}

	/// <summary>
	/// A new run: the boot scene, which opens Main.
	/// </summary>
	public static void Boot()
	{
		// Reset destroys every object, kept ones too, and restarts the clock, so a second Boot
		// starts from nothing.
		Engine.Reset();
		Engine.RegisterScene("Boot", () => Add<ApplicationInitializer>("ApplicationInitializer"));
		Engine.RegisterScene("Main", BuildMain);
		// LoadScene only records the name; the Boot builder runs at the end of the next frame.
		SceneManager.LoadScene("Boot");
		// 0.1 s is round(0.1 × 60) = 6 frames, enough for Boot's scene to be built and run.
		Wait(0.1f);
	}

	/// <summary>
	/// Carries out one command and returns the screen after it, or a short error.
	/// </summary>
	public static string Do(string line)
	{
		// name joins every word after the first with single spaces, so "tap Pause Retry" finds
		// "Pause Retry" even when typed with extra spaces.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var name = string.Join(" ", words.Skip(1));
		try
		{
			// An empty line gives null here and falls to the default case.
			switch (words.FirstOrDefault())
			{
				case "wait":
					Wait(Number(words[1]));
					break;
				case "swipe":
					Swipe(new Vector3(Number(words[1]), Number(words[2])), new Vector3(Number(words[3]), Number(words[4])));
					break;
				// Shown returns null for an unknown or hidden name, so the pattern fails and the
				// command falls to the default message.
				case "tap" when Shown(name) is Button button:
					button.onClick.Invoke();
					Engine.Step();
					break;
				case "key" when name == "escape":
					Input.keysDown.Add(KeyCode.Escape);
					Engine.Step();
					break;
				// The slider's name is only words[1], so it must be one word; words[2] is the
				// value.
				case "slide" when Shown(words[1]) is Slider slider:
					slider.value = Number(words[2]);
					Engine.Step();
					break;
				case "toggle" when Shown(name) is Toggle toggle:
					toggle.isOn = !toggle.isOn;
					Engine.Step();
					break;
				default:
					return $"? {line}: no such command, or nothing of that name on screen\n";
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			// Only parse and missing-word errors become a message, e.g. "wait x" or "swipe 1 2";
			// any other exception propagates.
			return $"? {line}: {e.Message}\n";
		}
		return Screen();
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same under every locale.
	/// </summary>
	private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	private static void Wait(float seconds)
	{
		// The frame count is rounded: "wait 1" steps 60 frames, "wait 0.01" one (0.6 rounds to 1),
		// and "wait 0.005" none.
		for (var i = 0; i < Math.Round(seconds / Engine.FrameTime); i++)
		{
			Engine.Step();
		}
	}

	/// <summary>
	/// The finger goes down at from and up at to, four frames later.
	/// </summary>
	private static void Swipe(Vector3 from, Vector3 to)
	{
		// Five frames at 0, ¼, ½, ¾ and all the way; the press is on the first and the release on
		// the last, which is where Target measures the swipe.
		for (var i = 0; i <= 4; i++)
		{
			Input.mousePosition = Vector3.Lerp(from, to, i / 4f);
			Input.mouseDown = i == 0;
			Input.mouseUp = i == 4;
			Engine.Step();
		}
	}

	/// <summary>
	/// An item counts as shown only if it is registered, its object is active, and its panel is
	/// absent or has alpha above 0.
	/// </summary>
	private static Component Shown(string name) =>
		ui.TryGetValue(name, out var e) && e.item.gameObject.activeSelf && (e.panel == null || e.panel.alpha > 0) ? e.item : null;

	private static string Screen()
	{
		var screen = new StringBuilder(FormattableString.Invariant($"--- {Time.time:0.00} s\n"));
		foreach (var name in ui.Keys)
		{
			// Rich text tags are drawn, not shown.
			var shown = Shown(name) switch
			{
				Text text => Regex.Replace(text.text, "<[^>]*>", string.Empty),
				Slider slider => slider.value.ToString(CultureInfo.InvariantCulture),
				Toggle toggle => toggle.isOn ? "on" : "off",
				_ => string.Empty,
			};
			// Hidden items, buttons and empty texts give an empty string and are left out; buttons
			// are listed on their own line.
			if (shown != string.Empty)
			{
				screen.Append($"{name}: {shown}\n");
			}
		}
		screen.Append("buttons: " + string.Join(", ", ui.Keys.Where(n => Shown(n) is Button)) + "\n");
		// FindObjectsOfType skips inactive objects, so only panels on active objects with alpha
		// above 0 are named.
		var panels = Object.FindObjectsOfType<CanvasGroup>().Where(p => p.alpha > 0).Select(p => p.name);
		screen.Append("panels: " + string.Join(", ", panels) + "\n");
		screen.Append($"background: {background.color}\n");
		foreach (var sprite in Object.FindObjectsOfType<SpriteRenderer>())
		{
			// With the camera at the origin, 960 pixels tall and orthographicSize 5, one unit is
			// 96 pixels; the spawn point (0, 4) prints as (270, 864). Inactive prefabs are not
			// listed.
			var p = Camera.main.WorldToScreenPoint(sprite.transform.position);
			screen.Append($"{sprite.name} at ({p.x:0}, {p.y:0})\n");
		}
		return screen.ToString();
	}

	private static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

	private static T Ui<T>(string name, CanvasGroup panel = null) where T : Component
	{
		var item = Add<T>(name);
		ui[name] = (item, panel);
		return item;
	}

	/// <summary>
	/// Sets [SerializeField] fields by name, as the scene's data would: name, value, name, value...
	/// </summary>
	private static void Set(Object target, params object[] fields)
	{
		// fields holds name/value pairs; GetField looks only at non-public instance fields, so a
		// public or misspelt name gets null and throws.
		for (var i = 0; i < fields.Length; i += 2)
		{
			target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
		}
	}

	/// <summary>
	/// An inactive object to instantiate, with a sprite, a body and a box the size of the sprite.
	/// </summary>
	private static T Prefab<T>(string name, float gravityScale) where T : Component
	{
		var prefab = Add<T>(name);
		// Deactivated before anything else is added, so the prefab never gets Awake, Update or
		// physics and is never printed; its copies are inactive too.
		prefab.gameObject.SetActive(false);
		prefab.gameObject.AddComponent<SpriteRenderer>();
		prefab.gameObject.AddComponent<Rigidbody2D>().gravityScale = gravityScale;
		prefab.gameObject.AddComponent<BoxCollider2D>();
		return prefab;
	}

	private static void BuildMain()
	{
		// Clearing keeps a later build of Main from holding names of destroyed objects.
		ui.Clear();
		var camera = Add<Camera>("Main Camera");
		// A 540 × 960 screen; with the default orthographicSize of 5 it shows 10 units tall and
		// 5.625 wide.
		camera.pixelRect = new Rect(0, 0, 540, 960);
		camera.transform.position = new Vector3(0, 0, -10);
		var sound = Add<SoundManager>("SoundManager");
		// Each public AudioClip field gets a clip named after the field, so the printed sound
		// lines carry the field's name.
		foreach (var clip in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
		{
			clip.SetValue(sound, new AudioClip { name = clip.Name });
		}
		var ground = Add<Ground>("Ground");
		ground.transform.position = new Vector3(0, -5.5f);
		// A 20 × 1 box with no body, its top at y = −5; a falling body stops on it at first
		// overlap.
		ground.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(20, 1);
		var spawn = new GameObject("Spawn");
		spawn.transform.position = new Vector3(0, 4);

		// A blank placeholder fruit: an opaque square of 64 pixels, one unit wide.
		var texture = new Texture2D(64, 64);
		// Every pixel is opaque, so Target.Divide counts all 4096 of them.
		texture.SetPixels32(Enumerable.Repeat(new Color32(255, 255, 255, 255), 64 * 64).ToArray());
		// The centre pivot becomes (32, 32) pixels, and 64 pixels per unit makes the square one
		// unit wide, matching the default 1 × 1 box.
		var square = Sprite.Create(texture, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f), 64);
		// All three fruits share the square and differ only by tint.
		var fruits = new[] { new Color(1, 0.3f, 0.3f), new Color(1, 0.8f, 0.2f), new Color(0.5f, 1, 0.3f) }
			.Select(c => new Fruit { sprite = square, blendColor = c }).ToArray();
		var target = Prefab<Target>("Target", 0.1f);
		Set(target, "half", Prefab<DividedTarget>("Half", 1));

		var graph = Add<CircleGraph>("Graph");
		var graphPanel = graph.gameObject.AddComponent<CanvasGroup>();
		// Left, Right and ScoreLabel are handed to both the graph and Game, so both write the same
		// texts.
		var (left, right, scoreLabel) = (Ui<Text>("Left", graphPanel), Ui<Text>("Right", graphPanel), Ui<Text>("ScoreLabel", graphPanel));
		Set(graph, "canvasGroup", graphPanel, "leftText", left, "rightText", right, "messageText", Ui<Text>("Rating", graphPanel),
			"scoreLabel", scoreLabel, "score", Ui<Text>("Score", graphPanel), "outlines", new[] { Add<Outline>("Outline") });

		var result = Add<Result>("Result");
		var resultPanel = result.gameObject.AddComponent<CanvasGroup>();
		var retry = Ui<Button>("Retry", resultPanel);
		retry.onClick.AddListener(result.Retry);
		var newRecord = Ui<Text>("NewRecord", resultPanel);
		newRecord.text = "New Record!";
		Set(result, "canvasGroup", resultPanel, "retry", retry, "scoreText", Ui<Text>("ResultScore", resultPanel),
			"bestScoreText", Ui<Text>("Best", resultPanel), "newRecordText", newRecord, "bestDiffText", Ui<Text>("BestAcc", resultPanel));

		var pause = Add<Pause>("Pause");
		// GetComponent finds a CanvasGroup here only if Pause's type adds one through
		// RequireComponent.
		var pausePanel = pause.GetComponent<CanvasGroup>();
		pausePanel.Hide();
		Ui<Button>("Resume", pausePanel).onClick.AddListener(pause.ResumePlay);
		Ui<Button>("Pause Retry", pausePanel).onClick.AddListener(pause.Retry);
		Ui<Button>("Quit", pausePanel).onClick.AddListener(pause.Quit);

		var settings = Add<Settings>("Settings");
		var settingsPanel = settings.gameObject.AddComponent<CanvasGroup>();
		settingsPanel.Hide();
		Set(settings, "seVolumeSlider", Ui<Slider>("SE", settingsPanel), "vibrationToggle", Ui<Toggle>("Vibration", settingsPanel), "canvasGroup", settingsPanel);
		// No panel, so Settings shows whenever its object is active.
		Ui<Button>("Settings").onClick.AddListener(settings.Show);
		Ui<Button>("Close", settingsPanel).onClick.AddListener(settings.Close);

		var cut = Add<CutBackgrounds>("CutBackgrounds");
		Set(cut, "b1", Add<Image>("Wipe1"), "b2", Add<Image>("Wipe2"));
		background = Add<Image>("Background");
		var game = Add<Game>("Game");
		var pauseButton = Ui<Button>("Pause");
		pauseButton.onClick.AddListener(pause.Show);
		var start = Ui<Button>("Start");
		start.onClick.AddListener(game.GameStart);
		// Listeners run in order: the game starts, then the button hides and drops off the buttons
		// line.
		start.onClick.AddListener(() => start.gameObject.SetActive(false));
		// Each name must match a non-public field of Game, as Set requires.
		Set(game, "initialPosition", spawn, "target", target, "fruits", fruits, "levelText", Ui<Text>("Level"), "leftText", left,
			"rightText", right, "messageText", Ui<Text>("Message"), "detailMessageText", Ui<Text>("Detail"), "scoreLabelText", scoreLabel,
			"trail", Add<TrailRenderer>("Trail"), "dark", Add<Image>("Dark"), "graph", graph, "mask", Add<Image>("Mask"), "result", result,
			"pause", pause, "pauseButton", pauseButton, "background", background, "cut", cut,
			"backgroundColors", new[] { new Color(0.2f, 0.6f, 0.9f), new Color(0.9f, 0.5f, 0.7f), new Color(0.6f, 0.9f, 0.5f) });
	}
}
