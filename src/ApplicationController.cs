using System.Collections.Generic;
using UnityEngine;

// The persistent app object (on the loader's UserDataPrefab): synced settings, the car list, the
// store data and the choices carried from the menus into a race.
public class ApplicationController : MonoBehaviour
{
	public static ApplicationController instance;

	public static GameType		gameType;
	public static LaneType		laneType;
	public static string		selectedLevel;
	public static string		selectedCar;
	public static Texture2D		playerImageTexture;
	public static bool			isLoggedIn;
	public static bool			shouldForwardToStore;
	public static bool			shouldForwardToRooms;

	public delegate void profileChangedHandler();
	public static event profileChangedHandler profileChanged;
	public static event profileChangedHandler profileImageChanged;

	public SyncedData			syncedData = new SyncedData();
	public List<CarData>		cars = new List<CarData>();
	public StoreData			storedata = new StoreData();

	// Returns the list's own object, so changes made on it are seen everywhere.
	public static CarData getCarWithModel(string model)
	{
		foreach (CarData car in instance.cars)
		{
			if (car.model == model)
			{
				return car;
			}
		}
		return null;
	}

	// Interstitials are paced by the callers (shouldDisplayInterstitials / ...ForMulti).
	public static void displayInterstitial()
	{
		DataController.instance.recordInterstitialDisplay();
		Adunion4Unity.Instance.showInterstitial("2");
	}

	// Adunion loads its interstitials itself; there is nothing to ask for ahead.
	public static void cacheInterstitial()
	{
	}

	public static void displayBanner()
	{
		Adunion4Unity.Instance.showBannerAd(7);
	}

	public static void hideBanner()
	{
		Adunion4Unity.Instance.closeBannerAd();
	}

	// The billing plug-in has no inventory to wait for: purchases can always be started.
	public bool checkIfInventoryReady()
	{
		return true;
	}

	public void userSignedOut()
	{
		isLoggedIn = false;
		playerImageTexture = null;
		if (profileChanged != null) profileChanged();
	}

	void authenticationSucceeded(string userId)
	{
		isLoggedIn = true;
		if (profileChanged != null) profileChanged();
	}

	void Awake()
	{
		instance = this;
		// Items know their place in their arrays: purchases and selections are stored by index.
		for (int i = 0; i < cars.Count; i++)
		{
			cars[i].index = i;
			setIndexes(cars[i].availableColors);
			setIndexes(cars[i].availableDecals);
			setIndexes(cars[i].availableTires);
		}
		GarnodorManager.authenticationSucceededEvent += authenticationSucceeded;
	}

	void OnDestroy()
	{
		GarnodorManager.authenticationSucceededEvent -= authenticationSucceeded;
	}

	static void setIndexes(GarageItem[] items)
	{
		for (int i = 0; i < items.Length; i++)
		{
			items[i].index = i;
		}
	}

	// After every Awake of the persistent objects, so DataController is there for the first sync.
	void Start()
	{
		syncedData.Init();
	}
}
