/*
 * Runs the ticket store panel. display fills each pack's labels from the store data and shows the
 * container. A pack button click maps the button's GameObject back to its TicketPack and starts an
 * in-app purchase. It shows a loading overlay while the purchase runs. The purchase callback hides
 * the overlay. On success it adds the tickets, raises ticketPurchased and closes the panel; on
 * failure it shows an error popup. The instance is found lazily.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TicketPackData {
	public string id;
	public int ticket;
	public string price;
	public bool adFree;
}

[System.Serializable]
public class TicketPack {
	public string id;
	public GameObject container;
	public Text countLabel;
	public Text priceLabel;
}

public class TicketStoreController : MonoBehaviour {
	public GameObject container;
	public TicketPack[] ticketPacks;

	static TicketStoreController _instance;
	
	public delegate void TicketPurchasedDelegate();
	public static event TicketPurchasedDelegate ticketPurchased;
	
	public void buttonTicketPackClicked(GameObject buttonGO) {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		// Purchases are refused with a popup until the store inventory is ready.
		if(!ApplicationController.instance.checkIfInventoryReady()) {
			PopupController.display(I2.Loc.ScriptLocalization.error, I2.Loc.ScriptLocalization.payment_notready);
			PopupController.addButton(I2.Loc.ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
			return;
		}
		TicketPack ticketPack = getTicketPackByGameObject(buttonGO);
		TicketPackData ticketPackData = ApplicationController.instance.storedata.getTicketPackWithID(ticketPack.id);
		// The callback closes over ticketPackData, so the ticket count credited is the one looked
		// up at click time.
		IAPManager.BuyProduct(ticketPackData.id, (bool success, string message) => {
			LoadingController.hide();
			if(success) {
				DataController.instance.tickets += ticketPackData.ticket;
				if(ticketPurchased != null) ticketPurchased();
				MenuSoundController.instance.playFromPool(AudioType.UI_PURCHASE);
				this.hide();
			}
			else {
				PopupController.display(I2.Loc.ScriptLocalization.error, string.Format(I2.Loc.ScriptLocalization.payment_failed, message));
				PopupController.addButton(I2.Loc.ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
			}
		});
		LoadingController.display();
		CyraRex.Analytics.LogEvent("Ticket Store", "Clicked", ticketPackData.id);
	}
	
	public static void display() {
		instance.updateTicketPackLabels();
		instance.container.SetActive(true);
	}
	
	/// <summary>
	/// Linear search by reference. Returns null when the clicked object belongs to no pack.
	/// </summary>
	private TicketPack getTicketPackByGameObject(GameObject go) {
		for(int i=0;i<ticketPacks.Length;i++) {
			if(ticketPacks[i].container == go) {
				return ticketPacks[i];
			}
		}
		return null;
	}
	
	public void hide() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		container.SetActive(false);
		// Closing also restores normal time scale.
		Time.timeScale = 1f;
	}
	
	private void updateTicketPackLabels() {
		foreach(TicketPack ticketPack in ticketPacks) {
			TicketPackData tpd = ApplicationController.instance.storedata.getTicketPackWithID(ticketPack.id);
			// "N0" adds group separators and no decimals, e.g. 1500 shows as "1,500" under an
			// English culture.
			ticketPack.countLabel.text = tpd.ticket.ToString("N0");
			ticketPack.priceLabel.text = tpd.price;
		}
	}
	
	public static TicketStoreController instance {
		get {
			// The first access searches the scene, and later calls reuse the cached result.
			if(_instance == null) _instance = FindObjectOfType<TicketStoreController>();
			return _instance;
		}
	}
	
	public static bool isOpen {
		get {
			return instance.container.activeSelf;
		}
	}
}
