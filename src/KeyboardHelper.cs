/*
 * Sends Escape key releases to registered handlers in order of weight, highest first. A handler
 * that returns false stops the chain, so an upper layer can consume the key. The static API works
 * through _main, which Awake sets.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

[UsedImplicitly]
public class KeyboardHelper : MonoBehaviour
{
	private readonly List<KeyEventHandler> _escHandlers = new List<KeyEventHandler>();
	private static KeyboardHelper _main;

	private void Awake()
	{
		_main = this;
	}

	private void OnDestroy()
	{
		_main = null;
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// The list is sorted by ascending weight, so walking it backwards calls the heaviest
			// handler first.
			for (var i = _escHandlers.Count - 1; i >= 0; i--)
			{
				var handler = _escHandlers[i];
				if (!handler.Process())
				{
					break;
				}
			}
		}
	}

	public static void AddHandler(Func<bool> handler, string name, int weight = 0)
	{
		_main._escHandlers.Add(new KeyEventHandler {Process = handler, Weight = weight, Name = name});
		// List.Sort is not stable, so handlers with equal weight have no guaranteed order.
		_main._escHandlers.Sort(_main.Comparison);
	}

	public static void RemoveHandler(Func<bool> handler)
	{
		if (_main == null) return;
		// Only the first entry holding this delegate is removed.
		var i = _main._escHandlers.FindIndex(x => x.Process == handler);
		if (i >= 0)
		{
			_main._escHandlers.RemoveAt(i);
		}
	}

	private int Comparison(KeyEventHandler h1, KeyEventHandler h2)
	{
		return h1.Weight.CompareTo(h2.Weight);
	}
}

public class KeyEventHandler
{
	public string Name;
	public int Weight;
	public Func<bool> Process;
}
