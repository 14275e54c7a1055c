/*
 * Saves the player's game state in encrypted ObscuredPrefs entries: coins, tickets, car upgrades
 * and cosmetics, unlocks, offers, settings, tutorial flags, ad counters and high scores. Other
 * code reaches it through the static instance. Most properties read or write their key on every
 * access. A few values, such as coins, tickets, volumes, quality, sensitivity and push IDs, cache
 * the stored value in a field that holds -1 or null until the first read. Setters for currency and
 * settings write storage first and then raise the matching static event. Coin changes also go to a
 * capped JSON log that lastCoinTransaction searches, and clearAll wipes storage but carries a
 * chosen set of values across.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CyraRex;
using CodeStage.AntiCheat.ObscuredTypes;

public class DataController :MonoBehaviour
{
    /// <summary>
    /// Json.NET writes these members into the coin log as their integer values by default, so
    /// inserting or reordering members changes how already stored transactions read back.
    /// </summary>
    public enum CoinTransactionType
    {
        UPGRADE,
        CARPURCHASE,
        PUSH,
        DAILYBONUS,
        ADPURCHASE,
        QUEST,
        MULTIPLAYERBET,
        SINGLEPLAYER,
        GARAGEITEM,
        CARUPGRADE,
        LEVELPURCHASE,
        MINIGAME,
        MULTIPLAYERWIN,
        PROMOTION,
        STARTERPACK,
        FREEOFFER,
        PURCHASE
    }


    /// <summary>
    /// One entry of the batch-email log: only the UTC time it was recorded, which
    /// batchEmailCountForToday compares against the current time.
    /// </summary>
    public class StoredBatchEmail
    {
        public DateTime date;
    }


    /// <summary>
    /// One entry of the coin log: the signed amount (negative for removals), the UTC time of the
    /// change and the kind of change.
    /// </summary>
    public class StoredTransaction
    {
        public int coins;
        public DateTime date;
        public CoinTransactionType transactionType;
    }


    /// <summary>
    /// Each static event below is raised after its value has been written to storage, and every
    /// call is null-checked, so a change with no subscriber simply stores the value.
    /// </summary>
    public delegate void accelerationChangedDelegate ();

    public static event accelerationChangedDelegate accelerationChanged;


    public delegate void cameraChangedDelegate ();

    public static event cameraChangedDelegate cameraChanged;


    public delegate void coinChangedDelegate ();

    public static event coinChangedDelegate coinsChanged;


    public delegate void controlChangedDelegate ();

    public static event controlChangedDelegate controlChanged;


    /// <summary>
    /// The volume, quality and sensitivity events pass the new value, and their setters raise them
    /// only when that value differs from the cached one.
    /// </summary>
    public delegate void musicVolumeChangedDelegate (float newVolume);

    public static event musicVolumeChangedDelegate musicVolumeChanged;


    public delegate void qualityChangedDelegate (int newQuality);

    public static event qualityChangedDelegate qualityChanged;


    public delegate void sensitivityChangedDelegate (float newSensitivity);

    public static event sensitivityChangedDelegate sensitivityChanged;


    public delegate void sfxVolumeChangedDelegate (float newVolume);

    public static event sfxVolumeChangedDelegate sfxVolumeChanged;


    public delegate void ticketsChangedDelegate ();

    public static event ticketsChangedDelegate ticketsChanged;




    /// <summary>
    /// Backing field for instance, filled by a scene search the first time instance is read.
    /// </summary>
    static DataController _instance;
    string _pushToken;
    bool? _shouldDisplayTutorialForControls;
    bool? _shouldDisplayTutorialForHighSpeed;
    /// <summary>
    /// The -1 initialisers (null for the nullable and string fields) mark a value as not yet
    /// loaded: each getter tests for the mark, reads storage once and then serves the field until a
    /// setter or clearAll replaces it.
    /// </summary>
    ObscuredInt _coins = -1;
    ObscuredInt _tickets = -1;
    int _launchCount = -1;
    ObscuredInt _pushID1 = -1;
    ObscuredInt _pushID2 = -1;
    ObscuredInt _pushID3 = -1;
    ObscuredInt _pushID4 = -1;
    ObscuredInt _pushID5 = -1;
    /// <summary>
    /// Like the others, stays -1 until installTimeStamp's getter runs, and that first read may also
    /// create the stored key.
    /// </summary>
    ObscuredInt _installTimeStamp = -1;
    ObscuredInt _lastInterstitialDisplayTime = -1;
    int _qualityLevel = -1;
    float _sfxVolume = -1;
    float _sensitivity = -1;
    float _musicVolume = -1;

    private void Start ()
    {
    }


    /// <summary>
    /// Reading coins first loads the cache from storage, so the sum starts from the saved balance.
    /// For example, a stored 500 plus 120 writes 620, raises coinsChanged, logs +120 under coinType
    /// and returns 620.
    /// </summary>
    public int addCoins (int coin, CoinTransactionType coinType)
    {
        _coins = coins + coin;
        ObscuredPrefs.SetInt ("coins", _coins);

        if (coinsChanged != null)
        {
            coinsChanged ();
        }

        storeCoinTransaction (coin, coinType);
        return _coins;
    }


    /// <summary>
    /// Keeps purchased SKUs as one '|'-joined string: the first SKU is stored alone and later ones
    /// are appended after a separator, so buying a and then b stores "a|b". An SKU bought twice is
    /// appended twice.
    /// </summary>
    public void addPurchasedSKU (string sku)
    {
        string alreadyPurchased = ObscuredPrefs.GetString ("purchasedSKUS", string.Empty);

        if (alreadyPurchased.Equals (string.Empty))
        {
            ObscuredPrefs.SetString ("purchasedSKUS", sku);
        }
        else
        {
            ObscuredPrefs.SetString ("purchasedSKUS", alreadyPurchased + "|" + sku);
        }
    }


    /// <summary>
    /// Takes a snapshot of the values that must survive a reset: bonus schedule, install time,
    /// offer and tutorial flags, push IDs, user id and pass. It then deletes every key and writes
    /// the snapshot back. Everything else, coins and tickets included, falls back to its getter
    /// default. The snapshot has to come before DeleteAll, because afterwards the getters would
    /// return defaults instead of the player's values.
    /// </summary>
    public void clearAll ()
    {
        DateTime bonusDate = nextBonusDate;
        int claimedDailyBonusDayNumber = lastClaimedDailyBonusDayNumber;
        int installTimestamp = installTimeStamp;
        bool plusOne = offerPlusOneCompleted;
        bool signin = offerSigninCompleted;
        bool facebook = offerFacebookCompleted;
        bool twitter = offerTwitterCompleted;
        bool rate = offerRateCompleted;
        bool contr = shouldDisplayTutorialForControls;
        bool highspeed = shouldDisplayTutorialForHighSpeed;
        bool nitro = shouldDisplayTutorialForNitro;
        bool slow = shouldDisplayTutorialForSlowMotion;

        int push1 = pushID1;
        int push2 = pushID2;
        int push3 = pushID3;
        int push4 = pushID4;
        int push5 = pushID5;

        string apps = offerAppCompleted;
        int userId = user_id;
        string password = pass;

        ObscuredPrefs.DeleteAll ();
        // The cached values go with their keys: the getters read the defaults again, and the
        // setters below store even a value equal to the old cache.
        _coins = _tickets = _lastInterstitialDisplayTime = -1;
        _launchCount = _qualityLevel = -1;
        _sfxVolume = _sensitivity = _musicVolume = -1;
        _shouldDisplayTutorialForControls = _shouldDisplayTutorialForHighSpeed = null;
        _pushToken = null;

        // Install time is written back from the snapshot; without this the installTimeStamp getter
        // would later stamp the current time as a fresh install.
        nextBonusDate = bonusDate;
        installTimeStamp = installTimestamp;
        lastClaimedDailyBonusDayNumber = claimedDailyBonusDayNumber;

        offerRateCompleted = rate;
        offerFacebookCompleted = facebook;
        offerTwitterCompleted = twitter;
        offerSigninCompleted = signin;
        offerPlusOneCompleted = plusOne;
        offerAppCompleted = apps;

        shouldDisplayTutorialForControls = contr;
        shouldDisplayTutorialForHighSpeed = highspeed;
        shouldDisplayTutorialForSlowMotion = slow;
        shouldDisplayTutorialForNitro = nitro;

        // The push ID caches were not reset above, but these setters write storage every time, so
        // the deleted keys are recreated from the snapshot.
        pushID1 = push1;
        pushID2 = push2;
        pushID3 = push3;
        pushID4 = push4;
        pushID5 = push5;

        user_id = userId;
        pass = password;
    }


    /// <summary>
    /// Upgrade levels and cosmetic selections read as 0 for a car that has no stored key, which is
    /// ObscuredPrefs' default for GetInt.
    /// </summary>
    public int getAccelerationUpgradeLevelForCar (string carModel)
    {
        return ObscuredPrefs.GetInt ("carAcceleration_" + carModel);
    }


    public int getBrakingUpgradeLevelForCar (string carModel)
    {
        return ObscuredPrefs.GetInt ("carBrakingSpeed_" + carModel);
    }


    /// <summary>
    /// Reads the carStrafeSpeed_ key, the same one increaseStrafeSpeedUpgradeLevel writes, so
    /// handling and strafe speed are one stored level.
    /// </summary>
    public int getHandlingUpgradeLevelForCar (string carModel)
    {
        return ObscuredPrefs.GetInt ("carStrafeSpeed_" + carModel);
    }


    /// <summary>
    /// Best time per race distance, keyed by the km number; 0 means no record yet, and
    /// setHighScoreForDistance relies on that.
    /// </summary>
    public float getHighScoreForDistance (int km)
    {
        return ObscuredPrefs.GetFloat ("highScoreMultiplayer" + km.ToString ());
    }


    public int getLastSelectedColorForCar (string carModel)
    {
        return ObscuredPrefs.GetInt ("carLastSelectedColor_" + carModel);
    }


    public int getLastSelectedDecalForCar (string carModel)
    {
        return ObscuredPrefs.GetInt ("carLastSelectedDecal_" + carModel);
    }


    public int getLastSelectedTiresForCar (string carModel)
    {
        return ObscuredPrefs.GetInt ("carLastSelectedTires_" + carModel);
    }


    public int getMaxSpeedUpgradeLevelForCar (string carModel)
    {
        return ObscuredPrefs.GetInt ("carMaxSpeed_" + carModel);
    }


    public int getNitroUpgradeLevelForCar (string carModel)
    {
        return ObscuredPrefs.GetInt ("carNitro_" + carModel);
    }


    /// <summary>
    /// The _EMPTY_ default marks a missing key. On that first read the plate "Racing" is written
    /// back, so later calls find a stored value.
    /// </summary>
    public string getPlateForCar (string carModel)
    {
        string plate = ObscuredPrefs.GetString ("carPlate_" + carModel, "_EMPTY_");

        if (plate.Equals ("_EMPTY_"))
        {
            setPlateForCar (carModel, "Racing");
            return "Racing";
        }
        else
        {
            return plate;
        }
    }


    /// <summary>
    /// Returns null when setPriceOf has never stored a price for this SKU.
    /// </summary>
    public string getPriceOf (string sku)
    {
        return ObscuredPrefs.GetString ("skuPrice" + sku, null);
    }


    /// <summary>
    /// Counts the cars ApplicationController reports as purchased, rather than reading the
    /// carPurchased_ keys here.
    /// </summary>
    public int getPurchasedCarCount ()
    {
        int count = 0;

        for (int i = 0; i < ApplicationController.instance.cars.Count; i++)
        {
            if (ApplicationController.instance.cars [i].isPurchased) count++;
        }

        return count;
    }


    /// <summary>
    /// carFree_ holds an end time in seconds since 1970 UTC, and 0 means none was set. An end time
    /// already passed is deleted and gives 0. Otherwise the remaining seconds are rounded up to
    /// whole hours: 5400 s left is 1.5 h and returns 2, and even 1 s left returns 1.
    /// </summary>
    public int hoursLeftForFreeCar (string carModel)
    {
        int carfree = ObscuredPrefs.GetInt ("carFree_" + carModel);
        int now = (int)DateTime.UtcNow.Subtract (new DateTime (1970, 1, 1)).TotalSeconds;

        if (carfree == 0)
        {
            return 0;
        }
        else if (carfree < now)
        {
            ObscuredPrefs.DeleteKey ("carFree_" + carModel);
            return 0;
        }
        else
        {
            return Mathf.CeilToInt ((float)(carfree - now) / 3600.0f);
        }
    }


    /// <summary>
    /// Each increase reads the current level through the matching getter and writes it back plus
    /// one; no upper limit is applied here.
    /// </summary>
    public void increaseAccelerationUpgradeLevel (string carModel)
    {
        ObscuredPrefs.SetInt ("carAcceleration_" + carModel, getAccelerationUpgradeLevelForCar (carModel) + 1);
    }


    public void increaseBrakingSpeedUpgradeLevel (string carModel)
    {
        ObscuredPrefs.SetInt ("carBrakingSpeed_" + carModel, getBrakingUpgradeLevelForCar (carModel) + 1);
    }


    public void increaseMaxSpeedUpgradeLevel (string carModel)
    {
        ObscuredPrefs.SetInt ("carMaxSpeed_" + carModel, getMaxSpeedUpgradeLevelForCar (carModel) + 1);
    }


    public void increaseNitroUpgradeLevel (string carModel)
    {
        ObscuredPrefs.SetInt ("carNitro_" + carModel, getNitroUpgradeLevelForCar (carModel) + 1);
    }


    public void increaseStrafeSpeedUpgradeLevel (string carModel)
    {
        ObscuredPrefs.SetInt ("carStrafeSpeed_" + carModel, getHandlingUpgradeLevelForCar (carModel) + 1);
    }


    /// <summary>
    /// A car counts as owned if it is golf_r4 (also the default of lastSelectedCarModel), has its
    /// purchase flag set, or still has free hours left. The last test may delete an expired
    /// free-time key as a side effect.
    /// </summary>
    public bool isCarPurchased (string carModel)
    {
        return carModel.Equals ("golf_r4") || ObscuredPrefs.GetBool ("carPurchased_" + carModel) || hoursLeftForFreeCar (carModel) > 0;
    }


    /// <summary>
    /// Adding 0 to the loaded list makes index 0 of every item type count as owned without ever
    /// being stored.
    /// </summary>
    public bool isGarageItemPurchased (string carModel, GarageItem item)
    {
        List<int> purchasedList = ObscuredPrefs.GetList<List<int>> ("carItems_" + carModel + "_" + item.type.ToString ());
        purchasedList.Add (0);
        return (purchasedList.IndexOf (item.index) >= 0);
    }


    /// <summary>
    /// village and winter are always unlocked and never need a stored flag; every other level needs
    /// unlockLevel to have been called.
    /// </summary>
    public bool isLevelUnlocked (string levelID)
    {
        if (levelID == "village" || levelID == "winter")
        {
            return true;
        }

        return ObscuredPrefs.GetBool ("levelUnlocked_" + levelID);
    }


    /// <summary>
    /// Ordinal search for a whole entry of the ":"-joined list built by setOfferAppCompleted.
    /// </summary>
    public bool isOfferAppCompleted (string package)
    {
        return Array.IndexOf (offerAppCompleted.Split (':'), package) != -1;
    }


    public bool isOfferAppStarted (string package)
    {
        return ObscuredPrefs.GetBool ("offerAppStarted" + package);
    }


    public bool isPromotionPromoted (string id)
    {
        return ObscuredPrefs.GetBool ("isPromotionPromoted" + id);
    }


    /// <summary>
    /// Bumps the impression counter and stamps the display time from which
    /// shouldDisplayInterstitials and shouldDisplayInterstitialsForMulti measure their cooldowns.
    /// </summary>
    public void recordInterstitialDisplay ()
    {
        adImpressions++;
        lastInterstitialDisplayTime = Utilities.currentTimestamp;
    }


    /// <summary>
    /// Works like addCoins in reverse: the saved balance drops by coin and the log records -coin.
    /// For example, 620 minus 200 stores 420 and logs -200.
    /// </summary>
    public int removeCoins (int coin, CoinTransactionType coinType)
    {
        _coins = coins - coin;
        ObscuredPrefs.SetInt ("coins", _coins);

        if (coinsChanged != null)
        {
            coinsChanged ();
        }

        storeCoinTransaction (-coin, coinType);
        return _coins;
    }


    /// <summary>
    /// untilTimeStamp is in seconds since 1970 UTC, the same scale hoursLeftForFreeCar compares
    /// against.
    /// </summary>
    public void setCarFreeUntil (string carModel, int untilTimeStamp)
    {
        ObscuredPrefs.SetInt ("carFree_" + carModel, untilTimeStamp);
    }


    /// <summary>
    /// The flag is stored whatever the sign-in state, but the Play Games event and the achievement
    /// checks run only for a purchase made while signed in. Each threshold the owned-car count
    /// reaches (3, 5, 8) queues its achievement, and unlockPendingAchievements then sends what was
    /// queued. Going from 4 to 5 cars queues both the 3-car and the 5-car achievement.
    /// </summary>
    public void setCarPurchased (string carModel, bool isPurchased)
    {
        ObscuredPrefs.SetBool ("carPurchased_" + carModel, isPurchased);

        if (isPurchased && CyraRex.PGS.IsSignedIn)
        {
            CyraRex.PGS.IncrementEvent ("YOUR_GPGS_EVENT_GARAGE_CARS_ID", 1);

            if (getPurchasedCarCount () >= 3)
            {
                Achievements.prepareAchievementForUnlock ("YOUR_GPGS_ACHIEVEMENT_3CARS_ID");
            }

            if (getPurchasedCarCount () >= 5)
            {
                Achievements.prepareAchievementForUnlock ("YOUR_GPGS_ACHIEVEMENT_5CARS_ID");
            }

            if (getPurchasedCarCount () >= 8)
            {
                Achievements.prepareAchievementForUnlock ("YOUR_GPGS_ACHIEVEMENT_8CARS_ID");
            }

            Achievements.unlockPendingAchievements ();
        }
    }


    /// <summary>
    /// Stores the item index in the per-car, per-item-type list that isGarageItemPurchased reads.
    /// </summary>
    public void setGarageItemPurchased (string carModel, GarageItem item)
    {
        ObscuredPrefs.AddListItem ("carItems_" + carModel + "_" + item.type.ToString (), item.index);
    }


    /// <summary>
    /// Lower times are better, and a stored 0 counts as no record, so the first time is always
    /// saved. With 62.5 stored, 60 is saved and the call returns true, while 62.5 or 63 returns
    /// false and leaves the record as it is.
    /// </summary>
    public bool setHighScoreForDistance (int km, float time)
    {
        float old = getHighScoreForDistance (km);

        if (old != 0f && time >= old)
        {
            return false;
        }
        else
        {
            ObscuredPrefs.SetFloat ("highScoreMultiplayer" + km.ToString (), time);
            return true;
        }
    }


    public void setLastSelectedColorForCar (string carModel, int index)
    {
        ObscuredPrefs.SetInt ("carLastSelectedColor_" + carModel, index);
    }


    public void setLastSelectedDecalForCar (string carModel, int index)
    {
        ObscuredPrefs.SetInt ("carLastSelectedDecal_" + carModel, index);
    }


    public void setLastSelectedTiresForCar (string carModel, int index)
    {
        ObscuredPrefs.SetInt ("carLastSelectedTires_" + carModel, index);
    }


    /// <summary>
    /// Each package is appended after a ':', so two calls give ":pkgA:pkgB". isOfferAppCompleted
    /// splits on ':' and matches whole entries only, so pkg does not match pkgA.
    /// </summary>
    public void setOfferAppCompleted (string package)
    {
        offerAppCompleted = offerAppCompleted + ":" + package;
    }


    public void setOfferAppStarted (string package, bool started)
    {
        ObscuredPrefs.SetBool ("offerAppStarted" + package, started);
    }


    public void setPlateForCar (string carModel, string newPlate)
    {
        ObscuredPrefs.SetString ("carPlate_" + carModel, newPlate);
    }


    public void setPriceOf (string sku, string price)
    {
        ObscuredPrefs.SetString ("skuPrice" + sku, price);
    }


    public void setPromotionPromoted (string id, bool isPromoted)
    {
        ObscuredPrefs.SetBool ("isPromotionPromoted" + id, isPromoted);
    }


    /// <summary>
    /// Loads the JSON log, resetting it to an empty list when the key is missing or fails to parse.
    /// It trims the oldest entries down to 10 and then appends the new one, so the stored log holds
    /// at most 11 entries.
    /// </summary>
    public void storeBatchEmail ()
    {
        string storedDataJSON = ObscuredPrefs.GetString ("batchemails", string.Empty);

        List<StoredBatchEmail> current = new List<StoredBatchEmail> ();

        if (storedDataJSON.Equals (string.Empty))
        {
            ObscuredPrefs.SetString ("batchemails", JsonConvert.SerializeObject (new List<StoredBatchEmail> ()));
        }
        else
        {
            try
            {
                current = JsonConvert.DeserializeObject<List<StoredBatchEmail>> (storedDataJSON);
            }
            catch
            {
                ObscuredPrefs.SetString ("batchemails", JsonConvert.SerializeObject (new List<StoredBatchEmail> ()));
                current = new List<StoredBatchEmail> ();
            }
        }

        while (current.Count > 10)
        {
            current.RemoveAt (0);
        }

        StoredBatchEmail record = new StoredBatchEmail ();
        record.date = DateTime.UtcNow;
        current.Add (record);
        ObscuredPrefs.SetString ("batchemails", JsonConvert.SerializeObject (current));
    }


    /// <summary>
    /// Uses the same load-or-reset step as storeBatchEmail, but adds the new entry before trimming,
    /// so the log keeps the newest 30 transactions; a 31st entry pushes out the one at index 0.
    /// </summary>
    void storeCoinTransaction (int coin, CoinTransactionType coinType)
    {
        string storedDataJSON = ObscuredPrefs.GetString ("cointransactions", string.Empty);

        List<StoredTransaction> current = new List<StoredTransaction> ();

        if (storedDataJSON.Equals (string.Empty))
        {
            ObscuredPrefs.SetString ("cointransactions", JsonConvert.SerializeObject (new List<StoredTransaction> ()));
        }
        else
        {
            try
            {
                current = JsonConvert.DeserializeObject<List<StoredTransaction>> (storedDataJSON);
            }
            catch
            {
                ObscuredPrefs.SetString ("cointransactions", JsonConvert.SerializeObject (new List<StoredTransaction> ()));
                current = new List<StoredTransaction> ();
            }
        }

        StoredTransaction trans = new StoredTransaction ();
        trans.coins = coin;
        trans.date = DateTime.UtcNow;
        trans.transactionType = coinType;
        current.Add (trans);

        while (current.Count > 30)
        {
            current.RemoveAt (0);
        }

        ObscuredPrefs.SetString ("cointransactions", JsonConvert.SerializeObject (current));
    }


    // Seconds since 1970 (UTC) of the last logged transaction of this type, 0 when none is logged.
    public int lastCoinTransaction (CoinTransactionType coinType)
    {
        // An empty or unparseable log leaves current null, because any exception is swallowed, and
        // the method then returns 0.
        List<StoredTransaction> current = null;
        try
        {
            current = JsonConvert.DeserializeObject<List<StoredTransaction>> (latestCointransactions);
        }
        catch
        {
        }
        if (current == null)
        {
            return 0;
        }
        // Entries are appended in time order, so walking back from the end finds the most recent
        // transaction of the type first.
        for (int i = current.Count - 1; i >= 0; i--)
        {
            if (current[i].transactionType == coinType)
            {
                // The stored date is converted to UTC before the 1970 epoch is subtracted, giving
                // the same seconds scale used for the other timestamps in this class.
                return (int)current[i].date.ToUniversalTime ().Subtract (new DateTime (1970, 1, 1)).TotalSeconds;
            }
        }
        return 0;
    }


    public void unlockLevel (string levelID)
    {
        ObscuredPrefs.SetBool ("levelUnlocked_" + levelID, true);
    }


    /// <summary>
    /// Modes are stored as the enum's integer value with 0 as the default, so renumbering
    /// AccelerationMode or CameraMode changes what saved settings mean.
    /// </summary>
    public AccelerationMode accelerationMode
    {
        get
        {
            return (AccelerationMode)ObscuredPrefs.GetInt ("accelerationMode", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("accelerationMode", (int)value);

            if (accelerationChanged != null)
            {
                accelerationChanged ();
            }
        }
    }

    public int adClicks
    {
        get
        {
            return ObscuredPrefs.GetInt ("interstitialClicks", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("interstitialClicks", value);
        }
    }

    public bool adFree
    {
        get
        {
            return ObscuredPrefs.GetBool ("adFree");
        }
        set
        {
            ObscuredPrefs.SetBool ("adFree", value);
        }
    }

    public int adImpressions
    {
        get
        {
            return ObscuredPrefs.GetInt ("interstitialImpressions", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("interstitialImpressions", value);
        }
    }

    /// <summary>
    /// Not stored here; read from the analytics service on every access.
    /// </summary>
    public string advertising_id
    {
        get
        {
            return CyraRex.Analytics.AdvertisingID;
        }
    }

    /// <summary>
    /// Counts the log entries recorded within the last 24 hours, a rolling window rather than a
    /// calendar day: an entry from 23 h ago counts and one from 25 h ago does not. As in
    /// storeBatchEmail, a missing or unreadable log is reset to an empty list first.
    /// </summary>
    public int batchEmailCountForToday
    {
        get
        {
            string storedDataJSON = ObscuredPrefs.GetString ("batchemails", string.Empty);

            List<StoredBatchEmail> current = new List<StoredBatchEmail> ();

            if (storedDataJSON.Equals (string.Empty))
            {
                ObscuredPrefs.SetString ("batchemails", JsonConvert.SerializeObject (new List<StoredBatchEmail> ()));
            }
            else
            {
                try
                {
                    current = JsonConvert.DeserializeObject<List<StoredBatchEmail>> (storedDataJSON);
                }
                catch
                {
                    ObscuredPrefs.SetString ("batchemails", JsonConvert.SerializeObject (new List<StoredBatchEmail> ()));
                    current = new List<StoredBatchEmail> ();
                }
            }

            int count = 0;

            foreach (StoredBatchEmail record in current)
            {
                TimeSpan span = DateTime.UtcNow - record.date;

                if (span.TotalSeconds < 60 * 60 * 24)
                {
                    count++;
                }
            }

            return count;
        }
    }

    public int batchEmailLastDisplay
    {
        get
        {
            return ObscuredPrefs.GetInt ("batchEmailLastDisplay", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("batchEmailLastDisplay", value);
        }
    }

    public CameraMode cameraMode
    {
        get
        {
            return (CameraMode)ObscuredPrefs.GetInt ("cameraMode", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("cameraMode", (int)value);

            if (cameraChanged != null)
            {
                cameraChanged ();
            }
        }
    }

    public bool campaignAudiR8Completed
    {
        get
        {
            return ObscuredPrefs.GetBool ("campaignAudiR8Completed");
        }
        set
        {
            ObscuredPrefs.SetBool ("campaignAudiR8Completed", value);
        }
    }

    public int codes
    {
        get
        {
            return ObscuredPrefs.GetInt ("codeCount", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("codeCount", value);
        }
    }

    /// <summary>
    /// A missing key reads as 999999999. The setter writes and raises coinsChanged but logs no
    /// transaction, unlike addCoins and removeCoins.
    /// </summary>
    public int coins
    {
        get
        {
            if (_coins < 0)
            {
                _coins = ObscuredPrefs.GetInt ("coins", 999999999);
            }

            return _coins;
        }
        set
        {
            _coins = value;
            ObscuredPrefs.SetInt ("coins", _coins);

            if (coinsChanged != null)
            {
                coinsChanged ();
            }
        }
    }

    /// <summary>
    /// Until a mode is stored, the value comes from Utilities.defaultControlMode; the setter raises
    /// controlChanged after writing.
    /// </summary>
    public ControlMode controlMode
    {
        get
        {
            return (ControlMode)ObscuredPrefs.GetInt ("controlMode", (int)Utilities.defaultControlMode);
        }
        set
        {
            ObscuredPrefs.SetInt ("controlMode", (int)value);

            if (controlChanged != null)
            {
                controlChanged ();
            }
        }
    }

    public int featureUsageDailyBonus
    {
        get
        {
            return ObscuredPrefs.GetInt ("featureUsageDailyBonus", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("featureUsageDailyBonus", value);
        }
    }

    public int featureUsagePasscode
    {
        get
        {
            return ObscuredPrefs.GetInt ("featureUsagePasscode", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("featureUsagePasscode", value);
        }
    }

    public int featureUsageQuests
    {
        get
        {
            return ObscuredPrefs.GetInt ("featureUsageQuests", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("featureUsageQuests", value);
        }
    }

    public int featureUsageShareCar
    {
        get
        {
            return ObscuredPrefs.GetInt ("featureUsageShareCar", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("featureUsageShareCar", value);
        }
    }

    /// <summary>
    /// Both free-mode sliders default to 0.5 when nothing is stored.
    /// </summary>
    public float freeModeDensity
    {
        get
        {
            return ObscuredPrefs.GetFloat ("freeModeDensity", 0.5f);
        }
        set
        {
            ObscuredPrefs.SetFloat ("freeModeDensity", value);
        }
    }

    public float freeModeSpeed
    {
        get
        {
            return ObscuredPrefs.GetFloat ("freeModeSpeed", 0.5f);
        }
        set
        {
            ObscuredPrefs.SetFloat ("freeModeSpeed", value);
        }
    }

    public bool guaranteedCarWon
    {
        get
        {
            return ObscuredPrefs.GetBool ("guaranteedCarWon");
        }
        set
        {
            ObscuredPrefs.SetBool ("guaranteedCarWon", value);
        }
    }

    /// <summary>
    /// The setter keeps the larger of the new and stored values, so a high score only ever rises:
    /// setting 80 over a stored 95 leaves 95.
    /// </summary>
    public float highscoreForMaxDistance
    {
        get
        {
            return ObscuredPrefs.GetFloat ("highscoreForMaxDistance", 0f);
        }
        set
        {
            ObscuredPrefs.SetFloat ("highscoreForMaxDistance", Mathf.Max (value, highscoreForMaxDistance));
        }
    }

    /// <summary>
    /// Uses the same keep-the-maximum rule as highscoreForMaxDistance, for an integer score.
    /// </summary>
    public int highscoreForOneWay
    {
        get
        {
            return ObscuredPrefs.GetInt ("highscoreForOneWay", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("highscoreForOneWay", Mathf.Max (value, highscoreForOneWay));
        }
    }

    public int highscoreForTimeAttack
    {
        get
        {
            return ObscuredPrefs.GetInt ("highscoreForTimeAttack", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("highscoreForTimeAttack", Mathf.Max (value, highscoreForTimeAttack));
        }
    }

    public int highscoreForTwoWay
    {
        get
        {
            return ObscuredPrefs.GetInt ("highscoreForTwoWay", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("highscoreForTwoWay", Mathf.Max (value, highscoreForTwoWay));
        }
    }

    /// <summary>
    /// When no key exists, the first read stamps the current seconds since 1970 UTC and writes
    /// them. The install time is therefore fixed by whichever access comes first, and later reads
    /// return that value.
    /// </summary>
    public int installTimeStamp
    {
        get
        {
            if (_installTimeStamp < 0)
            {
                int now = (int)DateTime.UtcNow.Subtract (new DateTime (1970, 1, 1)).TotalSeconds;
                _installTimeStamp = ObscuredPrefs.GetInt ("installTimeStamp", now);
                ObscuredPrefs.SetInt ("installTimeStamp", _installTimeStamp);
            }

            return _installTimeStamp;
        }
        set
        {
            _installTimeStamp = value;
            ObscuredPrefs.SetInt ("installTimeStamp", _installTimeStamp);
        }
    }

    /// <summary>
    /// Searches the loaded scene on first use and caches the result; with no DataController present
    /// it returns null and searches again on the next call.
    /// </summary>
    public static DataController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DataController> ();
            }

            return _instance;
        }
    }

    public int lastClaimedDailyBonusDayNumber
    {
        get
        {
            return ObscuredPrefs.GetInt ("lastClaimedDailyBonusDayNumber", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("lastClaimedDailyBonusDayNumber", value);
        }
    }

    public int lastFreeStoreVisitTime
    {
        get
        {
            return ObscuredPrefs.GetInt ("lastFreeStoreVisitTime", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("lastFreeStoreVisitTime", value);
        }
    }

    /// <summary>
    /// Cached on first read with 0 as the default, meaning no interstitial has been recorded;
    /// recordInterstitialDisplay is what normally sets it.
    /// </summary>
    public int lastInterstitialDisplayTime
    {
        get
        {
            if (_lastInterstitialDisplayTime < 0)
            {
                _lastInterstitialDisplayTime = ObscuredPrefs.GetInt ("lastInterstitialDisplayTime", 0);
            }

            return _lastInterstitialDisplayTime;
        }
        set
        {
            _lastInterstitialDisplayTime = value;
            ObscuredPrefs.SetInt ("lastInterstitialDisplayTime", _lastInterstitialDisplayTime);
        }
    }

    /// <summary>
    /// Defaults to golf_r4, the car isCarPurchased always treats as owned.
    /// </summary>
    public string lastSelectedCarModel
    {
        get
        {
            return ObscuredPrefs.GetString ("lastSelectedCarModel", "golf_r4");
        }
        set
        {
            ObscuredPrefs.SetString ("lastSelectedCarModel", value);
        }
    }

    public string lastSelectedGameMode
    {
        get
        {
            return ObscuredPrefs.GetString ("lastSelectedGameMode", string.Empty);
        }
        set
        {
            ObscuredPrefs.SetString ("lastSelectedGameMode", value);
        }
    }

    public string lastSelectedLevel
    {
        get
        {
            return ObscuredPrefs.GetString ("lastSelectedLevel", string.Empty);
        }
        set
        {
            ObscuredPrefs.SetString ("lastSelectedLevel", value);
        }
    }

    public int lastVersionRemindTime
    {
        get
        {
            return ObscuredPrefs.GetInt ("lastVersionRemindTime", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("lastVersionRemindTime", value);
        }
    }

    /// <summary>
    /// Raw JSON of the coin log written by storeCoinTransaction, or empty when nothing has been
    /// logged yet.
    /// </summary>
    public string latestCointransactions
    {
        get
        {
            return ObscuredPrefs.GetString ("cointransactions", string.Empty);
        }
    }

    /// <summary>
    /// Cached on first read with default 0; every set writes storage, even when the value is
    /// unchanged.
    /// </summary>
    public int launchCount
    {
        get
        {
            if (_launchCount < 0)
            {
                _launchCount = ObscuredPrefs.GetInt ("launchCount", 0);
            }

            return _launchCount;
        }
        set
        {
            _launchCount = value;
            ObscuredPrefs.SetInt ("launchCount", _launchCount);
        }
    }

    public int miniGameSpinCount
    {
        get
        {
            return ObscuredPrefs.GetInt ("miniGameSpinCount", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("miniGameSpinCount", value);
        }
    }

    /// <summary>
    /// Cached with -1 as the not-loaded mark and 1.0 as the default. The setter writes and raises
    /// musicVolumeChanged only when the value differs from the cache, so repeating the same value
    /// does nothing.
    /// </summary>
    public float musicVolume
    {
        get
        {
            if (_musicVolume == -1)
            {
                _musicVolume = ObscuredPrefs.GetFloat ("music", 1.0f);
            }

            return _musicVolume;
        }
        set
        {
            if (_musicVolume != value)
            {
                _musicVolume = value;
                ObscuredPrefs.SetFloat ("music", value);

                if (musicVolumeChanged != null)
                {
                    musicVolumeChanged (value);
                }
            }
        }
    }

    /// <summary>
    /// Stored as a short date string, so the time of day is dropped. The first read with no key
    /// schedules tomorrow from UnbiasedTime and writes it back. Formatting and DateTime.Parse both
    /// use the current culture.
    /// </summary>
    public DateTime nextBonusDate
    {
        get
        {
            string val = ObscuredPrefs.GetString ("nextBonusDate", "-");

            if (val.Equals ("-"))
            {
                val = UnbiasedTime.Instance.Now ().AddDays (1).ToShortDateString ();
                ObscuredPrefs.SetString ("nextBonusDate", val);
            }

            return DateTime.Parse (val);
        }
        set
        {
            ObscuredPrefs.SetString ("nextBonusDate", value.ToShortDateString ());
        }
    }

    public string offerAppCompleted
    {
        get
        {
            return ObscuredPrefs.GetString ("offerApp", string.Empty);
        }
        set
        {
            ObscuredPrefs.SetString ("offerApp", value);
        }
    }

    public bool offerFacebookCompleted
    {
        get
        {
            return ObscuredPrefs.GetBool ("offerFBComplete");
        }
        set
        {
            ObscuredPrefs.SetBool ("offerFBComplete", value);
        }
    }

    /// <summary>
    /// True while fewer than 5 batch emails fall within the last 24 hours.
    /// </summary>
    public bool offerMailAvailable
    {
        get
        {
            return batchEmailCountForToday < 5;
        }
    }

    public bool offerMultiplayerCompleted
    {
        get
        {
            return ObscuredPrefs.GetBool ("offerMultiplayerCompleted");
        }
        set
        {
            ObscuredPrefs.SetBool ("offerMultiplayerCompleted", value);
        }
    }

    public bool offerPlusOneCompleted
    {
        get
        {
            return ObscuredPrefs.GetBool ("offerPlusOneComplete");
        }
        set
        {
            ObscuredPrefs.SetBool ("offerPlusOneComplete", value);
        }
    }

    public bool offerRateCompleted
    {
        get
        {
            return ObscuredPrefs.GetBool ("offerRateComplete");
        }
        set
        {
            ObscuredPrefs.SetBool ("offerRateComplete", value);
        }
    }

    public bool offerSigninCompleted
    {
        get
        {
            return ObscuredPrefs.GetBool ("offerGoogleComplete");
        }
        set
        {
            ObscuredPrefs.SetBool ("offerGoogleComplete", value);
        }
    }

    public bool offerTwitterCompleted
    {
        get
        {
            return ObscuredPrefs.GetBool ("offerTwitterComplete");
        }
        set
        {
            ObscuredPrefs.SetBool ("offerTwitterComplete", value);
        }
    }

    public string pass
    {
        get
        {
            return ObscuredPrefs.GetString ("pass", string.Empty);
        }
        set
        {
            ObscuredPrefs.SetString ("pass", value);
        }
    }

    public int playerImageSyncTime
    {
        get
        {
            return ObscuredPrefs.GetInt ("playerImageSize", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("playerImageSize", value);
        }
    }

    /// <summary>
    /// Read-only view of the '|'-joined list built by addPurchasedSKU.
    /// </summary>
    public string purchasedSKUS
    {
        get
        {
            return ObscuredPrefs.GetString ("purchasedSKUS", string.Empty);
        }
    }

    /// <summary>
    /// Each push ID caches its stored value on first read with default 0; the five properties
    /// differ only in their key.
    /// </summary>
    public int pushID1
    {
        get
        {
            if (_pushID1 < 0)
            {
                _pushID1 = ObscuredPrefs.GetInt ("pushID1", 0);
            }

            return _pushID1;
        }
        set
        {
            _pushID1 = value;
            ObscuredPrefs.SetInt ("pushID1", _pushID1);
        }
    }

    public int pushID2
    {
        get
        {
            if (_pushID2 < 0)
            {
                _pushID2 = ObscuredPrefs.GetInt ("pushID2", 0);
            }

            return _pushID2;
        }
        set
        {
            _pushID2 = value;
            ObscuredPrefs.SetInt ("pushID2", _pushID2);
        }
    }

    public int pushID3
    {
        get
        {
            if (_pushID3 < 0)
            {
                _pushID3 = ObscuredPrefs.GetInt ("pushID3", 0);
            }

            return _pushID3;
        }
        set
        {
            _pushID3 = value;
            ObscuredPrefs.SetInt ("pushID3", _pushID3);
        }
    }

    public int pushID4
    {
        get
        {
            if (_pushID4 < 0)
            {
                _pushID4 = ObscuredPrefs.GetInt ("pushID4", 0);
            }

            return _pushID4;
        }
        set
        {
            _pushID4 = value;
            ObscuredPrefs.SetInt ("pushID4", _pushID4);
        }
    }

    public int pushID5
    {
        get
        {
            if (_pushID5 < 0)
            {
                _pushID5 = ObscuredPrefs.GetInt ("pushID5", 0);
            }

            return _pushID5;
        }
        set
        {
            _pushID5 = value;
            ObscuredPrefs.SetInt ("pushID5", _pushID5);
        }
    }

    /// <summary>
    /// null is the not-loaded mark; when no token is stored, the empty string is cached and
    /// returned.
    /// </summary>
    public string pushToken
    {
        get
        {
            if (_pushToken == null)
            {
                _pushToken = ObscuredPrefs.GetString ("pushToken", string.Empty);
            }

            return _pushToken;
        }
        set
        {
            _pushToken = value;
            ObscuredPrefs.SetString ("pushToken", _pushToken);
        }
    }

    /// <summary>
    /// Without a stored key, the device-derived level is cached but not written. The setter stores
    /// a level and raises qualityChanged only when it differs from the cache.
    /// </summary>
    public int qualityLevel
    {
        get
        {
            if (_qualityLevel < 0)
            {
                _qualityLevel = ObscuredPrefs.GetInt ("qualityLevel", Utilities.calculateDeviceQualityLevel ());
            }

            return _qualityLevel;
        }
        set
        {
            if (_qualityLevel != value)
            {
                _qualityLevel = value;
                ObscuredPrefs.SetInt ("qualityLevel", _qualityLevel);

                if (qualityChanged != null)
                {
                    qualityChanged (_qualityLevel);
                }
            }
        }
    }

    /// <summary>
    /// Prefers the stored referrer. When none is stored it takes Tools.referrer and saves it only
    /// if it is non-empty, so later reads keep asking Tools until a value arrives.
    /// </summary>
    public string referrer
    {
        get
        {
            string storedReferrer = ObscuredPrefs.GetString ("referrer", string.Empty);

            if (storedReferrer.Equals (string.Empty))
            {
                storedReferrer = Tools.referrer;

                if (!storedReferrer.Equals (string.Empty))
                {
                    ObscuredPrefs.SetString ("referrer", storedReferrer);
                }
            }

            return storedReferrer;
        }
        set
        {
            ObscuredPrefs.SetString ("referrer", value);
        }
    }

    public bool rejectedSignIn
    {
        get
        {
            return ObscuredPrefs.GetBool ("rejectedSignIn", false);
        }
        set
        {
            ObscuredPrefs.SetBool ("rejectedSignIn", value);
        }
    }

    /// <summary>
    /// Defaults to 6.0 and follows the same change-only rule as the volume setters before raising
    /// sensitivityChanged.
    /// </summary>
    public float sensitivity
    {
        get
        {
            if (_sensitivity == -1)
            {
                _sensitivity = ObscuredPrefs.GetFloat ("sensitivity", 6.0f);
            }

            return _sensitivity;
        }
        set
        {
            if (_sensitivity != value)
            {
                _sensitivity = value;
                ObscuredPrefs.SetFloat ("sensitivity", value);

                if (sensitivityChanged != null)
                {
                    sensitivityChanged (value);
                }
            }
        }
    }

    public float sfxVolume
    {
        get
        {
            if (_sfxVolume == -1)
            {
                _sfxVolume = ObscuredPrefs.GetFloat ("sfx", 1.0f);
            }

            return _sfxVolume;
        }
        set
        {
            if (_sfxVolume != value)
            {
                _sfxVolume = value;
                ObscuredPrefs.SetFloat ("sfx", value);

                if (sfxVolumeChanged != null)
                {
                    sfxVolumeChanged (value);
                }
            }
        }
    }

    /// <summary>
    /// Interstitials are held back only while the last display lies within the last
    /// interstitialsMinInterval seconds. With now at 1000 and an interval of 300, a display at 800
    /// gives false and one at 600 gives true. A display time later than now fails the first test,
    /// so ads are allowed.
    /// </summary>
    public bool shouldDisplayInterstitials
    {
        get
        {
            if (lastInterstitialDisplayTime <= Utilities.currentTimestamp && lastInterstitialDisplayTime >= Utilities.currentTimestamp - ApplicationController.instance.syncedData.interstitialsMinInterval)
            {
                return false;
            }
            return true;
        } 
    }

    /// <summary>
    /// Uses the same window test with the multiplayer interval from the synced data.
    /// </summary>
    public bool shouldDisplayInterstitialsForMulti
    {
        get
        {
            if (lastInterstitialDisplayTime <= Utilities.currentTimestamp && lastInterstitialDisplayTime >= Utilities.currentTimestamp - ApplicationController.instance.syncedData.interstitialsMinIntervalMulti)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A null cache means not loaded; the default is true, so the tutorial shows until false is
    /// stored, and the setter writes only on a change.
    /// </summary>
    public bool shouldDisplayTutorialForControls
    {
        get
        {
            if (_shouldDisplayTutorialForControls == null)
            {
                _shouldDisplayTutorialForControls = ObscuredPrefs.GetBool ("tutorialControls", true);
            }

            return (bool)_shouldDisplayTutorialForControls;
        }
        set
        {
            if (_shouldDisplayTutorialForControls != value)
            {
                _shouldDisplayTutorialForControls = value;
                ObscuredPrefs.SetBool ("tutorialControls", value);
            }
        }
    }

    public bool shouldDisplayTutorialForHighSpeed
    {
        get
        {
            if (_shouldDisplayTutorialForHighSpeed == null)
            {
                _shouldDisplayTutorialForHighSpeed = ObscuredPrefs.GetBool ("tutorialHighSpeed", true);
            }

            return (bool)_shouldDisplayTutorialForHighSpeed;
        }
        set
        {
            if (_shouldDisplayTutorialForHighSpeed != value)
            {
                _shouldDisplayTutorialForHighSpeed = value;
                ObscuredPrefs.SetBool ("tutorialHighSpeed", value);
            }
        }
    }

    /// <summary>
    /// Unlike the controls and high-speed flags, nitro and slow-motion read and write storage on
    /// every access, with no cache.
    /// </summary>
    public bool shouldDisplayTutorialForNitro
    {
        get
        {
            return ObscuredPrefs.GetBool ("tutorialNitro", true);
        }
        set
        {
            ObscuredPrefs.SetBool ("tutorialNitro", value);
        }
    }

    public bool shouldDisplayTutorialForSlowMotion
    {
        get
        {
            return ObscuredPrefs.GetBool ("tutorialSlowMotion", true);
        }
        set
        {
            ObscuredPrefs.SetBool ("tutorialSlowMotion", value);
        }
    }

    /// <summary>
    /// A missing key reads as 999999999; the setter writes the count and then raises
    /// ticketsChanged.
    /// </summary>
    public int tickets
    {
        get
        {
            if (_tickets < 0)
            {
                _tickets = ObscuredPrefs.GetInt ("ticketCount", 999999999);
            }

            return _tickets;
        }
        set
        {
            _tickets = value;

            ObscuredPrefs.SetInt ("ticketCount", _tickets);

            if (ticketsChanged != null)
            {
                ticketsChanged ();
            }
        }
    }

    public int user_id
    {
        get
        {
            return ObscuredPrefs.GetInt ("user_id", 0);
        }
        set
        {
            ObscuredPrefs.SetInt ("user_id", value);
        }
    }

    /// <summary>
    /// A missing name is generated as "Player" plus a number from 10000 to 99999, since Range's
    /// integer upper bound is exclusive. It is stored and read back, so the same name is returned
    /// from then on.
    /// </summary>
    public string username
    {
        get
        {
            string storedName = ObscuredPrefs.GetString ("name", null);

            if (storedName == null)
            {
                string val = "Player" + UnityEngine.Random.Range (10000, 100000).ToString ();
                ObscuredPrefs.SetString ("name", val);
            }

            return ObscuredPrefs.GetString ("name");
        }
        set
        {
            ObscuredPrefs.SetString ("name", value);
        }
    }

    public bool wasSignedIn
    {
        get
        {
            return ObscuredPrefs.GetBool ("wasSignedIn", false);
        }
        set
        {
            ObscuredPrefs.SetBool ("wasSignedIn", value);
        }
    }

    /// <summary>
    /// Each set stores the count and queues every win achievement whose threshold (3, 10, 30) the
    /// new value reaches. It then asks for pending unlocks and increments the winner event by 1,
    /// even when the value is unchanged or lower.
    /// </summary>
    public int wins
    {
        get
        {
            return ObscuredPrefs.GetInt ("wins");
        }
        set
        {
            ObscuredPrefs.SetInt ("wins", value);

            if (value >= 3)
            {
                Achievements.prepareAchievementForUnlock ("YOUR_GPGS_ACHIEVEMENT_3WINS_ID");
            }

            if (value >= 10)
            {
                Achievements.prepareAchievementForUnlock ("YOUR_GPGS_ACHIEVEMENT_10WINS_ID");
            }

            if (value >= 30)
            {
                Achievements.prepareAchievementForUnlock ("YOUR_GPGS_ACHIEVEMENT_30WINS_ID");
            }

            Achievements.unlockPendingAchievements ();
            CyraRex.PGS.IncrementEvent ("YOUR_GPGS_EVENT_ACTIVE_WINNER_ID", 1);
        }
    }
}
