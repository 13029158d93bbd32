// Stand-in of the Unity engine: its values, services and built-in components, with only the members
// that the game and its host call. Sound and vibration are printed, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// A 2D vector; it converts to and from Vector3 as in Unity.
	/// </summary>
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);

		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	/// <summary>
	/// A 3D vector.
	/// </summary>
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	}

	/// <summary>
	/// Rotations are not simulated; the identity is all the game passes.
	/// </summary>
	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	/// <summary>
	/// An RGBA colour with components from 0 to 1.
	/// </summary>
	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1, 1, 1);

		public static Color black => new Color(0, 0, 0);

		public static Color clear => new Color(0, 0, 0, 0);

		public override string ToString() => FormattableString.Invariant($"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})");
	}

	/// <summary>
	/// An RGBA colour in bytes.
	/// </summary>
	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	/// <summary>
	/// A rectangle from its lower left corner.
	/// </summary>
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 center => new Vector2(x + width / 2, y + height / 2);

		public Vector2 max => new Vector2(x + width, y + height);
	}

	/// <summary>
	/// The float maths the scripts use; Lerp clamps t.
	/// </summary>
	public static class Mathf
	{
		public const float Rad2Deg = 180f / MathF.PI;

		public static float Abs(float f) => Math.Abs(f);

		public static float Min(float a, float b) => Math.Min(a, b);

		public static float Clamp01(float t) => Math.Clamp(t, 0, 1);

		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

		public static float Atan2(float y, float x) => MathF.Atan2(y, x);
	}

	/// <summary>
	/// Random values, seeded anew each run.
	/// </summary>
	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);

		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do
				{
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				}
				while (v.magnitude > 1);
				return v;
			}
		}
	}

	/// <summary>
	/// The clock, advanced by Engine.Step in scaled frames of 1/60 s.
	/// </summary>
	public static class Time
	{
		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }

		public static float timeScale { get; set; } = 1;

		public static int frameCount { get; internal set; }
	}

	public enum KeyCode
	{
		Escape,
	}

	/// <summary>
	/// The input of the next frame, which the host sets before it steps the frame.
	/// </summary>
	public static class Input
	{
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool mouseDown, mouseUp;

		public static bool multiTouchEnabled { get; set; } = true;

		public static Vector3 mousePosition { get; set; }

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
	}

	/// <summary>
	/// An orthographic camera: orthographicSize world units from the centre of pixelRect to its top.
	/// </summary>
	public class Camera : Behaviour
	{
		public static Camera main => (Camera)Object.FindObjectOfType(typeof(Camera));

		public Rect pixelRect { get; set; }

		public float orthographicSize { get; set; } = 5;

		private float UnitsPerPixel => 2 * orthographicSize / pixelRect.height;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var (c, o) = (pixelRect.center, transform.position);
			return new Vector3((p.x - c.x) * UnitsPerPixel + o.x, (p.y - c.y) * UnitsPerPixel + o.y, p.z + o.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var (c, o) = (pixelRect.center, transform.position);
			return new Vector3((p.x - o.x) / UnitsPerPixel + c.x, (p.y - o.y) / UnitsPerPixel + c.y, p.z - o.z);
		}
	}

	/// <summary>
	/// Saved values, kept as key=value lines in a small text file: the one the environment variable
	/// UNITY_PLAYERPREFS names, else PlayerPrefs.txt in the working folder.
	/// </summary>
	public static class PlayerPrefs
	{
		private static string FilePath => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.txt";

		private static Dictionary<string, string> Read() => File.Exists(FilePath)
			? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();

		private static string Get(string key) => Read().GetValueOrDefault(key);

		private static void Set(string key, IFormattable value)
		{
			var values = Read();
			values[key] = value.ToString(null, CultureInfo.InvariantCulture);
			File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
		}

		public static float GetFloat(string key, float defaultValue = 0) =>
			Get(key) is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

		public static int GetInt(string key, int defaultValue = 0) => Get(key) is string v ? int.Parse(v) : defaultValue;

		public static void SetFloat(string key, float value) => Set(key, value);

		public static void SetInt(string key, int value) => Set(key, value);
	}

	/// <summary>
	/// A sound, known here by its name only.
	/// </summary>
	public class AudioClip : Object
	{
	}

	/// <summary>
	/// The speaker's stand-in: Play prints the clip's name and volume unless muted.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1;

		public bool mute { get; set; }

		public void Play()
		{
			if (!mute)
			{
				Console.WriteLine(FormattableString.Invariant($"[sound] {clip.name} at volume {volume:0.##}"));
			}
		}
	}

	/// <summary>
	/// Log lines go to the console.
	/// </summary>
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void LogWarning(object message) => Console.WriteLine("warning: " + message);

		public static void LogError(object message) => Console.WriteLine("error: " + message);
	}

	/// <summary>
	/// Quit sets isQuitting, and the host ends the run.
	/// </summary>
	public static class Application
	{
		public static bool isQuitting { get; internal set; }

		public static void Quit() => isQuitting = true;
	}

	/// <summary>
	/// Pixels row by row from the bottom.
	/// </summary>
	public class Texture2D : Object
	{
		private Color32[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			pixels = new Color32[width * height];
		}

		public int width { get; }

		public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();

		public Color32[] GetPixels32() => (Color32[])pixels.Clone();
	}

	/// <summary>
	/// A texture at a size. Create takes pivot as a fraction of rect and keeps it in pixels.
	/// </summary>
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public Vector2 pivot { get; private set; }

		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite
		{
			texture = texture,
			pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
			pixelsPerUnit = pixelsPerUnit,
		};
	}

	/// <summary>
	/// Shows a sprite, tinted by color; nothing is drawn here.
	/// </summary>
	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;
	}

	/// <summary>
	/// A trail that fades over time seconds; nothing is drawn here.
	/// </summary>
	public class TrailRenderer : Behaviour
	{
		public float time { get; set; } = 5;
	}

	/// <summary>
	/// Moved by Engine.Step under gravity times gravityScale.
	/// </summary>
	public class Rigidbody2D : Component
	{
		internal bool resting;

		public Vector2 velocity { get; set; }

		public float gravityScale { get; set; } = 1;
	}

	/// <summary>
	/// A box of size around its object's position.
	/// </summary>
	public class BoxCollider2D : Behaviour
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);

		internal bool Overlaps(BoxCollider2D other)
		{
			var (p, q) = (transform.position, other.transform.position);
			return Math.Abs(p.x - q.x) < (size.x + other.size.x) / 2 && Math.Abs(p.y - q.y) < (size.y + other.size.y) / 2;
		}
	}

	/// <summary>
	/// A contact, as OnCollisionEnter2D gets it: gameObject is the other object.
	/// </summary>
	public class Collision2D
	{
		internal Collision2D(GameObject other) => gameObject = other;

		public GameObject gameObject { get; }
	}

	/// <summary>
	/// A UI panel's visibility and input; alpha starts at 1.
	/// </summary>
	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1;

		public bool interactable { get; set; } = true;

		public bool blocksRaycasts { get; set; } = true;
	}

	/// <summary>
	/// An object of data, outside any scene.
	/// </summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
	}

	[AttributeUsage(AttributeTargets.Field)]
	/// <summary>
	/// A field that the scene's data sets.
	/// </summary>
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>
	/// AddComponent adds the required type first.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent(Type type) => this.type = type;
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// LoadScene: at the end of the frame every object not kept goes, and the scene registered under
	/// the name is built.
	/// </summary>
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
	}
}
