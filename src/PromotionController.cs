/*
 * Shows one timed promotion offer during startup. pickPromotion selects the first promotion not
 * yet marked as shown and resets timeLeft from its duration. display then downloads the image,
 * fills the prices and opens the animated popup, or moves on to the next startup action if the
 * download fails. While the component is enabled the countdown drops by one each second and closes
 * the popup at zero, and closing marks the offer as shown and runs the next startup action.
 * Reading hasPromotion calls pickPromotion, so it also changes currentPromotion and timeLeft.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PromotionController : MonoBehaviour {

	public GameObject container;
	public Animator promotionAnimation;

	public static Promotion currentPromotion;

	public RawImage image;
	public Text oldPriceLabel;
	public Text priceLabel;
	public Text timeLeftLabel;
	public static float timeLeft;
	/// <summary>
	/// Starting at -5 makes the first once-per-second check pass immediately, e.g. at Time.time 0,
	/// -5 &lt; -1.
	/// </summary>
	public static float lastTimerUpdate = -5f;

	public GameObject bottomGO;

	public static bool isTimerActive;

	private static PromotionController _instance;
	public static PromotionController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<PromotionController>();
			}
			return _instance;
		}
	}

	public static bool isOpen {
		get {
			return instance.container.activeSelf;
		}
	}

	/// <summary>
	/// With a market URL the offer opens externally and the popup closes. Without one it is bought
	/// through billing behind the loading screen, granted and closed on a paid answer. Both paths log
	/// the click.
	/// </summary>
	public void buttonBuyClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

		if(currentPromotion.marketURL != null && !currentPromotion.marketURL.Equals(string.Empty)) {
			CyraRex.Analytics.LogEvent("Promotion","Clicked",currentPromotion.id);
			hide();
			Application.OpenURL(currentPromotion.marketURL);
		}
		else {
			LoadingController.display();
			CyraRex.Analytics.LogEvent("Promotion","Clicked",currentPromotion.id);
			IAPManager.BuyProduct(currentPromotion.SKU, (bool success, string message) => {
				LoadingController.hide();
				if(success) {
					StoreController.grantPurchase(currentPromotion.SKU, currentPromotion.coins, currentPromotion.tickets, currentPromotion.carModel, currentPromotion.noAD, DataController.CoinTransactionType.PROMOTION);
					hide();
				}
				else {
					// On failure the offer popup stays open, and an error popup showing the
					// billing message appears over it.
					PopupController.display(I2.Loc.ScriptLocalization.error, string.Format(I2.Loc.ScriptLocalization.payment_failed, message));
					PopupController.addButton(I2.Loc.ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
				}
			});
		}
	}

	public static void display() {
		instance.StartCoroutine(instance.displayDelayed());
	}

	public IEnumerator displayDelayed() {
		yield return new WaitForEndOfFrame();

		WWW www = new WWW(currentPromotion.imageURL);
		yield return www;
		if(www.error != null) {
			MenuController.executeNextStartupAction();
		}
		else {

			this.image.texture = www.textureNonReadable;

			updateValues();

			container.SetActive(true);
			promotionAnimation.Play("promotionScaleUp");
			// Enabling the component starts Update, which drives the countdown; hide disables it
			// again.
			PromotionController.instance.enabled = true;

		}

	}

	public void hide() {
		promotionAnimation.Play("DEFAULT");
		promotionAnimation.enabled = false;
		container.SetActive(false);
		// Marks the offer as shown through DataController, so pickPromotion skips it from now on.
		currentPromotion.isPromoted = true;

		instance.enabled = false;

		MenuController.executeNextStartupAction();
	}

	public static bool pickPromotion() {
		foreach (Promotion promotion in ApplicationController.instance.syncedData.promotions) {
			if (!promotion.isPromoted) {
				currentPromotion = promotion;
				timeLeft = currentPromotion.duration;
				return true;
			}
		}
		return false;
	}

	public static bool hasPromotion {
		get {
			return pickPromotion();
		}
	}

	void Update() {
		updateTimer();
	}

	private void updateTimer() {
		// Ticks at most once a second. The decrement comes before formatting, so a duration of 120
		// first shows 01:59, because updateValues ticks as soon as the popup opens.
		if (currentPromotion != null && lastTimerUpdate < Time.time - 1.0f) {
			lastTimerUpdate = Time.time;
			PromotionController.timeLeft -= 1;

			System.TimeSpan t = System.TimeSpan.FromSeconds(timeLeft);
			timeLeftLabel.text = string.Format("{0:D2}:{1:D2}",t.Minutes,t.Seconds);

			// Expiry goes through hide as well, so a timed-out offer is marked shown and startup
			// continues just as when the user closes it.
			if (PromotionController.timeLeft < 1)
				hide();
		}
	}

	private void updateValues() {

		// The bottom part shows only for offers bought through billing, that is, offers with no
		// market URL.
		if(currentPromotion.marketURL == null || currentPromotion.marketURL.Equals(string.Empty)) {
			bottomGO.SetActive (true);
		}
		else {
			bottomGO.SetActive (false);
		}

		priceLabel.text = currentPromotion.getPrice;
		oldPriceLabel.text = currentPromotion.getOldPrice;

		updateTimer();

	}

}
