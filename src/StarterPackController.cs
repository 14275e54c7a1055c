/*
 * Fills the starter pack panel from the synced settings and buys the pack through IAPManager. A
 * successful answer grants coins, tickets, an optional car and ad removal through
 * StoreController.grantPurchase, stores a received flag and hides the menu icon; a failure shows a
 * popup with the billing message.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The one-time starter pack from the synced settings, bought through billing.
/// </summary>
public class StarterPackController : MonoBehaviour
{
	private static StarterPackController _instance;

	public GameObject container;
	public Text coinsLabel;
	public Text ticketsLabel;
	public Text priceLabel;
	public Text oldPriceLabel;

	public static StarterPackController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<StarterPackController>();
			}
			return _instance;
		}
	}

	public static bool isOpen
	{
		get
		{
			return instance.container.activeSelf;
		}
	}

	/// <summary>
	/// A price known to billing wins over the synced one, as for promotions.
	/// </summary>
	public static void display()
	{
		StarterPackData pack = ApplicationController.instance.syncedData.starterPack;
		// N0 groups thousands by the current culture; for example, 25000 shows as 25,000 in
		// English.
		instance.coinsLabel.text = string.Format(ScriptLocalization.bonus_coin, pack.coins.ToString("N0"));
		instance.ticketsLabel.text = string.Format(ScriptLocalization.bonus_ticket, pack.tickets);
		// The ?? operator only replaces null, so an empty string from getPriceOf would still be
		// shown.
		instance.priceLabel.text = DataController.instance.getPriceOf(pack.SKU) ?? pack.price;
		instance.oldPriceLabel.text = pack.oldPrice;
		instance.container.SetActive(true);
		CyraRex.Analytics.LogScreen("Starter Pack");
	}

	public void hide()
	{
		container.SetActive(false);
	}

	/// <summary>
	/// The pack is granted and marked received only on a paid answer.
	/// </summary>
	public void buttonBuyClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		// This is checked before the loading cover appears, so the error path has no cover to
		// hide.
		if (!ApplicationController.instance.checkIfInventoryReady())
		{
			PopupController.display(ScriptLocalization.error, ScriptLocalization.payment_notready);
			PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
			return;
		}
		StarterPackData pack = ApplicationController.instance.syncedData.starterPack;
		CyraRex.Analytics.LogEvent("Starter Pack", "Clicked", pack.SKU);
		LoadingController.display();
		// The callback uses the pack object read at click time rather than reading the settings
		// again.
		IAPManager.BuyProduct(pack.SKU, (bool success, string message) => {
			// The cover is removed first, before either outcome is handled.
			LoadingController.hide();
			if (success)
			{
				StoreController.grantPurchase(pack.SKU, pack.coins, pack.tickets, pack.carModel, pack.noAD, DataController.CoinTransactionType.STARTERPACK);
				ObscuredPrefs.SetBool("IsStarterPackReceived", true);
				MenuController.instance.starterPackIconGO.SetActive(false);
				hide();
			}
			else
			{
				PopupController.display(ScriptLocalization.error, string.Format(ScriptLocalization.payment_failed, message));
				PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
			}
		});
	}
}
