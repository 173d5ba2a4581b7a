/*
 * Holds three level behaviours. One is a catcher that pulls collectables toward itself each frame.
 * Another is a collectable that, on touching a character, spawns a pooled effect, removes itself
 * and credits the level. The last switches camera following to a second camera.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

public class CoinCatcher : MonoBehaviour
{
	public bool Superior;

	private readonly HashSet<Transform> _coins = new HashSet<Transform>();

	[UsedImplicitly]
	private void OnTriggerEnter(Collider other)
	{
		// Ignores untagged objects and ones already being pulled. A non-Superior catcher takes
		// only coins, while a Superior one takes every kind.
		if (!other.CompareTag("Collectable") || _coins.Contains(other.transform))
		{
		}
		else if (!Superior)
		{
			Collectable collectable = other.GetComponent<Collectable>();
			if (!(collectable == null) && collectable.Kind == CollectableType.Coin)
			{
				_coins.Add(other.transform);
			}
		}
		else
		{
			_coins.Add(other.transform);
		}
	}

	private void Update()
	{
		if (_coins.Count == 0)
		{
			return;
		}
		foreach (Transform coin in _coins)
		{
			if (!(coin == null))
			{
				// The step scales with frame time at 3 units per second, so at 60 fps each frame
				// moves 0.05 units.
				coin.transform.position = Vector3.MoveTowards(coin.transform.position, base.transform.position, Time.deltaTime * 3f);
			}
		}
		// Pulled items are destroyed on pickup, so dead entries are pruned after the loop rather
		// than while iterating the set.
		_coins.RemoveWhere((Transform x) => x == null);
	}
}
public class Collectable : MonoBehaviour
{
	public CollectableType Kind;

	public GameObject PickupEffect;

	private void OnTriggerEnter(Collider col)
	{
		if (!col.CompareTag("Character"))
		{
			return;
		}
		GameObject effect = ObjectPoolController.Instantiate(PickupEffect);
		effect.GetComponent<Starburst>().AttachTo(col.attachedRigidbody.transform);
		UITools.Off(base.gameObject);
		UnityEngine.Object.Destroy(base.gameObject);
		switch (Kind)
		{
		case CollectableType.Coin:
			Level.Main.AddCoin();
			break;
		case CollectableType.Key:
			Level.Main.AddKey();
			break;
		case CollectableType.Chest:
			Level.Main.AddChest();
			break;
		}
	}
}
public class CthulhuCore : MonoBehaviour
{
	public Camera NewCamera;

	private void Awake()
	{
		Camera main = Camera.main;
		UITools.On(NewCamera.gameObject);
		// The follow target is copied before the old camera is turned off.
		NewCamera.GetComponent<CameraFollow>().Target = main.GetComponent<CameraFollow>().Target;
		Camera.SetupCurrent(NewCamera);
		UITools.Off(main.gameObject);
	}
}
