// Stand-in of the Unity engine: the UI components and events that the game and its host use. Nothing
// is drawn; the host prints their state.
using System;

namespace UnityEngine.Events
{
	/// <summary>
	/// The listeners of a UI event, called in turn.
	/// </summary>
	public class UnityEvent
	{
		private Action calls;

		public void AddListener(Action call) => calls += call;

		public void Invoke() => calls?.Invoke();
	}

	/// <summary>
	/// The listeners of a UI event with a value.
	/// </summary>
	public class UnityEvent<T0>
	{
		private Action<T0> calls;

		public void AddListener(Action<T0> call) => calls += call;

		public void Invoke(T0 arg0) => calls?.Invoke(arg0);

		/// <summary>
		/// A control's value setter: a new value is kept and fires the event.
		/// </summary>
		internal void Change(ref T0 field, T0 value)
		{
			if (!Equals(field, value))
			{
				field = value;
				Invoke(value);
			}
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	/// <summary>
	/// A UI element with a colour.
	/// </summary>
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	/// <summary>
	/// A UI text; the host prints it.
	/// </summary>
	public class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
	}

	/// <summary>
	/// A UI image, filled to fillAmount.
	/// </summary>
	public class Image : Graphic
	{
		public float fillAmount { get; set; } = 1;
	}

	/// <summary>
	/// The outline of a UI text.
	/// </summary>
	public class Outline : Behaviour
	{
		public Color effectColor { get; set; }
	}

	/// <summary>
	/// The host's tap invokes onClick.
	/// </summary>
	public class Button : Behaviour
	{
		public UnityEvent onClick { get; } = new UnityEvent();
	}

	/// <summary>
	/// onValueChanged fires when the value changes.
	/// </summary>
	public class Slider : Behaviour
	{
		private float current;

		public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

		public float value { get => current; set => onValueChanged.Change(ref current, value); }
	}

	/// <summary>
	/// onValueChanged fires when isOn changes.
	/// </summary>
	public class Toggle : Behaviour
	{
		private bool on = true;

		public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

		public bool isOn { get => on; set => onValueChanged.Change(ref on, value); }
	}
}
