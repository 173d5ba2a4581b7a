// The boot scene: the object carrying Immortal with the loading screen, the event system, system messages, the named
// prefabs, analytics, ads, and the shop with its currency bar, window, offers, dialogs and medal.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player {
	public static partial class Scenes {
		/// <summary>
		/// Set by Boot. The currency bar's click handlers read this field when clicked, not when
		/// built.
		/// </summary>
		public static Shop Shop;

		public static void Boot() {
			// KeyboardHelper and SystemMessage wake before Immortal, whose Awake already uses them.
			var root = B.Go("Immortal", (Transform)null, typeof(KeyboardHelper), typeof(SystemMessage));
			// The message prefab is a free-standing text kept as an asset, not a child of the
			// scene.
			root.GetComponent<SystemMessage>().Prefab = Host.MakeAsset(B.Text("Message", (Object)null));
			var immortal = root.AddComponent<Immortal>();
			root.AddComponent<MyAnalytics>();
			root.AddComponent<AdMob>();
			var links = root.AddComponent<LinkManager>();
			// Copies the list at this moment, so Prefabs.Build must run before Boot; prefabs added
			// to All later would not reach LinkManager.
			links.Prefabs.Links = Prefabs.All.ToArray();
			B.Go("EventSystem", root.transform, typeof(EventSystem));

			var canvas = B.Canvas("Canvas", root.transform);
			// The loading panel starts hidden and is shown and hidden only through Immortal's
			// LoadingStart and LoadingStop events.
			var loading = B.Panel("Loading", canvas, false);
			immortal.LoadingText = B.Text("LoadingText", loading);
			immortal.Progress = B.Image("Progress", loading);
			immortal.LoadingStart.AddListener(() => loading.SetActive(true));
			immortal.LoadingStop.AddListener(() => loading.SetActive(false));
			immortal.Fps = B.Panel("Fps", canvas, false);

			// The same shop is reachable both as Immortal's MainShop and as Scenes.Shop.
			immortal.MainShop = Shop = BuildShop(root.transform);
		}

		static Shop BuildShop(Transform parent) {
			var canvas = B.Canvas("Shop", parent);
			var shop = canvas.gameObject.AddComponent<Shop>();
			canvas.gameObject.AddComponent<Purchaser>();

			var bar = B.Panel("Bar", canvas);
			shop.ShopCanvas = bar;
			// Index i means the same currency everywhere: the counters, deltas, animators, tabs,
			// offer pages and tab handlers all use this order.
			string[] names = { "Coins", "Candy", "Balls", "Gems", "Energy" };
			shop.Counters = new TextMeshProUGUI[5];
			shop.Deltas = new TextMeshProUGUI[5];
			shop.Anims = new Animator[5];
			for (var i = 0; i < 5; i++) {
				// A copy made per iteration. The lambda would otherwise capture the shared loop
				// variable and see 5 by click time.
				var tab = i;
				var b = B.Button(names[i], bar, () => Shop.OpenShop(tab));
				shop.Counters[i] = B.Text(names[i] + "Count", b);
				shop.Deltas[i] = B.Text(names[i] + "Delta", b);
				shop.Anims[i] = b.gameObject.AddComponent<Animator>();
			}
			shop.EnergyCountdown = B.Text("EnergyCountdown", bar);

			shop.Win = B.Window<BaseWindow>("ShopWindow", canvas, out var win);
			shop.Banner = B.Text("Banner", win);
			B.Button("Close", win, "X", shop.Close);
			var tabs = B.Panel("Tabs", win);
			var group = tabs.AddComponent<ToggleGroup>();
			shop.AllTabs = new Toggle[5];
			Action<bool>[] handlers = { shop.OnTab1, shop.OnTab2, shop.OnTab3, shop.OnTab4, shop.OnTab5 };
			var offers = new ShopOffer[5][];
			for (var i = 0; i < 5; i++) {
				var page = B.Panel(names[i] + "Page", win, false);
				// Copied for the same reason as tab; page is declared inside the loop, so each
				// toggle's lambda gets its own page.
				var h = handlers[i];
				// Every tab starts off. Turning one on shows its page and calls that tab's
				// handler; the ToggleGroup turns the others off.
				var toggle = B.Toggle(names[i], tabs, false, on => { page.SetActive(on); h(on); });
				toggle.group = group;
				shop.AllTabs[i] = toggle;
				offers[i] = new ShopOffer[4];
				for (var j = 0; j < 4; j++) {
					var offer = B.Ui<ShopOffer>("Offer" + (j + 1), page);
					offer.Amount = B.Text("Amount", offer);
					offer.Price = B.Text("Price", offer);
					// The first candy, ball and energy offers are the free grants: no Buy button (their handler is null or free).
					if (j > 0 || i == 0 || i == 3) offer.BuyButton = B.Button("Buy", offer, offer.BuyOffer);
					offer.Gem = B.Panel("Gem", offer);
					offers[i][j] = offer;
				}
				// Only the candy and ball pages get the free-grant button and a countdown, which
				// starts hidden; both go on the first offer.
				if (i == 1) Free(offers[i][0].gameObject, "FreeCandy", shop.GrantFreeCandy, out shop.GetFreeCandy, out shop.FreeCandyText, out shop.CandyCountdown, out shop.CandyCountdownValue);
				if (i == 2) Free(offers[i][0].gameObject, "FreeBall", shop.GrantFreeBall, out shop.GetFreeBall, out shop.FreeBallText, out shop.BallCountdown, out shop.BallCountdownValue);
				if (i == 4) {
					shop.EnergyLimitedRoot = B.Panel("Limited", page);
					shop.EnergyUnlimitedRoot = B.Panel("Unlimited", page, false);
					shop.InfiniteText = B.Text("Infinite", shop.EnergyUnlimitedRoot);
					// The energy offers move under the Limited panel, so switching between Limited
					// and Unlimited hides or shows all four together.
					foreach (var o in offers[i]) o.transform.SetParent(shop.EnergyLimitedRoot.transform, false);
					// The fourth energy offer always has a Buy button (j = 3), and that button is
					// also used as the ad button.
					shop.EnergyAdButton = offers[i][3].BuyButton;
					shop.WatchAdText = B.Text("WatchAd", offers[i][3]);
				}
			}
			shop.OfferCoins = offers[0]; shop.OfferCandy = offers[1]; shop.OfferBalls = offers[2]; shop.OfferGems = offers[3]; shop.OfferEnergy = offers[4];

			shop.InfoDialog = B.Window<BaseWindow>("InfoDialog", canvas, out var info);
			shop.InfoDialogText = B.Text("Text", info);
			var ok = B.Button("Ok", info, () => shop.InfoDialog.Close());
			shop.InfoDialogOk = B.Text("Label", ok);

			var medal = B.Panel("Medal", canvas);
			// The medal's Animation has one empty clip named "Medal Key".
			shop.Medal = B.Anim(medal, "Medal Key");
			shop.MedalText = B.Text("MedalText", medal);
			shop.PurchaseGems = B.Image("PurchaseGems", medal);
			shop.PurchaseEnergy = B.Image("PurchaseEnergy", medal);
			return shop;
		}

		/// <summary>
		/// Builds a free-grant button on the given offer, with a Label text, and a hidden countdown
		/// panel holding a Value text. Each part comes back through an out parameter into the
		/// shop's fields.
		/// </summary>
		static void Free(GameObject offer, string name, UnityEngine.Events.UnityAction grant, out Button get, out TextMeshProUGUI label, out GameObject countdown, out TextMeshProUGUI value) {
			get = B.Button(name, offer, grant);
			label = B.Text("Label", get);
			countdown = B.Panel(name + "Countdown", offer, false);
			value = B.Text("Value", countdown);
		}
	}
}
