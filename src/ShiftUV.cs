/*
 * Animates a character's eyes by offsetting every UV of a private mesh copy, while two endless
 * coroutines run side by side. One plays a blink every 2 to 6 seconds; the other, every 5 to 15
 * seconds and only while the Character is nearly still, glances sideways, holds for 1 to 2 seconds
 * and returns to centre.
 */
using System.Collections;
using UnityEngine;

public class ShiftUV : MonoBehaviour
{
	private const float MAX_SHIFT = 0.015f;
	private const float BLINK_DELAY_MIN = 2f;
	private const float BLINK_DELAY_MAX = 6f;
	private const float SIGHT_DELAY_MIN = 5f;
	private const float SIGHT_DELAY_MAX = 15f;
	private const float SIGHT_TIME_MIN = 1f;
	private const float SIGHT_TIME_MAX = 2f;
	private const float SIGHT_SPEED = 0.9f;

	public SkinnedMeshRenderer Renderer;
	private Mesh _mesh;
	private Animator _anim;
	private Vector2[] _uv;
	private Character _char;

	private void Start()
	{
		_char = GetComponent<Character>();
		_anim = GetComponentInChildren<Animator>();
		// The mesh is cloned so the shared asset is not modified; OnDestroy destroys the clone.
		_mesh = Instantiate(Renderer.sharedMesh);
		Renderer.sharedMesh = _mesh;
		// The original UVs are kept as the baseline, so each offset replaces the last one instead
		// of adding to it.
		_uv = _mesh.uv;
		StartCoroutine(RandomEyeMove());
		StartCoroutine(RandomBlink());
	}

	private void OnDestroy()
	{
		if (_mesh)
			Destroy(_mesh);
	}

	private IEnumerator RandomBlink()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(BLINK_DELAY_MIN, BLINK_DELAY_MAX));
			_anim.Play("Eyes.girl_blink");
		}
	}

	private IEnumerator RandomEyeMove()
	{
		var v = Vector2.zero;
		var target = Vector2.zero;

		while (true)
		{
			while (v != target)
			{
				// At 0.9 UV per second a full 0.015 shift takes about 17 milliseconds, one or two
				// frames.
				v = Vector2.MoveTowards(v, target, Time.deltaTime * SIGHT_SPEED);
				SetEyeUV(v);
				yield return null;
			}

			if (v != Vector2.zero)
			{
				yield return new WaitForSeconds(Random.Range(SIGHT_TIME_MIN, SIGHT_TIME_MAX));

				target = Vector2.zero;
			}
			else
			{
				yield return new WaitForSeconds(Random.Range(SIGHT_DELAY_MIN, SIGHT_DELAY_MAX));

				// A moving character skips the glance and waits for another delay.
				if (_char.Speed < 0.01f)
				{
					// The horizontal offset is 95 to 100 percent of MAX_SHIFT and the vertical one
					// 10 to 15 percent, each with a random sign.
					target = new Vector2(
						(Random.Range(0, 2) == 0 ? -1 : 1) * Random.Range(MAX_SHIFT*0.95f, MAX_SHIFT),
						(Random.Range(0, 2) == 0 ? -1 : 1) * Random.Range(MAX_SHIFT * 0.1f, MAX_SHIFT * 0.15f)
						);

					_anim.Play("Eyes.girl_blink");
				}
			}
		}
	}

	private void SetEyeUV(Vector2 v)
	{
		var uv = new Vector2[_uv.Length];
		for (var i = 0; i < _mesh.uv.Length; i++)
		{
			uv[i] = _uv[i] + v;
		}

		_mesh.uv = uv;
	}
}
