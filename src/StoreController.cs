using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using CyraRex;

/// <summary>
/// Coin store: free offer rows built from the synced freeOffers, and paid packs from the synced
/// skus bought through billing.
/// </summary>
public class StoreController : MonoBehaviour {

	private static StoreController _instance;
	public static StoreController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<StoreController>();
			}
			return _instance;
		}
	}

	public GameObject container;
	public GameObject freeTabGO;
	public GameObject paidTabGO;
	public Transform freeOffersContainer;
	public GameObject freeOfferPrefab;
	public Transform paidPacksContainer;
	public GameObject paidPackPrefab;

	/// <summary>
	/// Button textures of the game offers, keyed by adId; a game offer is handed out only once its
	/// texture is here.
	/// </summary>
	public Dictionary<string, Texture2D> jumpButtonsDictionary = new Dictionary<string, Texture2D>();

	private List<FreeOffer> offers = new List<FreeOffer>();
	private List<GameObject> packRows = new List<GameObject>();

	public delegate void offersChangedHandler();
	public static event offersChangedHandler offersChanged;

	public static bool isOpen {
		get {
			return instance.container.activeSelf;
		}
	}

	/// <summary>
	/// Built in Start, once ApplicationController.Start has applied the cached settings (which raises
	/// no change events), without raising offersChanged, so the menu's own first refresh sees the rows.
	/// </summary>
	void Start() {
		buildOffers();
		buildPacks();
	}

	void OnEnable() {
		SyncedData.offersChanged += offersSynced;
		SyncedData.skusChanged += buildPacks;
		GarnodorManager.authenticationSucceededEvent += authenticationSucceeded;
	}

	void OnDisable() {
		SyncedData.offersChanged -= offersSynced;
		SyncedData.skusChanged -= buildPacks;
		GarnodorManager.authenticationSucceededEvent -= authenticationSucceeded;
	}

	public void display() {
		container.SetActive(true);
		tabFreeClicked();
		SharedMenusController.instance.storeOpened();
		Analytics.LogScreen("Store");
	}

	/// <summary>
	/// silent skips the click sound, for closes that the player did not ask for.
	/// </summary>
	public void hide(bool silent) {
		if (!silent) {
			MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		}
		container.SetActive(false);
		SharedMenusController.instance.storeClosed();
	}

	public void tabFreeClicked() {
		freeTabGO.SetActive(true);
		paidTabGO.SetActive(false);
	}

	public void tabPaidClicked() {
		freeTabGO.SetActive(false);
		paidTabGO.SetActive(true);
	}

	/// <summary>
	/// The first offer of that type not yet completed, or null.
	/// </summary>
	public FreeOffer getOfferWithType(FreeOfferType type) {
		foreach (FreeOffer offer in offers) {
			if (offer.offerData.offerType == type && !offer.offerData.offerCompleted
				&& (type != FreeOfferType.GAMEOFFER || jumpButtonsDictionary.ContainsKey(offer.offerData.adId))) {
				return offer;
			}
		}
		return null;
	}

	/// <summary>
	/// Carries out the offer. Sign-in pays once signed in, an app offer pays on the second click
	/// (check), mail pays through BatchEmailSender and a game offer never pays here; the others
	/// pay at once.
	/// </summary>
	public void buttonOfferClicked(FreeOffer offer) {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		FreeOfferData data = offer.offerData;
		Analytics.LogEvent("Free Offer", "Clicked", data.offerType.ToString());
		switch (data.offerType) {
			case FreeOfferType.FBLIKE:
				displayFacebookPage();
				break;
			case FreeOfferType.SIGNIN:
				if (!PGS.IsSignedIn) {
					PGS.SignIn();
					return;
				}
				break;
			case FreeOfferType.RATE:
				Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
				break;
			case FreeOfferType.APP:
				if (!data.offerStarted) {
					data.offerStarted = true;
					offer.buttonText.text = ScriptLocalization.check.ToUpper();
					Application.OpenURL(data.appLink);
					return;
				}
				break;
			case FreeOfferType.PLUSONE:
				LoadingController.display();
				StartCoroutine(hideLoadingController());
				Sharing.PlusOne("https://market.android.com/details?id=" + Application.bundleIdentifier);
				break;
			case FreeOfferType.MAIL:
				BatchEmailSender.sendEmailBatch(this);
				return;
			case FreeOfferType.TWITTER:
				Application.OpenURL("https://twitter.com/");
				break;
			case FreeOfferType.GAMEOFFER:
				// No completed flag is kept for game offers, so they only open the link.
				Application.OpenURL(data.appLink);
				return;
		}
		completeOffer(offer);
	}

	/// <summary>
	/// Pays the offer's coins only while its completed flag is unset, then sets it.
	/// </summary>
	public void completeOffer(FreeOffer offer) {
		if (offer.offerData.offerCompleted) {
			return;
		}
		offer.offerData.offerCompleted = true;
		DataController.instance.addCoins(offer.offerData.coins, DataController.CoinTransactionType.FREEOFFER);
		MenuSoundController.instance.playFromPool(AudioType.COIN_COUNTING);
		SharedMenusController.playCoinParticles();
		updateOffers();
		raiseOffersChanged();
	}

	public void displayFacebookPage() {
		Application.OpenURL("https://www.facebook.com/");
	}

	/// <summary>
	/// Covers the screen while an external share opens.
	/// </summary>
	public IEnumerator hideLoadingController() {
		yield return new WaitForSeconds(2f);
		LoadingController.hide();
	}

	/// <summary>
	/// Grants a bought pack: records the SKU and logs the coins (0 too) as the given transaction.
	/// </summary>
	public static void grantPurchase(string sku, int coins, int tickets, string carModel, bool noAD, DataController.CoinTransactionType type) {
		DataController.instance.addPurchasedSKU(sku);
		DataController.instance.addCoins(coins, type);
		if (tickets > 0) {
			DataController.instance.tickets += tickets;
		}
		if (!string.IsNullOrEmpty(carModel)) {
			ApplicationController.getCarWithModel(carModel).isPurchased = true;
		}
		if (noAD) {
			DataController.instance.adFree = true;
		}
		MenuSoundController.instance.playFromPool(AudioType.UI_PURCHASE);
		SharedMenusController.playCoinParticles();
	}

	private void authenticationSucceeded(string userId) {
		FreeOffer signin = getOfferWithType(FreeOfferType.SIGNIN);
		if (signin != null) {
			completeOffer(signin);
		}
	}

	private void buildOffers() {
		foreach (FreeOffer offer in offers) {
			Destroy(offer.gameObject);
		}
		offers.Clear();
		foreach (FreeOfferData data in ApplicationController.instance.syncedData.freeOffers) {
			FreeOffer offer = FreeOffer.newOffer(data, freeOfferPrefab);
			offer.transform.SetParent(freeOffersContainer, false);
			offers.Add(offer);
			if (data.offerType == FreeOfferType.GAMEOFFER) {
				loadJumpButton(data);
			}
		}
		updateOffers();
	}

	private void buildPacks() {
		foreach (GameObject row in packRows) {
			Destroy(row);
		}
		packRows.Clear();
		foreach (string sku in ApplicationController.instance.syncedData.skus) {
			string packSku = sku;
			GameObject row = Instantiate(paidPackPrefab) as GameObject;
			row.transform.SetParent(paidPacksContainer, false);
			// The pack row's first label names the contents and the second shows the price.
			Text[] labels = row.GetComponentsInChildren<Text>(true);
			labels[0].text = packDescription(sku);
			labels[1].text = DataController.instance.getPriceOf(sku);
			row.GetComponentsInChildren<Button>(true)[0].onClick.AddListener(() => buttonPackClicked(packSku));
			packRows.Add(row);
		}
	}

	private void buttonPackClicked(string sku) {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		if (!ApplicationController.instance.checkIfInventoryReady()) {
			PopupController.display(ScriptLocalization.error, ScriptLocalization.payment_notready);
			PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
			return;
		}
		Analytics.LogEvent("Store", "Clicked", sku);
		// Shown before buying, so an answer that comes at once still hides it.
		LoadingController.display();
		IAPManager.BuyProduct(sku, (bool success, string message) => {
			LoadingController.hide();
			if (success) {
				int coins = 0;
				int tickets = 0;
				string carModel = null;
				bool noAD = false;
				foreach (Utilities.CodedSKU item in Utilities.DecodeCodedSkus(sku)) {
					if (item.SkuType == Utilities.CODED_SKU_TYPE.COIN) coins += item.count;
					else if (item.SkuType == Utilities.CODED_SKU_TYPE.TICKET) tickets += item.count;
					else if (item.SkuType == Utilities.CODED_SKU_TYPE.CAR) carModel = item.model;
					else noAD = true;
				}
				grantPurchase(sku, coins, tickets, carModel, noAD, DataController.CoinTransactionType.PURCHASE);
				Analytics.LogEvent("Store", "Purchased", sku);
			}
			else {
				PopupController.display(ScriptLocalization.error, string.Format(ScriptLocalization.payment_failed, message));
				PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
			}
		});
	}

	private void loadJumpButton(FreeOfferData data) {
		Utilities.loadImageWithCache(data.appIcon, this, delegate(Texture2D texture) {
			if (texture != null) {
				jumpButtonsDictionary[data.adId] = texture;
				raiseOffersChanged();
			}
		});
	}

	private void offersSynced() {
		buildOffers();
		raiseOffersChanged();
	}

	private string packDescription(string sku) {
		List<string> parts = new List<string>();
		foreach (Utilities.CodedSKU item in Utilities.DecodeCodedSkus(sku)) {
			if (item.SkuType == Utilities.CODED_SKU_TYPE.COIN) parts.Add(string.Format(ScriptLocalization.bonus_coin, item.count.ToString("N0")));
			else if (item.SkuType == Utilities.CODED_SKU_TYPE.TICKET) parts.Add(string.Format(ScriptLocalization.bonus_ticket, item.count));
			else if (item.SkuType == Utilities.CODED_SKU_TYPE.CAR) parts.Add(item.model.ToUpper());
			else parts.Add("NO ADS");
		}
		return string.Join("\n", parts.ToArray());
	}

	private static void raiseOffersChanged() {
		if (offersChanged != null) {
			offersChanged();
		}
	}

	/// <summary>
	/// Completed rows and game offers (menu icons only) are kept out of the list.
	/// </summary>
	private void updateOffers() {
		foreach (FreeOffer offer in offers) {
			offer.gameObject.SetActive(!offer.offerData.offerCompleted && offer.offerData.offerType != FreeOfferType.GAMEOFFER);
		}
	}
}
