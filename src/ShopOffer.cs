/*
 * Shows one shop row's amount and price, and on tap passes the stored amount and price to the
 * handler Shop supplied in Init.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopOffer : MonoBehaviour
{
	public TMPro.TextMeshProUGUI Amount;

	public TMPro.TextMeshProUGUI Price;

	public Button BuyButton;

	public GameObject Gem;

	private bool _gem;

	private int _amount;

	private float _price;

	private Shop _shop;

	private UnityEngine.Events.UnityAction<int, float> _handler;

	public void Init(Shop shop, int amount, float price, UnityAction<int, float> handler = null, bool gem = true)
	{
		_gem = gem;
		_amount = amount;
		_price = price;
		_shop = shop;
		_handler = handler;
		// An amount of -1 marks a row without a count, and its label is left blank.
		if (amount == -1)
		{
			Amount.text = string.Empty;
		}
		else
		{
			Amount.text = $"x{_amount}";
		}
		// Gem prices print as whole numbers such as 225; other prices use two decimals, so 1.99
		// stays 1.99.
		if (_gem)
		{
			Price.text = $"{_price}";
		}
		else
		{
			Price.text = $"{_price:0.00}";
		}
		UITools.Turn(Gem, _gem);
		Refresh();
	}

	private void OnDestroy()
	{
	}

	[UsedImplicitly]
	public void BuyOffer()
	{
		_handler(_amount, _price);
	}

	public void Refresh()
	{
		if (_gem)
		{
		}
	}

	public void SetPriceStr(string str)
	{
		// A row without a price string cannot be bought.
		if (string.IsNullOrEmpty(str))
		{
			Price.text = "???";
			BuyButton.interactable = false;
		}
		else
		{
			Price.text = str;
		}
	}
}
