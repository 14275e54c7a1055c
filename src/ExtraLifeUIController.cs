/*
 * Runs the continue prompt: a progress bar drains over timerDuration seconds and, when it runs
 * out, acts as if cancel were pressed. The player can continue through an interstitial, by paying
 * 1000 coins, or decline. The component's enabled flag is both the open state and what gates
 * Update, so the timer only runs while the prompt is shown. A ticket purchase while enabled resets
 * the timer to 8 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ExtraLifeUIController : MonoBehaviour
{
    private static ExtraLifeUIController _instance;

    public static ExtraLifeUIController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ExtraLifeUIController>();
            }
            return _instance;
        }
    }

    public static bool isOpen
    {
        get
        {
            return instance.enabled;
        }
    }

    public static float timerDuration = 4;
    public Animator animator;
    public GameObject box;
    float timerLeft;
    public Image timerProgressFG;
    public TimeCountDownController freeExtraLiveCountDown;

    public void buttonFreeContinueClicked()
    {
        // The continue steps are registered through setAction before the interstitial is shown,
        // instead of running at once.
        AdunionEntry.Instance.setAction(delegate () {  
            hide();
            GameController.instance.playerContinuesWithTicket();
            freeExtraLiveCountDown.StartCountDown(freeExtraLiveCountDown.CountDownDuration);
        });
        Adunion4Unity.Instance.showInterstitial("5");
    }

    public void buttonCancelClicked()
    {
        hide();
        GameController.instance.playerDoesntContinueWithTicket();
    }

    public void buttonContinueClicked()
    {
        if (DataController.instance.coins >= 1000)
        {
            hide();
            DataController.instance.removeCoins(1000, DataController.CoinTransactionType.PUSH);
            GameController.instance.playerContinuesWithTicket();
        }
        else
        {
            // Pauses the game while the error popup is open; the OK button's listener restores a
            // timeScale of 1.
            Time.timeScale = 0;
            PopupController.display(ScriptLocalization.error, ScriptLocalization.notenoughcoinsforroom);

            UnityEngine.Events.UnityAction listener = delegate()
            {
                Time.timeScale = 1;
            };
            PopupController.addButton(ScriptLocalization.ok, listener, PopupButtonColor.GRAY);
        }
    }

    public void display()
    {
        enabled = true;
        // Resets the shared static duration, which ticketPurchased may have raised to 8 in an
        // earlier prompt.
        timerDuration = 4f;
        timerLeft = timerDuration;
        animator.Play("extraLifeAppear");
        box.SetActive(true);
    }

    public void hide()
    {
        enabled = false;
        animator.Play("extraLifeDisappear");
        box.SetActive(false);
    }

    void OnDisable()
    {
        TicketStoreController.ticketPurchased -= ticketPurchased;
    }

    void OnEnable()
    {
        TicketStoreController.ticketPurchased += ticketPurchased;
    }

    void ticketPurchased()
    {
        timerLeft = timerDuration = 8;
    }

    void Update()
    {
        if (timerLeft > 0)
        {
            // Fill is the fraction remaining: with a duration of 4 and 1 second left, the bar
            // shows 0.25.
            timerProgressFG.fillAmount = timerLeft / timerDuration;
            timerLeft -= Time.deltaTime;
        }
        else
        {
            buttonCancelClicked();
        }
    }
}
