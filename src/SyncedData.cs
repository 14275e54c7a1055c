/*
 * Holds server-driven settings and keeps them in sync. Init restores a cached JSON copy from
 * ObscuredPrefs and then starts a web sync. SyncWithWeb queues a coroutine on
 * ApplicationController that waits while another sync is running. It then posts FormData and
 * applies the settings, user ID and pass from the reply. SetValuesWithObject copies every public
 * field by reflection. It raises static change events for the groups whose serialized value
 * differs, but only once isReady is set.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using System.Reflection;

/// <summary>
/// Shape of the server reply: optional settings plus account credentials.
/// </summary>
public class SyncData {
    public SyncedData settings;
    public int userID;
    public string pass;
}

[Serializable]
public class SyncedData {
	public List<ExitApp> exitApps;
	public List<MultiPlayerGameType> gameTypes;
	public List<Promotion> promotions;
	public StarterPackData starterPack;
	public List<FreeOfferData> freeOffers;
	public List<string> skus;
	
	public int interstitialsMinInterval;
	public int interstitialsMinIntervalMulti;
	public string campaignAudiR8Link;
	public int campaignAudiR8Count;
	public bool videosEnabled;
	public bool multiplayerEnabled;
	public bool mailInviteEnabled;
	public bool newVersion;
	public int multiplayerCarLimit;
	public float admobCPC;
	public float rematchMaxDiff;
	public float rematchPercent;
	public int freeCoinsForMultiplayer;
	public int emailBatchInterval;
	public string countryCode;
	public string countryName;
	public int versionCode;
	public int offerMenuOrder_PlusOne;
	public int offerMenuOrder_Rate;
	public int offerMenuOrder_GameOffer;
	public int offerMenuOrder_Like;
	public int starterPackEndTime;
	
	public delegate void campaignsChangedHandler();
	public static event campaignsChangedHandler campaignsChanged;
	
	public delegate void exitAppsChangedHandler();
	public static event exitAppsChangedHandler exitAppsChanged;
	
	public delegate void offersChangedHandler();
	public static event offersChangedHandler offersChanged;
	
	public delegate void settingsReadyHandler();
	public static event settingsReadyHandler settingsReady;
	
	public delegate void skusChangedHandler();
	public static event skusChangedHandler skusChanged;
	
	public delegate void userIDChangedHandler();
	public static event userIDChangedHandler userIDChanged;
	
	public delegate void videoSettingsChangedHandler();
	public static event videoSettingsChangedHandler videoSettingsChanged;
	
	private bool isReady;
	private bool isSyncing;
	
	/// <summary>
	/// Builds the POST body from DataController state. Each purchased car adds its own "cars[]"
	/// entry, so the server gets a repeated field.
	/// </summary>
	public static WWWForm FormData(SyncType syncType) {
		WWWForm form = new WWWForm();
		form.AddField("user_id", DataController.instance.user_id);
		form.AddField("pass", DataController.instance.pass);
		form.AddField("uuid", SystemInfo.deviceUniqueIdentifier);
		form.AddField("os", "android");
		// The player id is sent only when signed in.
		if(CyraRex.PGS.IsSignedIn)
			form.AddField("gpgs_id", CyraRex.PGS.GetLocalPlayerInfo().playerId);
		form.AddField("sync_type", syncType.ToString());
		form.AddField("name", DataController.instance.username);
		form.AddField("wins", DataController.instance.wins);
		form.AddField("token", DataController.instance.pushToken);
		form.AddField("launchcount", DataController.instance.launchCount);
		form.AddField("coins", DataController.instance.coins);
		form.AddField("purchased_skus", DataController.instance.purchasedSKUS);
		form.AddField("offer_app_completed", DataController.instance.offerAppCompleted);
		form.AddField("tickets", DataController.instance.tickets);
		foreach(CarData carData in ApplicationController.instance.cars) {
			if(carData.isPurchased) {
				form.AddField("cars[]", carData.model);
			}
		}
		form.AddField("minigame_spin_count", DataController.instance.miniGameSpinCount);
		form.AddField("advertising_id", DataController.instance.advertising_id);
		form.AddField("ad_impressions", DataController.instance.adImpressions);
		form.AddField("ad_clicks", DataController.instance.adClicks);
		form.AddField("referrer", DataController.instance.referrer);
		form.AddField("language", I2.Loc.LocalizationManager.CurrentLanguageCode);
		form.AddField("version", 69);
		form.AddField("quality", DataController.instance.qualityLevel);
		form.AddField("coin_transactions", DataController.instance.latestCointransactions);

		return form;
	}
	
	public void Init() {	
		var t = ObscuredPrefs.GetString("settings");
		// A stored copy is applied only when its versionCode is at least the one this instance
		// already has. An older copy is deleted from prefs.
		if(t != string.Empty) {
			try {
                SyncedData data = JsonConvert.DeserializeObject <SyncedData>(t);
				if(data.versionCode >= this.versionCode) {
					SetValuesWithObject(data);
				}
				else {
					ObscuredPrefs.DeleteKey("settings");
				}
			}
			catch {
				Debug.Log("Settings deserilization error");
			}
		}
		// Set after the cached load, so restoring from cache raises no change events. Only later
		// applies compare old and new values.
		isReady = true;
		SyncWithWeb(SyncType.ALL);
	}
	
	private void SetValuesWithObject(SyncedData data) {
		// GetFields() returns public fields only, so the private isReady and isSyncing flags are
		// never overwritten.
		FieldInfo[] fields = this.GetType().GetFields();
		bool skusChangedFlag = false;
		bool offersChangedFlag = false;
		bool videoSettingsChangedFlag = false;
		bool exitAppsChangedFlag = false;
		bool campaignsChangedFlag = false;
		foreach(FieldInfo fieldInfo in fields) {
			object currentValue = fieldInfo.GetValue(this);
			object newValue = fieldInfo.GetValue(data);
			// Values are compared as JSON text, so lists count as changed only when their content
			// differs, not when their reference does.
			string currentJson = JsonConvert.SerializeObject(currentValue);
			string newJson = JsonConvert.SerializeObject(newValue);
			if(isReady) {
				if(!skusChangedFlag && fieldInfo.Name.Equals("skus") && !currentJson.Equals(newJson)) {
					skusChangedFlag = true;
				}
				if(!exitAppsChangedFlag && fieldInfo.Name.Equals("exitApps") && !currentJson.Equals(newJson)) {
					exitAppsChangedFlag = true;
				}
				if(!offersChangedFlag && fieldInfo.Name.Equals("freeOffers") && !currentJson.Equals(newJson)) {
					offersChangedFlag = true;
				}
				// The prefix match covers both campaign fields.
				if(!campaignsChangedFlag && fieldInfo.Name.StartsWith("campaign") && !currentJson.Equals(newJson)) {
					campaignsChangedFlag = true;
				}
				if(!videoSettingsChangedFlag && fieldInfo.Name.Equals("videosEnabled") && !currentJson.Equals(newJson)) {
					videoSettingsChangedFlag = true;
				}
			}
			// A null field keeps the current value. Value-type fields are never null here, so an
			// int missing from the JSON is stored as 0.
			if(newValue != null) {
				fieldInfo.SetValue(this, newValue);
			}
		}
		// Events fire only after every field is assigned, so handlers see the complete new state.
		if(skusChangedFlag && skusChanged != null) {
			skusChanged();
		}
		if(offersChangedFlag && offersChanged != null) {
			offersChanged();
		}
		if(exitAppsChangedFlag && exitAppsChanged != null) {
			exitAppsChanged();
		}
		if(campaignsChangedFlag && campaignsChanged != null) {
			campaignsChanged();
		}
		if(videoSettingsChangedFlag && videoSettingsChanged != null) {
			videoSettingsChanged();
		}
	}

	public void SyncWithWeb(SyncType syncType) {
		ApplicationController.instance.StartCoroutine(WaitAndSync(syncType));
	}

	/// <summary>
	/// Marks a sync as running before the request, so WaitAndSync holds back later calls until this
	/// one ends.
	/// </summary>
	public IEnumerator SyncWithWebEnumerator(SyncType syncType) {
		isSyncing = true;
		WWWForm form = FormData(syncType);
		WWW www = new WWW("https://sync.example/cmd/sync", form);
		yield return www;
		if(www.error == null) {
            try {
                SyncData data = JsonConvert.DeserializeObject<SyncData>(www.text);
				if(data != null) {
                    // A USER sync never touches settings. Settings are cached before being
                    // applied, so the next Init restores them. settingsReady fires on every
                    // applied reply, whether or not anything changed.
                    if (syncType != SyncType.USER && data.settings != null) {
                        ObscuredPrefs.SetString("settings", JsonConvert.SerializeObject(data.settings));
                        SetValuesWithObject(data.settings);
                        if (settingsReady != null) settingsReady();
                    }
					// A new user ID is adopted only when it is positive and differs from the
					// stored one. Only then is userIDChanged raised.
					if(syncType != SyncType.SETTINGS && data.userID > 0 && DataController.instance.user_id != data.userID) {
						DataController.instance.user_id = data.userID;
						if(userIDChanged != null) userIDChanged();
					}
					if(syncType != SyncType.SETTINGS && data.pass != null) {
						DataController.instance.pass = data.pass;
					}
				}
				else {
					Debug.Log("gecersiz settings datasi");
				}
			}
			catch(Exception e) {
				Debug.Log(e.Message);
			}
		}
		// Reached on success, network error and caught exceptions alike, so waiting syncs are
		// released.
		isSyncing = false;
	}
	
	public IEnumerator WaitAndSync(SyncType syncType) {
		// Polls every half second instead of queueing, so a sync starts at most 0.5 s after the
		// previous one finishes.
		while(isSyncing) {
			yield return new WaitForSeconds(0.5f);
		}
		ApplicationController.instance.StartCoroutine(SyncWithWebEnumerator(syncType));
	}
}
