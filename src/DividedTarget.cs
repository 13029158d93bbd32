/*
 * Plays the collision sound at most once per object, on its first 2D collision with an object
 * whose name differs from its own.
 */
using UnityEngine;


public class DividedTarget : MonoBehaviour
{
	public Fruit CurrentFruit { get; set; }

	bool played = false;

	void OnCollisionEnter2D(Collision2D collision)
	{
		// Contacts with an object of the same name are ignored and do not use up the single sound.
		if (collision.gameObject.name == this.gameObject.name)
		{
			return;
		}

		// 一つしか SE は鳴らさない
		if (played)
		{
			return;
		}

		played = true;

		AutoCreateSingletonMonoBehaviour<SoundManager>.Instance.Collision.Play();
	}
}
