/*
 * Describes and displays offers that reward coins for an action such as a like, sign-in, rating,
 * app install, +1, email invite or follow. FreeOfferData carries the offer from JSON, and its
 * offerCompleted and offerStarted properties route by offerType to DataController flags or static
 * fields, so offers of one type share that state, except app offers, which are keyed by package
 * name. FreeOffer.newOffer instantiates a prefab, attaches the data and styles the card for its
 * type, and the card's button hands it to StoreController.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Newtonsoft.Json;

[System.Serializable]
public class FreeOfferData
{
    public FreeOfferType offerType;
    public int coins;
    public double revenue;

    public string appName;
    public string appPackage;
    public string appLink;
    public string appIcon;

    /// <summary>
    /// Excluded from JSON because the value lives in DataController rather than in the offer
    /// itself.
    /// </summary>
    [JsonIgnore]
    public bool offerCompleted
    {
        get
        {
            // Each type maps to its own stored flag; app offers look up their package, and types
            // not listed read as not completed.
            switch (offerType)
            {
                case FreeOfferType.FBLIKE:
                    return DataController.instance.offerFacebookCompleted;
                case FreeOfferType.SIGNIN:
                    return DataController.instance.offerSigninCompleted;
                case FreeOfferType.RATE:
                    return DataController.instance.offerRateCompleted;
                case FreeOfferType.APP:
                    return DataController.instance.isOfferAppCompleted(appPackage);
                case FreeOfferType.PLUSONE:
                    return DataController.instance.offerPlusOneCompleted;
                case FreeOfferType.MAIL:
                    // The mail offer counts as completed once the mail offer is no longer
                    // available, the inverse of the DataController flag.
                    return !DataController.instance.offerMailAvailable;
                case FreeOfferType.TWITTER:
                    return DataController.instance.offerTwitterCompleted;
                default:
                    return false;
            }
        }
        set
        {
            // The setter routes by type as well; unlisted types ignore the write.
            switch (offerType)
            {
                case FreeOfferType.FBLIKE:
                    DataController.instance.offerFacebookCompleted = value;
                    break;
                case FreeOfferType.SIGNIN:
                    DataController.instance.offerSigninCompleted = value;
                    break;
                case FreeOfferType.RATE:
                    DataController.instance.offerRateCompleted = value;
                    break;
                // For app and mail offers the assigned value is not used: app marks the package
                // completed and mail calls storeBatchEmail.
                case FreeOfferType.APP:
                    DataController.instance.setOfferAppCompleted(appPackage);
                    break;
                case FreeOfferType.PLUSONE:
                    DataController.instance.offerPlusOneCompleted = value;
                    break;
                case FreeOfferType.MAIL:
                    DataController.instance.storeBatchEmail();
                    break;
                case FreeOfferType.TWITTER:
                    DataController.instance.offerTwitterCompleted = value;
                    break;
            }
        }
    }

    /// <summary>
    /// Started flags shared by all offers of a type; they are plain static fields, not stored
    /// through DataController, so they are false whenever the process starts.
    /// </summary>
    static bool offerSigninStarted;
    static bool offerFacebookStarted;
    static bool offerTwitterStarted;
    static bool offerRateStarted;
    static bool offerMailStarted;

    [JsonIgnore]
    public bool offerStarted
    {
        get
        {
            // PLUSONE has no started flag here and falls to the default, so it reads false, and
            // the setter has no case for it.
            switch (offerType)
            {
                case FreeOfferType.FBLIKE:
                    return offerFacebookStarted;
                case FreeOfferType.SIGNIN:
                    return offerSigninStarted;
                case FreeOfferType.RATE:
                    return offerRateStarted;
                case FreeOfferType.APP:
                    // App offers keep their started state per package in DataController instead of
                    // a static field.
                    return DataController.instance.isOfferAppStarted(appPackage);
                case FreeOfferType.MAIL:
                    return offerMailStarted;
                case FreeOfferType.TWITTER:
                    return offerTwitterStarted;
                default:
                    return false;
            }
        }
        set
        {
            switch (offerType)
            {
                case FreeOfferType.FBLIKE:
                    offerFacebookStarted = value;
                    break;
                case FreeOfferType.SIGNIN:
                    offerSigninStarted = value;
                    break;
                case FreeOfferType.RATE:
                    offerRateStarted = value;
                    break;
                case FreeOfferType.APP:
                    DataController.instance.setOfferAppStarted(appPackage, value);
                    break;
                case FreeOfferType.MAIL:
                    offerMailStarted = value;
                    break;
                case FreeOfferType.TWITTER:
                    offerTwitterStarted = value;
                    break;
            }
        }
    }

    public string adId;
}

/// <summary>
/// One offer card in the store list; its look is set once by Prepare from offerData.
/// </summary>
public class FreeOffer : MonoBehaviour
{
    public FreeOfferData offerData;

    public Image containerImage;
    public GameObject container;
    public Image buttonImage;
    public Text buttonText;
    public Shadow buttonTextShadow;
    public Text description;
    public Image iconImage;
    public RawImage appIcon;
    public Text coinText;
    public Image coinIcon;
    public Text completedText;

    public Sprite blueButtonSprite;
    public Sprite redButtonSprite;
    public Sprite yellowButtonSprite;

    public Sprite likeIcon;
    public Sprite rateIcon;
    public Sprite signinIcon;
    public Sprite plusoneIcon;
    public Sprite mailIcon;
    public Sprite twitterIcon;

    public Color facebookColor;
    public Color signInColor;
    public Color plusoneColor;
    public Color appColor;
    public Color twitterColor;
    public Color rateColor;
    public Color mailColor;

    public void buttonClicked()
    {
        StoreController.instance.buttonOfferClicked(this);
    }

    void downloadIcon()
    {
        // Loads the app icon through the image cache; the callback skips the assignment when the
        // RawImage is gone or the texture is null, leaving the current texture.
        Utilities.loadImageWithCache(offerData.appIcon, StoreController.instance,
            delegate(Texture2D tex)
            {
                if (appIcon != null && tex != null)
                {
                    appIcon.texture = tex;
                }
            }
        );
    }

    public static FreeOffer newOffer(FreeOfferData offerData, GameObject prefab)
    {
        // Instantiate returns a new, unparented copy that the caller must place, and the prefab
        // must carry a FreeOffer component for the next lines to work.
        FreeOffer instance = (Instantiate(prefab) as GameObject).GetComponent<FreeOffer>();
        instance.offerData = offerData;
        // Prepare reads offerData in every branch, so it must be assigned first.
        instance.Prepare();
        return instance;
    }

    void Prepare()
    {
        // Each type sets the card tint, button sprite, label, label colors, description and icon;
        // a type with no case keeps the prefab's look but still gets the coin text.
        switch (offerData.offerType)
        {
            case FreeOfferType.FBLIKE:
                containerImage.color = facebookColor;
                buttonImage.sprite = blueButtonSprite;
                buttonText.text = ScriptLocalization.likeus;
                buttonText.color = Color.white;
                buttonTextShadow.effectColor = Color.black;
                description.text = ScriptLocalization.followpage;
                appIcon.enabled = false;
                iconImage.sprite = likeIcon;
                break;
            case FreeOfferType.SIGNIN:
                containerImage.color = signInColor;
                buttonImage.sprite = redButtonSprite;
                buttonText.text = ScriptLocalization.signin;
                buttonText.color = Color.white;
                buttonTextShadow.effectColor = Color.black;
                description.text = ScriptLocalization.signin;
                appIcon.enabled = false;
                iconImage.sprite = signinIcon;
                break;
            case FreeOfferType.RATE:
                containerImage.color = rateColor;
                buttonImage.sprite = yellowButtonSprite;
                buttonText.text = ScriptLocalization.rateus;
                buttonText.color = Color.black;
                buttonTextShadow.effectColor = Color.white;
                description.text = ScriptLocalization.rateusonstore;
                appIcon.enabled = false;
                iconImage.sprite = rateIcon;
                break;
            case FreeOfferType.APP:
                containerImage.color = appColor;
                buttonImage.sprite = yellowButtonSprite;
                // An app whose offer was already started shows a check label instead of download.
                buttonText.text = offerData.offerStarted ? ScriptLocalization.check.ToUpper() : ScriptLocalization.download.ToUpper();
                buttonText.color = Color.black;
                buttonTextShadow.effectColor = Color.white;
                // %1 is replaced by the app name, so the description names the game to download.
                description.text = ScriptLocalization.downloadgame.Replace("%1", offerData.appName);
                appIcon.enabled = true;


                // App cards hide the sprite icon and show the downloaded texture in appIcon
                // instead.
                iconImage.enabled = false;
                downloadIcon();
                
                break;
            case FreeOfferType.PLUSONE:
                containerImage.color = plusoneColor;
                buttonImage.sprite = redButtonSprite;
                buttonText.text = ScriptLocalization.plusone;
                buttonText.color = Color.white;
                buttonTextShadow.effectColor = Color.black;
                description.text = ScriptLocalization.plusonedescription;
                appIcon.enabled = false;
                iconImage.sprite = plusoneIcon;
                break;
            case FreeOfferType.MAIL:
                containerImage.color = mailColor;
                buttonImage.sprite = yellowButtonSprite;
                buttonText.text = ScriptLocalization.invite.ToUpper();
                buttonText.color = Color.black;
                buttonTextShadow.effectColor = Color.white;
                description.text = ScriptLocalization.invitebyemail;
                appIcon.enabled = false;
                iconImage.sprite = mailIcon;
                break;
            case FreeOfferType.TWITTER:
                containerImage.color = twitterColor;
                buttonImage.sprite = yellowButtonSprite;
                buttonText.text = ScriptLocalization.follow.ToUpper();
                buttonText.color = Color.black;
                buttonTextShadow.effectColor = Color.white;
                description.text = ScriptLocalization.followtwitter;
                appIcon.enabled = false;
                iconImage.sprite = twitterIcon;
                break;
        }
        // Resizes the sprite icon to its sprite's pixel size after the swap; this also runs for
        // app cards, whose icon is hidden.
        iconImage.SetNativeSize();
        // N0 formats with group separators and no decimals, so 12500 shows as 12,500 in an English
        // culture.
        coinText.text = offerData.coins.ToString("N0");
    }

    void Update()
    {
    }
}
