/*
 * Runs the persistent shop window and the currency bar. Init registers the instance that the
 * static helpers use and hooks currency, locale and store events. Start then sets up each offer
 * row with its amount, price and handler. Spending handlers deduct gems, save and call RefreshBar,
 * which compares stored balances with the last shown ones to update counters and float plus or
 * minus numbers. Store and ad results arrive in CompletePurchase or CompletePurchaseTwo, and
 * Update keeps the free-grant countdowns current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class Shop : MonoBehaviour {
	/// <summary>
	/// These are indices into AllTabs. Apply uses the same order 0 to 4 for Counters, Deltas and
	/// Anims, so those arrays must be laid out coins, candy, balls, gems, energy.
	/// </summary>
	public const int COINS_TAB = 0;

	public const int CANDY_TAB = 1;

	public const int BALL_TAB = 2;

	public const int GEM_TAB = 3;

	public const int ENERGY_TAB = 4;

	/// <summary>
	/// Set by Init and cleared in OnDestroy. Every static member dereferences it, so none may run
	/// before Init.
	/// </summary>
	private static Shop _main;

	[UsedImplicitly]
	public GameObject ShopCanvas;

	[UsedImplicitly]
	public TextMeshProUGUI Banner;

	public BaseWindow Win;

	[UsedImplicitly]
	public Toggle[] AllTabs;

	[UsedImplicitly]
	public Animator[] Anims;

	[UsedImplicitly]
	public TextMeshProUGUI[] Counters;

	[UsedImplicitly]
	public TextMeshProUGUI[] Deltas;

	[UsedImplicitly]
	public ShopOffer[] OfferCoins;

	[UsedImplicitly]
	public ShopOffer[] OfferCandy;

	[UsedImplicitly]
	public ShopOffer[] OfferBalls;

	[UsedImplicitly]
	public ShopOffer[] OfferGems;

	[UsedImplicitly]
	public ShopOffer[] OfferEnergy;

	[UsedImplicitly]
	public string AnimUpKey = "Floating Number Up";

	[UsedImplicitly]
	public string AnimDnKey = "Floating Number Dn";

	public TextMeshProUGUI WatchAdText;

	public TextMeshProUGUI InfiniteText;

	public GameObject EnergyLimitedRoot;

	public GameObject EnergyUnlimitedRoot;

	public BaseWindow InfoDialog;

	public TextMeshProUGUI InfoDialogText;

	public TextMeshProUGUI InfoDialogOk;

	[Header("Free Candy Countdown")]
	public Button GetFreeCandy;

	public TextMeshProUGUI FreeCandyText;

	public GameObject CandyCountdown;

	public TextMeshProUGUI CandyCountdownValue;

	[Header("Free Ball Countdown")]
	public Button GetFreeBall;

	public TextMeshProUGUI FreeBallText;

	public GameObject BallCountdown;

	public TextMeshProUGUI BallCountdownValue;

	[UsedImplicitly]
	[Header("Energy Countdown")]
	public TextMeshProUGUI EnergyCountdown;

	public Button EnergyAdButton;

	/// <summary>
	/// Blocks a second ad coroutine while one is waiting or playing. It is cleared once a result is
	/// handled.
	/// </summary>
	private bool _adRequested;

	private int _adPolls;

	private string SoundTab = "tab";

	private string SoundFolder = "open_folder";

	/// <summary>
	/// While true, the next NewTab call stays silent, so opening the shop plays only the folder
	/// sound.
	/// </summary>
	private bool _start = true;

	/// <summary>
	/// These hold the balances as of the last refresh, used to work out how much each one changed.
	/// </summary>
	private int _coins;

	private int _candy;

	private int _guides;

	private int _gems;

	private int _energy;

	/// <summary>
	/// These hold the values last written into each counter. Starting at -1 forces the first
	/// refresh to write every counter, even zero balances.
	/// </summary>
	private int _coins0 = -1;

	private int _candy0 = -1;

	private int _guides0 = -1;

	private int _gems0 = -1;

	private int _energy0 = -1;

	public Animation Medal;

	public TextMeshProUGUI MedalText;

	public Image PurchaseGems;

	public Image PurchaseEnergy;

	/// <summary>
	/// Must be called before any static member, and keeps the shop alive across scene loads.
	/// EventCurrencyUpdated runs at once so the ad button matches stored energy before any currency
	/// event.
	/// </summary>
	public void Init()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		_main = this;
		KeyboardHelper.AddHandler(Handler, string.Concat("(", base.name, ")"), 1000);
		HideBar();
		Immortal.Main.OnCurrency.AddListener(EventCurrencyUpdated);
		Immortal.LocaleChanged.AddListener(HandleLocaleChanged);
		Purchaser.OnStoreInitialized.AddListener(EventStoreInit);
		EventCurrencyUpdated();
	}

	public static void ShowInfoDialog(string str)
	{
		_main.InfoDialogText.text = str;
		_main.InfoDialog.Open();
	}

	/// <summary>
	/// Relabels everything, picks the banner for whichever tab is on, and refreshes the bar without
	/// floating deltas so a language change does not animate balances.
	/// </summary>
	private void HandleLocaleChanged()
	{
		InfoDialogOk.text = Local.T._("OKAY");
		FreeCandyText.text = Local.T._("Collect");
		FreeBallText.text = Local.T._("Collect");
		WatchAdText.text = Local.T._("Watch\nAdvertisement");
		if (AllTabs[COINS_TAB].isOn)
		{
			Banner.text = Local.T._("Get Coins");
		}
		else if (AllTabs[CANDY_TAB].isOn)
		{
			Banner.text = Local.T._("Get Candy");
		}
		else if (AllTabs[BALL_TAB].isOn)
		{
			Banner.text = Local.T._("Get Balls of Yarn");
		}
		else if (AllTabs[GEM_TAB].isOn)
		{
			Banner.text = Local.T._("Get Gems");
		}
		else if (AllTabs[ENERGY_TAB].isOn)
		{
			SetEnergyBanner();
		}
		InfiniteText.text = Local.T._("INFINITE");
		RefreshBar(false);
	}

	private void SetEnergyBanner()
	{
		// Unlimited power takes precedence. Otherwise zero energy shows the shortage text.
		Banner.text = ((!Database.Data.UnlimitedPower) ? ((Database.Data.Energy != 0) ? Local.T._("Get Energy") : Local.T._("Not enough Energy")) : Local.T._("UNLIMITED POWER"));
	}

	private void EventCurrencyUpdated()
	{
		if (AllTabs[ENERGY_TAB].isOn)
		{
			SetEnergyBanner();
		}
		// The energy ad is offered only while Energy is below MAX_ENERGY.
		EnergyAdButton.interactable = Database.Data.Energy < Database.MAX_ENERGY;
	}

	[UsedImplicitly]
	private void OnDestroy()
	{
		if (Immortal.Main != null)
		{
			Immortal.Main.OnCurrency.RemoveListener(EventCurrencyUpdated);
		}
		Immortal.LocaleChanged.RemoveListener(HandleLocaleChanged);
		Purchaser.OnStoreInitialized.RemoveListener(EventStoreInit);
		KeyboardHelper.RemoveHandler(Handler);
		_main = null;
	}

	private void EventStoreInit()
	{
		Debug.Log("STORE INIT CALLBACK");
		// Fills the four gem rows with the store's price strings. An empty string shows ??? and
		// disables that row's buy button.
		OfferGems[0].SetPriceStr(Purchaser.GetItemPrice("gems_1"));
		OfferGems[1].SetPriceStr(Purchaser.GetItemPrice("gems_2"));
		OfferGems[2].SetPriceStr(Purchaser.GetItemPrice("gems_3"));
		OfferGems[3].SetPriceStr(Purchaser.GetItemPrice("gems_4"));
	}

	[UsedImplicitly]
	private void Start()
	{
		Debug.Log("SHOP START");
		// BuyOffer later hands back each row's amount and price, so row 1 deducts 225 gems and
		// adds 25000 coins.
		OfferCoins[0].Init(this, 10000, 100f, BuyCoinsForGems);
		OfferCoins[1].Init(this, 25000, 225f, BuyCoinsForGems);
		OfferCoins[2].Init(this, 50000, 400f, BuyCoinsForGems);
		OfferCoins[3].Init(this, 100000, 700f, BuyCoinsForGems);
		OfferCandy[0].Init(this, Database.FREE_CANDY, 0f, BuyCandyForGems);
		OfferCandy[1].Init(this, 20, 50f, BuyCandyForGems);
		OfferCandy[2].Init(this, 100, 225f, BuyCandyForGems);
		OfferCandy[3].Init(this, 200, 400f, BuyCandyForGems);
		OfferBalls[0].Init(this, Database.FREE_GUIDE, 0f, BuyBallsForGems);
		OfferBalls[1].Init(this, 10, 50f, BuyBallsForGems);
		OfferBalls[2].Init(this, 50, 225f, BuyBallsForGems);
		OfferBalls[3].Init(this, 100, 400f, BuyBallsForGems);
		// With gem false, the price prints with two decimals and the gem icon is hidden.
		// EventStoreInit later overwrites the price with the store string.
		OfferGems[0].Init(this, 100, -1f, BuyGems, false);
		OfferGems[1].Init(this, 550, -1f, BuyGems, false);
		OfferGems[2].Init(this, 1200, -1f, BuyGems, false);
		OfferGems[3].Init(this, 2600, -1f, BuyGems, false);
		OfferEnergy[0].Init(this, Database.ENERGY_GRANT_AMOUNT, 0f, null);
		OfferEnergy[1].Init(this, 10, 20f, BuyEnergyForGems);
		// Amount -1 leaves the amount label blank. The handler ignores the amount and sets
		// UnlimitedPower.
		OfferEnergy[2].Init(this, -1, 200f, BuyInfEnergyForGems);
		OfferEnergy[3].Init(this, 1, 0f, ShowAdForEnergy);
		HandleLocaleChanged();
		GetComponent<Purchaser>().StartPurchaser();
	}

	[UsedImplicitly]
	private void Update()
	{
		if (EnergyCountdown.isActiveAndEnabled)
		{
			EnergyCountdown.text = Database.GetEnergyCountdown();
		}
		if (Database.Data == null)
		{
			Debug.LogError("DATA ASSERT FAILED");
			Debug.Break();
		}
		// Compares local wall-clock hours. For example, with an interval of 24 and a last grant 25
		// hours ago, Collect shows instead of the countdown.
		if ((System.DateTime.Now - Database.Data.LastCandyGrant).TotalHours > (double)Database.CANDY_GRANT_INTERVAL)
		{
			UITools.On(GetFreeCandy.gameObject);
			UITools.Off(CandyCountdown);
		}
		else
		{
			UITools.Off(GetFreeCandy.gameObject);
			UITools.On(CandyCountdown);
			CandyCountdownValue.text = Database.GetCandyCountdown();
		}
		if ((System.DateTime.Now - Database.Data.LastBallGrant).TotalHours > (double)Database.BALL_GRANT_INTERVAL)
		{
			UITools.On(GetFreeBall.gameObject);
			UITools.Off(BallCountdown);
		}
		else
		{
			UITools.Off(GetFreeBall.gameObject);
			UITools.On(BallCountdown);
			BallCountdownValue.text = Database.GetBallCountdown();
		}
	}

	[UsedImplicitly]
	public void GrantFreeCandy()
	{
		// Stamping the time restarts the countdown that Update checks. Saving then persists both
		// the stamp and the candy before the bar animates the gain.
		Database.Data.LastCandyGrant = System.DateTime.Now;
		Database.Data.AddCandy(Database.FREE_CANDY);
		Database.Save(true);
		RefreshBar();
	}

	[UsedImplicitly]
	public void GrantFreeBall()
	{
		Database.Data.LastBallGrant = System.DateTime.Now;
		Database.Data.AddGuide(Database.FREE_GUIDE);
		Database.Save(true);
		RefreshBar();
	}

	private IEnumerator ShowAdWhenReady()
	{
		// Checks every half second. The counter passes 20 on the 21st failed check, about 10
		// seconds in, and that reports a failed video.
		while (!Advertisement.IsReady("rewardedVideo"))
		{
			if (++_adPolls > 20)
			{
				HandleShowResult(ShowResult.Failed);
				yield break;
			}
			yield return new WaitForSeconds(0.5f);
		}
		ShowOptions options = new ShowOptions
		{
			resultCallback = HandleShowResult
		};
		Advertisement.Show("rewardedVideo", options);
	}

	private void ShowAdForEnergy(int amount, float price)
	{
		// The offer's amount and price go unused, because the reward is fixed in HandleShowResult.
		if (!_adRequested)
		{
			Advertisement.debugLevel = Advertisement.DebugLevel.DEBUG;
			_adRequested = true;
			_adPolls = 0;
			StartCoroutine(ShowAdWhenReady());
		}
	}

	private void HandleShowResult(ShowResult obj)
	{
		switch (obj)
		{
		case ShowResult.Failed:
			ShowInfoDialog(Local.T._("Video failed"));
			break;
		case ShowResult.Skipped:
			ShowInfoDialog(Local.T._("Please don't skip the video to get free Energy"));
			break;
		case ShowResult.Finished:
			// A finished video grants exactly 1 energy through the same medal path as purchases.
			CompletePurchase(1, true);
			break;
		default:
			throw new ArgumentOutOfRangeException("obj", obj, null);
		}
		_adRequested = false;
		Debug.LogFormat("Ticks: {0}", _adPolls);
	}

	private void BuyInfEnergyForGems(int amount, float price)
	{
		// Gems are compared as floats but deducted as whole gems, so price 200f takes 200. Without
		// enough gems the gem tab opens instead.
		if ((float)Database.Data.Gems >= price)
		{
			Database.Data.AddGems(-Mathf.FloorToInt(price));
			Database.Data.UnlimitedPower = true;
			Database.Save(true);
			RefreshBar();
			// Rerunning the energy tab handler swaps in the unlimited panel and sets its banner.
			OnTab5(true);
		}
		else
		{
			OpenGemTab();
		}
	}

	private void BuyEnergyForGems(int amount, float price)
	{
		if ((float)Database.Data.Gems >= price)
		{
			Database.Data.AddGems(-Mathf.FloorToInt(price));
			Database.Data.AddEnergy(amount);
			Database.Save(true);
			RefreshBar();
		}
		else
		{
			OpenGemTab();
		}
	}

	private void BuyCoinsForGems(int amount, float price)
	{
		if ((float)Database.Data.Gems >= price)
		{
			Database.Data.AddGems(-Mathf.FloorToInt(price));
			Database.Data.AddCoins(amount);
			Database.Save(true);
			RefreshBar();
		}
		else
		{
			OpenGemTab();
		}
	}

	private void BuyCandyForGems(int amount, float price)
	{
		if ((float)Database.Data.Gems >= price)
		{
			Database.Data.AddGems(-Mathf.FloorToInt(price));
			Database.Data.AddCandy(amount);
			Database.Save(true);
			RefreshBar();
		}
		else
		{
			OpenGemTab();
		}
	}

	private void BuyBallsForGems(int amount, float price)
	{
		if ((float)Database.Data.Gems >= price)
		{
			Database.Data.AddGems(-Mathf.FloorToInt(price));
			Database.Data.AddGuide(amount);
			Database.Save(true);
			RefreshBar();
		}
		else
		{
			OpenGemTab();
		}
	}

	private void BuyGems(int amount, float price)
	{
		Debug.LogError($"Trying to buy {amount} gems");
		// Only these four amounts start a store purchase. Any other amount stops after the log.
		switch (amount)
		{
		case 100:
			Purchaser.BuyGemPackage1();
			break;
		case 550:
			Purchaser.BuyGemPackage2();
			break;
		case 1200:
			Purchaser.BuyGemPackage3();
			break;
		case 2600:
			Purchaser.BuyGemPackage4();
			break;
		}
	}

	/// <summary>
	/// Registered with KeyboardHelper at priority 1000. It returns false after closing an open
	/// window, and true when the shop was not showing.
	/// </summary>
	private bool Handler()
	{
		if (Win.IsActive)
		{
			Close();
			return false;
		}
		return true;
	}

	[UsedImplicitly]
	public void OnTab1(bool val)
	{
		if (val)
		{
			NewTab(Local.T._("Get Coins"));
		}
	}

	[UsedImplicitly]
	public void OnTab2(bool val)
	{
		if (val)
		{
			NewTab(Local.T._("Get Candy"));
		}
	}

	[UsedImplicitly]
	public void OnTab3(bool val)
	{
		if (val)
		{
			NewTab(Local.T._("Get Balls of Yarn"));
		}
	}

	[UsedImplicitly]
	public void OnTab4(bool val)
	{
		if (val)
		{
			NewTab(Local.T._("Get Gems"));
		}
	}

	[UsedImplicitly]
	public void OnTab5(bool val)
	{
		if (val)
		{
			NewTab(Database.Data.UnlimitedPower ? Local.T._("UNLIMITED POWER") : ((Database.Data.Energy != 0) ? Local.T._("Get Energy") : Local.T._("Not enough Energy")));
			UITools.Turn(EnergyLimitedRoot, !Database.Data.UnlimitedPower);
			UITools.Turn(EnergyUnlimitedRoot, Database.Data.UnlimitedPower);
		}
	}

	private void NewTab(string str)
	{
		if (_start)
		{
			_start = false;
		}
		else
		{
			AudioController.Play(SoundTab);
		}
		Banner.text = str;
	}

	/// <summary>
	/// Sets _start before switching tabs, and re-syncs the energy panels in case UnlimitedPower
	/// changed while the window was closed.
	/// </summary>
	private void OpenShopWithTab(int n)
	{
		Win.Open();
		UITools.Turn(EnergyLimitedRoot, !Database.Data.UnlimitedPower);
		UITools.Turn(EnergyUnlimitedRoot, Database.Data.UnlimitedPower);
		_start = true;
		AllTabs[n].isOn = true;
		AudioController.Play(SoundFolder);
	}

	public static void OpenShop(int n)
	{
		_main.OpenShopWithTab(n);
	}

	[UsedImplicitly]
	public void Close()
	{
		AudioController.Play(SoundFolder);
		Win.Close();
	}

	public void OpenGemTab()
	{
		OpenShopWithTab(GEM_TAB);
	}

	public static void RefreshBar(bool delta = true)
	{
		_main.DoRefreshBar(delta);
	}

	private void DoRefreshBar(bool delta = true)
	{
		// Each delta is measured from the previous refresh, so the first call treats the whole
		// balance as a change. Start's refresh passes false to hide that.
		int coinsDelta = Database.Data.Purse - _coins;
		int candyDelta = Database.Data.Candy - _candy;
		int guidesDelta = Database.Data.GuideBall - _guides;
		int gemsDelta = Database.Data.Gems - _gems;
		int energyDelta = Database.Data.Energy - _energy;
		_coins = Database.Data.Purse;
		_candy = Database.Data.Candy;
		_guides = Database.Data.GuideBall;
		_gems = Database.Data.Gems;
		_energy = Database.Data.Energy;
		Apply(0, _coins, coinsDelta, delta, ref _coins0);
		Apply(1, _candy, candyDelta, delta, ref _candy0);
		Apply(2, _guides, guidesDelta, delta, ref _guides0);
		Apply(3, _gems, gemsDelta, delta, ref _gems0);
		Apply(4, _energy, energyDelta, delta, ref _energy0);
		// Overwrites the plain energy number with current / MAX_ENERGY, for example 7 / 20 if the
		// cap were 20, or with INFINITE.
		Counters[4].text = ((!Database.Data.UnlimitedPower) ? $"{Database.Data.Energy} / {Database.MAX_ENERGY}" : Local.T._("INFINITE"));
	}

	private void Apply(int n, int val, int delta, bool showDelta, ref int val0)
	{
		// A counter is rewritten only when its value differs from the last one shown. An unchanged
		// value keeps its old delta label.
		if (val != val0)
		{
			Counters[n].text = val.ToString();
			val0 = val;
			if (showDelta && delta != 0)
			{
				// The format gives +250 for 250 and -100 for -100.
				Deltas[n].text = delta.ToString("+#;-#;0");
				Anims[n].SetTrigger((delta >= 0) ? "Plus" : "Minus");
			}
			else
			{
				Deltas[n].text = string.Empty;
			}
		}
	}

	public static void HideBar()
	{
		UITools.Off(_main.ShopCanvas);
	}

	public static void ShowBar()
	{
		UITools.On(_main.ShopCanvas);
	}

	/// <summary>
	/// An unknown key still saves, plays the medal and refreshes, leaving the medal text and icons
	/// as they were.
	/// </summary>
	public static void CompletePurchaseTwo(string key)
	{
		switch (key)
		{
		case "energy":
			_main.PurchaseGems.enabled = false;
			_main.PurchaseEnergy.enabled = true;
			_main.MedalText.text = Local.T._("UNLIMITED POWER");
			AudioController.Play("pickup_coin");
			Database.Data.UnlimitedPower = true;
			break;
		case "olly":
		{
			_main.PurchaseGems.enabled = false;
			_main.PurchaseEnergy.enabled = false;
			CharDef character = Database.GetCharacter(Protagonist.Olly);
			character.Unlock(true);
			_main.MedalText.text = Local.T._(character.Name);
			break;
		}
		case "iris":
		{
			_main.PurchaseGems.enabled = false;
			_main.PurchaseEnergy.enabled = false;
			CharDef character = Database.GetCharacter(Protagonist.Iris);
			character.Unlock(true);
			_main.MedalText.text = Local.T._(character.Name);
			break;
		}
		}
		Database.Save(true);
		AnimationState animationState = _main.Medal["Medal Key"];
		animationState.speed = 0.5f;
		_main.Medal.Play(animationState.name);
		RefreshBar();
	}

	/// <summary>
	/// When energy is true the amount goes to Energy with the energy icon; otherwise it is credited
	/// as gems, so 550 shows +550.
	/// </summary>
	public static void CompletePurchase(int amount, bool energy = false)
	{
		AnimationState animationState = _main.Medal["Medal Key"];
		animationState.speed = 0.5f;
		_main.MedalText.text = $"+{amount}";
		if (energy)
		{
			Database.Data.AddEnergy(amount);
			AudioController.Play("pickup_coin");
			_main.PurchaseGems.enabled = false;
			_main.PurchaseEnergy.enabled = true;
		}
		else
		{
			Database.Data.AddGems(amount);
			AudioController.Play("unlock_char");
			_main.PurchaseGems.enabled = true;
			_main.PurchaseEnergy.enabled = false;
		}
		Database.Save(true);
		_main.Medal.Play(animationState.name);
		RefreshBar();
	}
}
