using System;
using UnityEngine;

/// <summary>
/// The falling fruit. A swipe across it counts the sprite's opaque pixels on each side of the swipe
/// line; when both sides have some, it splits into two halves. Touching the ground fails.
/// </summary>
public class Target : MonoBehaviour
{
	[SerializeField] private DividedTarget half;
	[SerializeField] private float splitSpeed = 1.0f;

	public event Action<Vector3, Vector3> OnFlicked;
	public event Action<int, int, Vector3, Vector3> OnDivided;
	public event Action OnFailed;

	private Fruit fruit;
	private Vector3 touchPosition;
	private bool failed = false;

	public void Init(Fruit fruit)
	{
		this.fruit = fruit;
		var spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = fruit.sprite;
		spriteRenderer.color = fruit.blendColor;
	}

	private void Update()
	{
		if (failed)
		{
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			touchPosition = Input.mousePosition;
		}
		// A release where the finger was pressed is a tap, not a swipe.
		if (!Input.GetMouseButtonUp(0) || (Input.mousePosition - touchPosition).magnitude == 0)
		{
			return;
		}
		var from = Camera.main.ScreenToWorldPoint(touchPosition);
		var to = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		OnFlicked?.Invoke(from, to);
		Divide(from, to);
	}

	/// <summary>
	/// a counts the pixels on the left of the line seen from "from" towards "to", b those on the
	/// right. The line runs on beyond both points, as the trail does.
	/// </summary>
	private void Divide(Vector3 from, Vector3 to)
	{
		var sprite = fruit.sprite;
		var width = sprite.texture.width;
		var pixels = sprite.texture.GetPixels32();
		var dir = to - from;
		int a = 0, b = 0;
		for (var i = 0; i < pixels.Length; i++)
		{
			if (pixels[i].a == 0)
			{
				continue;
			}
			// The centre of the pixel in the world, placed by the sprite's pivot and pixels per unit.
			var x = transform.position.x + (i % width + 0.5f - sprite.pivot.x) / sprite.pixelsPerUnit;
			var y = transform.position.y + (i / width + 0.5f - sprite.pivot.y) / sprite.pixelsPerUnit;
			if (dir.x * (y - from.y) - dir.y * (x - from.x) > 0)
			{
				a++;
			}
			else
			{
				b++;
			}
		}
		if (a == 0 || b == 0)
		{
			return;
		}
		OnDivided?.Invoke(a, b, from, to);
		// The halves fly apart at right angles to the cut.
		var push = new Vector2(-dir.y, dir.x) * (splitSpeed / dir.magnitude);
		foreach (var side in new[] { 1.0f, -1.0f })
		{
			var divided = Instantiate(half, transform.position, Quaternion.identity);
			divided.CurrentFruit = fruit;
			var spriteRenderer = divided.GetComponent<SpriteRenderer>();
			spriteRenderer.sprite = fruit.sprite;
			spriteRenderer.color = fruit.blendColor;
			divided.GetComponent<Rigidbody2D>().velocity = push * side;
			divided.gameObject.SetActive(true);
		}
		Destroy(gameObject);
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		// Only the first touch of the ground fails; no swipe is taken after it.
		if (failed || collision.gameObject.GetComponent<Ground>() == null)
		{
			return;
		}
		failed = true;
		OnFailed?.Invoke();
	}
}
