/*
 * Runs one reward tile of the mini game: its reward type and amount pick its sound, effect and
 * pause, and its icon and label. When the controller calls scaleAndDisplay, the tile moves into
 * the controller's container and zooms in. Coin and ticket tiles then return to the grid. Car and
 * rim tiles flip over to show a preview with a view button and a close icon. The return paths
 * (closeClicked, buttonViewITEMClicked) restore originalPosition and originalColor, which are
 * first stored during scaleAndDisplay, so a tile must be displayed before it can be closed or
 * viewed.
 */
using CyraRex;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class MiniGamePiece : MonoBehaviour
{
    public MiniGamePieceData data;

    public Text text;
    public Image bg;
    public Image pon1;
    public Image pon2;
    public Image iconCoin;
    public Image iconTicket;
    public RawImage carTexture;
    public RawImage tireTexture;
    public RawImage tireCarTexture;
    public Image iconCar;
    public Image iconTire;
    public Image iconClose;

    private Vector3 originalPosition;
    private Color originalColor;

    public Image button;
    public Text youwinLabel;
    public RectTransform pon1Transform;
    public RectTransform pon2Transform;

    /// <summary>
    /// Puts the tile back at once, without tweens, before the controller opens the view. Any type
    /// other than CAR, including COIN and TICKET, goes to the rim view, although the view button is
    /// only shown for CAR and TIRE tiles.
    /// </summary>
    public void buttonViewITEMClicked()
    {
        this.scaleBackAndTurnInstantly();

        if (this.data.type == MiniGamePieceType.CAR)
        {
            MiniGameController.buttonViewCarClicked();
        }
        else
        {
            MiniGameController.buttonViewTireClicked();
        }
    }

    /// <summary>
    /// Two coroutines run at the same time: the flip back lasts 0.5 + 0.5 seconds and the move back
    /// lasts 1 second, so both finish together.
    /// </summary>
    public void closeClicked()
    {
        StartCoroutine(this.turnBackAnimation());
        StartCoroutine(this.scaleBackAnimation());
    }

    /// <summary>
    /// The tile that last entered a 2D trigger becomes the controller's active piece, so a later
    /// entry replaces an earlier one.
    /// </summary>
    private void OnTriggerEnter2D()
    {
        MiniGameController.activePiece = this;
    }

    /// <summary>
    /// Shows exactly one of the four type icons. Coin and ticket amounts use group separators, so
    /// 12000 shows as "12,000" in an English culture. For CAR and TIRE this label is fixed English
    /// text, while Start writes the localized label, so the last of the two to run decides what is
    /// shown.
    /// </summary>
    public void prepare()
    {
        switch (this.data.type)
        {
            case MiniGamePieceType.COIN:
                this.iconCoin.gameObject.SetActive(true);
                this.iconTicket.gameObject.SetActive(false);
                this.iconCar.gameObject.SetActive(false);
                this.iconTire.gameObject.SetActive(false);
                this.text.text = this.data.amount.ToString("N0");
                break;
            case MiniGamePieceType.TICKET:
                this.iconCoin.gameObject.SetActive(false);
                this.iconTicket.gameObject.SetActive(true);
                this.iconCar.gameObject.SetActive(false);
                this.iconTire.gameObject.SetActive(false);
                this.text.text = this.data.amount.ToString("N0");
                break;
            case MiniGamePieceType.CAR:
                this.iconCoin.gameObject.SetActive(false);
                this.iconTicket.gameObject.SetActive(false);
                this.iconCar.gameObject.SetActive(true);
                this.iconTire.gameObject.SetActive(false);
                this.text.text = "FREE CAR";
                break;
            case MiniGamePieceType.TIRE:
                this.iconCoin.gameObject.SetActive(false);
                this.iconTicket.gameObject.SetActive(false);
                this.iconCar.gameObject.SetActive(false);
                this.iconTire.gameObject.SetActive(true);
                this.text.text = "FREE RIM";
                break;
        }
    }

    public void scaleAndDisplay()
    {
        // The sound comes from data.audioType, which Start has already set from the type and
        // amount.
        MenuSoundController.instance.playFromPool(this.data.audioType);

        this.pon1.enabled = false;
        this.pon2.enabled = false;

        // SetParent keeps the world transform, which can change the local scale under the new
        // parent, so the scale is reset to one straight after.
        this.transform.SetParent(MiniGameController.instance.container, true);
        this.transform.localScale = Vector3.one;

        // This colour is stored before any car or rim flip darkens bg, so the return paths can
        // restore it.
        this.originalColor = this.bg.color;

        StartCoroutine(this.scaleAnimation());
    }

    IEnumerator scaleAnimation()
    {
        // The position is taken after reparenting, so it is a local position inside the container.
        // The return tweens and the instant reset go back to it.
        this.originalPosition = this.transform.localPosition;

        this.transform.localPosition = new Vector3(0.5f, 0.5f, 30f);

        // The elastic scale tween lasts 2 seconds. A small coin win waits only 1.5 seconds, so its
        // return tween can start before this one ends.
        Go.to(this.transform, 2f, new GoTweenConfig()
            .scale(new Vector3(2f, 2f, 2f))
            .setEaseType(GoEaseType.ElasticOut));

        yield return new WaitForSeconds(this.data.waitDuration);

        if (this.data.type == MiniGamePieceType.CAR ||
            this.data.type == MiniGamePieceType.TIRE)
        {
            // Turning to 90 degrees leaves the tile edge-on, so its content can be swapped after
            // the one-second wait without the swap being seen.
            Go.to(this.transform, 1f, new GoTweenConfig()
                .localRotation(new Vector3(0f, 90f, 0f))
                .setEaseType(GoEaseType.CircIn));

            yield return new WaitForSeconds(1f);

            this.bg.color = new Color(0.13f, 0.13f, 0.13f);
            this.iconCar.gameObject.SetActive(false);
            this.iconTire.gameObject.SetActive(false);
            this.text.gameObject.SetActive(false);
            this.button.gameObject.SetActive(true);
            this.youwinLabel.gameObject.SetActive(true);
            this.iconClose.gameObject.SetActive(true);

            // The car preview and the rim preview both use MiniGameController.unlockedCarModel.
            // The rim preview also loads an icon from Resources at "Tires/<folder>/icon".
            if (this.data.type == MiniGamePieceType.CAR)
            {
                this.carTexture.texture = MultiPlayerRenderCamera.instance.getCarTexture(MiniGameController.unlockedCarModel.model);
                this.carTexture.gameObject.SetActive(true);
            }
            else if (this.data.type == MiniGamePieceType.TIRE)
            {
                this.tireTexture.texture = Resources.Load<Texture>("Tires/" + MiniGameController.unlockedTireModel.folder + "/icon");
                this.tireCarTexture.texture = MultiPlayerRenderCamera.instance.getCarTexture(MiniGameController.unlockedCarModel.model);
                this.tireTexture.gameObject.SetActive(true);
                this.tireCarTexture.gameObject.SetActive(true);
            }

            // Finishes the flip to 180 degrees with the preview, view button, "you win" label and
            // close icon showing. The tile stays zoomed until closeClicked or
            // buttonViewITEMClicked runs.
            Go.to(this.transform, 1f, new GoTweenConfig()
                .localRotation(new Vector3(0f, 180f, 0f))
                .setEaseType(GoEaseType.CircOut));
        }
        else
        {
            this.StartCoroutine(this.scaleBackAnimation());
        }
    }

    /// <summary>
    /// The position and scale tweens run side by side for 1 second. Only after that does the tile
    /// go back under the controller's pieces container as its first child, with pon1 and pon2 shown
    /// again.
    /// </summary>
    public IEnumerator scaleBackAnimation()
    {
        Go.to(this.transform, 1f, new GoTweenConfig()
            .localPosition(this.originalPosition)
            .setEaseType(GoEaseType.CircInOut));

        Go.to(this.transform, 1f, new GoTweenConfig()
            .scale(Vector3.one)
            .setEaseType(GoEaseType.CircInOut));

        yield return new WaitForSeconds(1f);

        MiniGameController.fadeOutBG(true);

        this.transform.SetParent(MiniGameController.instance.pieces, true);
        this.transform.SetAsFirstSibling();
        this.pon1.enabled = true;
        this.pon2.enabled = true;
    }

    /// <summary>
    /// Undoes everything scaleAnimation changed, with no animation: rotation, position, scale,
    /// parent, colour and which children are active. fadeOutBG is passed false here, while the
    /// animated return passes true.
    /// </summary>
    void scaleBackAndTurnInstantly()
    {
        this.transform.localEulerAngles = Vector3.zero;
        this.transform.localPosition = this.originalPosition;
        this.transform.localScale = Vector3.one;
        this.transform.SetParent(MiniGameController.instance.pieces, true);
        this.transform.SetAsFirstSibling();

        this.bg.color = this.originalColor;

        if (this.data.type == MiniGamePieceType.CAR)
        {
            this.iconCar.gameObject.SetActive(true);
        }
        else if (this.data.type == MiniGamePieceType.TIRE)
        {
            this.iconTire.gameObject.SetActive(true);
        }

        this.text.gameObject.SetActive(true);
        this.tireTexture.gameObject.SetActive(false);
        this.tireCarTexture.gameObject.SetActive(false);
        this.carTexture.gameObject.SetActive(false);
        this.button.gameObject.SetActive(false);
        this.youwinLabel.gameObject.SetActive(false);
        this.iconClose.gameObject.SetActive(false);

        MiniGameController.fadeOutBG(false);

        this.pon1.enabled = true;
        this.pon2.enabled = true;
    }

    /// <summary>
    /// Mirrors the reveal flip. The first half turns the tile edge-on; the content is swapped back
    /// at that point while the second tween turns it to zero degrees.
    /// </summary>
    IEnumerator turnBackAnimation()
    {
        Go.to(this.transform, 0.5f, new GoTweenConfig()
            .localRotation(new Vector3(0f, 90f, 0f))
            .setEaseType(GoEaseType.CircIn));

        yield return new WaitForSeconds(0.5f);

        Go.to(transform, 0.5f, new GoTweenConfig()
            .localRotation(Vector3.zero)
            .setEaseType(GoEaseType.CircOut));

        this.bg.color = this.originalColor;

        if (this.data.type == MiniGamePieceType.CAR)
        {
            this.iconCar.gameObject.SetActive(true);
        }
        else if (this.data.type == MiniGamePieceType.TIRE)
        {
            this.iconTire.gameObject.SetActive(true);
        }

        this.text.gameObject.SetActive(true);
        this.tireTexture.gameObject.SetActive(false);
        this.tireCarTexture.gameObject.SetActive(false);
        this.carTexture.gameObject.SetActive(false);
        this.button.gameObject.SetActive(false);
        this.youwinLabel.gameObject.SetActive(false);
        this.iconClose.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills in the hidden sound, effect and wait fields from type and amount. Coins: 10000 or more
    /// gives the big win with a 6-second pause, 2000 to 9999 the medium win with 3 seconds, and
    /// anything lower the small win with 1.5 seconds. So 5000 is medium and 1999 is small. Tickets:
    /// an amount above 1 gets the big ticket sound, confetti and 3 seconds, while an amount of 1 or
    /// less gets the small one. These values replace the serialized defaults, including the
    /// waitDuration of 4.
    /// </summary>
    private void Start()
    {
        switch (this.data.type)
        {
            case MiniGamePieceType.COIN:
                if (this.data.amount >= 10000)
                {
                    data.audioType = AudioType.UI_BIG_WIN;
                    data.particleGO = MiniGameController.instance.coinRain7Seconds;
                    data.waitDuration = 6f;
                }
                else if (this.data.amount >= 2000)
                {
                    data.audioType = AudioType.UI_MEDIUM_WIN;
                    data.particleGO = MiniGameController.instance.coinRain3Seconds;
                    data.waitDuration = 3f;
                }
                else
                {
                    data.audioType = AudioType.UI_SMALL_WIN;
                    data.particleGO = null;
                    data.waitDuration = 1.5f;
                }
                break;
            case MiniGamePieceType.TICKET:
                if (this.data.amount > 1)
                {
                    data.audioType = AudioType.UI_TICKET_BIG;
                    data.particleGO = MiniGameController.instance.confettiRain2Seconds;
                    data.waitDuration = 3f;
                }
                else
                {
                    data.audioType = AudioType.UI_TICKET_SMALL;
                    data.particleGO = null;
                    data.waitDuration = 1.5f;
                }
                break;

            case MiniGamePieceType.CAR:
                data.audioType = AudioType.UI_CAR_WIN;
                data.particleGO = null;
                data.waitDuration = 2.5f;
                this.text.text = ScriptLocalization.freecar;
                break;
            case MiniGamePieceType.TIRE:
                data.audioType = AudioType.UI_TIRE_WIN;
                data.particleGO = null;
                data.waitDuration = 2.5f;
                this.text.text = ScriptLocalization.freerim;
                break;
        }
    }

    private void Update()
    {
    }
}

/// <summary>
/// Per-tile settings edited in the Inspector. waitDuration and particleGO are hidden there because
/// Start overwrites them.
/// </summary>
[System.Serializable]
public class MiniGamePieceData
{
    public MiniGamePieceType type;
    public int amount;
    public AudioType audioType;
    [HideInInspector]
    public GameObject particleGO;
    public int count;
    public int realCount;
    [HideInInspector]
    public float waitDuration = 4f;
}
