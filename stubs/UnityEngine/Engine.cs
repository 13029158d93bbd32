// Stand-in of the Unity engine: a plain, headless player loop that runs the game's scripts as the
// Unity player would (objects, components, messages, coroutines, scenes, 2D physics). It renders
// nothing; the host's part steps its frames and sets its input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The base of what the engine owns. A destroyed object compares equal to null, as in Unity.
	/// </summary>
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a), Alive(b));

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object other) => ReferenceEquals(this, other);

		public override int GetHashCode() => base.GetHashCode();

		private static Object Alive(Object o) => ReferenceEquals(o, null) || o.destroyed ? null : o;

		/// <summary>
		/// Destroy and DontDestroyOnLoad take GameObjects; Destroy acts at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

		public static T[] FindObjectsOfType<T>() where T : Object =>
			Engine.objects.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().ToArray();

		public static Object FindObjectOfType(Type type) => FindObjectsOfType<Component>().FirstOrDefault(type.IsInstanceOfType);

		/// <summary>
		/// Copies the component's GameObject, components and all, and returns this one's copy.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var source = ((Component)(Object)original).gameObject;
			var copy = new GameObject(source.name + "(Clone)");
			copy.activeSelf = false;
			copy.components.Clear();
			foreach (var c in source.components)
			{
				var k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				if (k is MonoBehaviour m)
				{
					m.awoken = m.started = false;
				}
				copy.components.Add(k);
			}
			copy.transform.position = position;
			copy.SetActive(source.activeSelf);
			return (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
		}
	}

	/// <summary>
	/// An object of a scene: a Transform first, then the components added to it.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			AddComponent<Transform>();
		}

		public bool activeSelf { get; internal set; } = true;

		public Transform transform => (Transform)components[0];

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		private Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!components.Any(r.type.IsInstanceOfType))
				{
					AddComponent(r.type);
				}
			}
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Wake(this);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public void SetActive(bool value)
		{
			activeSelf = value;
			Engine.Wake(this);
		}
	}

	/// <summary>
	/// A part of a GameObject.
	/// </summary>
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	/// <summary>
	/// A component that can be turned off.
	/// </summary>
	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	/// <summary>
	/// Position and angles only: there is no hierarchy, so local and world position are one.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 position { get; set; }

		public Vector3 localPosition { get => position; set => position = value; }

		public Vector3 eulerAngles { get; set; }
	}

	/// <summary>
	/// A script. Its messages (Awake, Start, Update, OnDestroy, OnCollisionEnter2D) are found by
	/// name, public or not, and called as the player calls them.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>
		/// The routine runs at once up to its first yield, then on with the frames.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			if (!c.MoveNext())
			{
				Engine.coroutines.Remove(c);
			}
			return c;
		}

		internal object Send(string message, params object[] args) =>
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
	}

	/// <summary>
	/// A running coroutine: its iterators, the innermost on top, and what it waits for.
	/// </summary>
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private Func<bool> waiting;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		/// <summary>
		/// Runs to the next wait; false once done. A nested iterator ends before its outer one goes on.
		/// </summary>
		internal bool MoveNext()
		{
			if (waiting != null && waiting())
			{
				return true;
			}
			while (stack.Count > 0)
			{
				if (!stack.Peek().MoveNext())
				{
					stack.Pop();
					continue;
				}
				switch (stack.Peek().Current)
				{
					case IEnumerator nested:
						stack.Push(nested);
						continue;
					case WaitForSeconds w:
						var end = Time.time + w.seconds;
						waiting = () => Time.time < end;
						break;
					case WaitUntil u:
						waiting = () => !u.predicate();
						break;
					default:
						waiting = null;
						break;
				}
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Waits the given seconds of scaled time.
	/// </summary>
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	/// <summary>
	/// Waits until the predicate holds, checked once a frame.
	/// </summary>
	public sealed class WaitUntil
	{
		internal readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
	}

	/// <summary>
	/// The stand-in's player loop, driven by the host: the scene builders it registered, the objects
	/// alive, and one frame step.
	/// </summary>
	public static class Engine
	{
		public const float FrameTime = 1.0f / 60.0f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		internal static string sceneToLoad;
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly Vector2 gravity = new Vector2(0, -9.81f);
		private static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		private static bool building;

		/// <summary>
		/// SceneManager.LoadScene(name) builds the scene by calling build.
		/// </summary>
		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		/// <summary>
		/// A new run of the player: every object goes, kept ones too, and the clock starts again.
		/// </summary>
		public static void Reset()
		{
			sceneToLoad = null;
			doomed.AddRange(objects);
			EndOfFrame();
			coroutines.Clear();
			contacts.Clear();
			Time.time = Time.deltaTime = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
			Application.isQuitting = false;
		}

		/// <summary>
		/// One frame: time, physics, Start and Update, coroutines, then destruction and scene loading.
		/// The input the host set is used up.
		/// </summary>
		public static void Step()
		{
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			Physics();
			var running = coroutines.ToList();
			foreach (var b in Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (!b.enabled || !b.gameObject.activeSelf)
				{
					continue;
				}
				if (!b.started)
				{
					b.started = true;
					if (b.Send("Start") is IEnumerator routine)
					{
						b.StartCoroutine(routine);
					}
				}
				b.Send("Update");
			}
			foreach (var c in running)
			{
				if (c.owner.destroyed || !c.MoveNext())
				{
					coroutines.Remove(c);
				}
			}
			EndOfFrame();
			Input.keysDown.Clear();
			Input.mouseDown = Input.mouseUp = false;
		}

		internal static void Wake(GameObject g)
		{
			if (building || !g.activeSelf)
			{
				return;
			}
			foreach (var m in g.components.OfType<MonoBehaviour>().Where(m => !m.awoken).ToList())
			{
				m.awoken = true;
				m.Send("Awake");
			}
		}

		private static void EndOfFrame()
		{
			if (sceneToLoad != null)
			{
				doomed.AddRange(objects.Where(g => !g.kept));
			}
			foreach (var g in doomed.Distinct().Where(g => !g.destroyed).ToList())
			{
				objects.Remove(g);
				g.destroyed = true;
				foreach (var c in g.components)
				{
					c.destroyed = true;
					if (c is MonoBehaviour m && m.awoken)
					{
						m.Send("OnDestroy");
					}
				}
			}
			doomed.Clear();
			if (sceneToLoad == null)
			{
				return;
			}
			var build = scenes[sceneToLoad];
			sceneToLoad = null;
			// Awake waits until the builder has set every field, as it waits for a scene's data.
			building = true;
			build();
			building = false;
			objects.ToList().ForEach(Wake);
		}

		/// <summary>
		/// Bodies fall and move; box colliders that begin to overlap send OnCollisionEnter2D to both
		/// objects, and a body that touches a collider with no body stops on it.
		/// </summary>
		private static void Physics()
		{
			foreach (var r in Object.FindObjectsOfType<Rigidbody2D>().Where(r => !r.resting))
			{
				r.velocity += gravity * (r.gravityScale * Time.deltaTime);
				r.transform.position += (Vector3)(r.velocity * Time.deltaTime);
			}
			var boxes = Object.FindObjectsOfType<BoxCollider2D>();
			var touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (var i = 0; i < boxes.Length; i++)
			{
				for (var j = i + 1; j < boxes.Length; j++)
				{
					var (a, b) = (boxes[i], boxes[j]);
					var (ra, rb) = (a.GetComponent<Rigidbody2D>(), b.GetComponent<Rigidbody2D>());
					if ((ra == null && rb == null) || !a.Overlaps(b))
					{
						continue;
					}
					touching.Add((a, b));
					if (contacts.Contains((a, b)))
					{
						continue;
					}
					if (ra == null || rb == null)
					{
						var body = ra ?? rb;
						body.resting = true;
						body.velocity = new Vector2(0, 0);
					}
					Collide(a.gameObject, b.gameObject);
					Collide(b.gameObject, a.gameObject);
				}
			}
			contacts = touching;
		}

		private static void Collide(GameObject g, GameObject other)
		{
			foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
			{
				m.Send("OnCollisionEnter2D", new Collision2D(other));
			}
		}
	}
}
