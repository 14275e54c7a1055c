/*
 * Runs a daily bonus popup built on a streak that climbs through day numbers. calculateBonus
 * compares today's date from UnbiasedTime with DataController.nextBonusDate. From that it decides
 * whether a claim is open and which streak day comes next, and a missed day resets the streak to
 * day 1. updateDays fills four slots with the rewards from bonusForDay and refreshes every second
 * while the container is open. Claiming records the day, moves the next date to tomorrow's
 * midnight, pays coins and tickets, and hides the popup, which also runs the next startup action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Serves both as an inspector-wired UI slot and as a plain reward record; bonusForDay fills only
/// coins and tickets.
/// </summary>
[System.Serializable]
public class DailyBonus
{
    public UnityEngine.UI.Text   dayLabel;
    public int                    coins;
    public int                    tickets;
    public UnityEngine.UI.Text   giftLabel;
    public GameObject               giftTicketSmall;
    public GameObject               giftTicketBig;
    public GameObject               giftTicketMultiple;
    public GameObject               giftCoinSmall;
    public GameObject               giftCoinBig;
    public GameObject               claimButtonGO;
    public GameObject               waitGO;
    public GameObject               claimedGO;
    public UnityEngine.UI.Text   waitTimeLeftLabel;
}

public class DailyBonusController: MonoBehaviour {

    public    GameObject            container;
    public    List<DailyBonus>    dailyBonuses;
   

    
    private    float                lastUpdate;
    private    int                    nextBonusDayNumber;
    private    bool                canClaim;
   
    /// <summary>
    /// Day 1 gives 1 ticket, day 2 gives 2000 coins and 1 ticket, and day 3 gives 5000 coins and 1
    /// ticket. Any other number, including 4 and above, gives 7000 coins and 2 tickets.
    /// </summary>
    DailyBonus                        bonusForDay(int daynumber){
        
        DailyBonus b                = new DailyBonus();

        if (daynumber == 1) {
            b.coins                = 0;
            b.tickets            = 1;
            return b;
        }else
        if (daynumber == 2) {
            b.coins                = 2000;
            b.tickets            = 1;
            return b;
        }else
        if (daynumber == 3) {
            b.coins                = 5000;
            b.tickets            = 1;
            return b;
        }else{
            b.coins                = 7000;
            b.tickets            = 2;
            return b;
        }

    }

    public void buttonClaimNowClicked()
    {
        // Recomputes first so the date check reflects the current moment rather than the last
        // refresh, which may predate a midnight rollover.
        calculateBonus();
        
        if(canClaim){
            DataController.instance.lastClaimedDailyBonusDayNumber = this.nextBonusDayNumber;
            // Using Date drops the time of day, so the next claim opens at the following midnight
            // rather than 24 hours after this claim.
            DataController.instance.nextBonusDate = UnbiasedTime.Instance.Now().Date.AddDays(1);
        
            DailyBonus b = bonusForDay(this.nextBonusDayNumber);
            DataController.instance.addCoins(b.coins,DataController.CoinTransactionType.DAILYBONUS);
            DataController.instance.tickets += b.tickets;
        
            // After the date has moved forward, calculateBonus in updateDays takes the future-date
            // branch, so the slots show this day as claimed and no claim button remains.
            updateDays();
            hide();
            
            if(b.coins>0){
                MenuSoundController.instance.playFromPool(AudioType.COIN_COUNTING);

                SharedMenusController.playCoinParticles();
            }
            if(b.tickets>0){
                MenuController.playTicketParticles(b.tickets);
            }
        }
        else{
            return;
        }
    }
    
    public void buttonCloseClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        
        hide();
    }
   
    void calculateBonus(){

        // On first run nextBonusDate is set to now, so the same-day branch below makes the next
        // day claimable immediately.
        if(ObscuredPrefs.GetBool("isFirstDailyBonus",true)){
            DataController.instance.nextBonusDate = UnbiasedTime.Instance.Now();
            ObscuredPrefs.SetBool("isFirstDailyBonus", false);
        }
        
        // Today is the scheduled date, so the next streak day is offered.
        if(UnbiasedTime.Instance.Now().Date == DataController.instance.nextBonusDate.Date){
            this.nextBonusDayNumber = DataController.instance.lastClaimedDailyBonusDayNumber + 1;
            this.canClaim            = true;
        }else
        if(UnbiasedTime.Instance.Now().Date < DataController.instance.nextBonusDate.Date){
            // The date is still ahead because today's bonus was already taken; the next day number
            // is kept for display only.
            this.canClaim            = false;
            this.nextBonusDayNumber = DataController.instance.lastClaimedDailyBonusDayNumber + 1;
        }else
        if(UnbiasedTime.Instance.Now().Date > DataController.instance.nextBonusDate.Date){
            // The scheduled date has passed, so the streak restarts. For example, a player who
            // claims day 3 on Monday gets Tuesday as the next date, and opening on Wednesday
            // brings them back to day 1 with today as the next date.
            this.nextBonusDayNumber = 1;
            DataController.instance.nextBonusDate = UnbiasedTime.Instance.Now().Date;
            DataController.instance.lastClaimedDailyBonusDayNumber = 0;
            this.canClaim = true;
        }
    }
    
    static DailyBonusController _instance;


    /// <summary>
    /// Looked up lazily on first access and cached in _instance afterwards.
    /// </summary>
    public static DailyBonusController instance {
        get{
            if(_instance==null){
                _instance = FindObjectOfType<DailyBonusController>();
            }
            return _instance;
        }
    }

    public static bool            isOpen{
        get{
            return instance.container.activeSelf;
        }
    }
    
    /// <summary>
    /// Not a pure read, because calculateBonus may reset the streak and clear the first-run flag.
    /// </summary>
    public static bool            canClaimBonus{
        get {
            instance.calculateBonus();
            return instance.canClaim;
        }
    }

    public static void            display(){
        instance.StartCoroutine(instance.displayDelayed());
    }
    
    public IEnumerator displayDelayed()
    {
        // Waits until the end of the frame before showing the banner ad and the container.
        yield return new WaitForEndOfFrame();
        Adunion4Unity                    .Instance.showBannerAd(1);
        container.SetActive(true);
    }

    public void hide(){
        Adunion4Unity.Instance.closeBannerAd();
        container.SetActive(false);
        MenuController.executeNextStartupAction();

    }
	
    void Start () {
        updateDays();
    }
	
	void Update () {
        // lastUpdate throttles refreshes to at most one per second, and only while the popup is
        // visible.
        if(isOpen && lastUpdate < Time.time - 1){
            lastUpdate = Time.time;
            updateDays();
        }
	}

    void updateDays(){

        calculateBonus();

        // The window starts one day before the next bonus: if the next day is 3, it shows days 2
        // to 5, and if it is 1, it shows days 1 to 4. dailyBonuses needs at least four entries.
        int firstDay            = Mathf.Max(nextBonusDayNumber-1,1);
        int dailyBonusesIndex   = 0;
        
        for (int i = firstDay; i < firstDay + 4; i++) {
            
            DailyBonus ui        = dailyBonuses[dailyBonusesIndex];
            DailyBonus bonus    = bonusForDay(i);

            ui                    .dayLabel.text    = string.Format(I2.Loc.ScriptLocalization.day, i);
            
            string giftText        = "";
            
            if(bonus.tickets > 0){
                giftText        += string.Format(I2.Loc.ScriptLocalization.bonus_ticket,bonus.tickets);
                // With several tickets the multiple icon is shown, a single ticket alongside coins
                // gets the small icon, and a single ticket alone (day 1) gets the big icon.
                if(bonus.tickets > 1){
                    ui                    .giftTicketMultiple.SetActive(true);
                    ui                    .giftTicketSmall.SetActive(false);
                    ui                    .giftTicketBig.SetActive(false);
                }else
                if(bonus.coins > 0){
                    ui                    .giftTicketMultiple.SetActive(false);
                    ui                    .giftTicketSmall.SetActive(true);
                    ui                    .giftTicketBig.SetActive(false);
                }else{
                    ui                    .giftTicketMultiple.SetActive(false);
                    ui                    .giftTicketSmall.SetActive(false);
                    ui                    .giftTicketBig.SetActive(true);
                }
            }else{
                ui                    .giftTicketMultiple.SetActive(false);
                ui                    .giftTicketSmall.SetActive(false);
                ui                    .giftTicketBig.SetActive(false);
            }
            
            if (bonus.coins > 0){
                // 2000 coins shows the small coin icon, while 5000 and 7000 show the big one.
                if(bonus.coins > 2000){
                    ui                    .giftCoinBig.SetActive(true);
                    ui                    .giftCoinSmall.SetActive(false);
                }else{
                    ui                    .giftCoinSmall.SetActive(true);
                    ui                    .giftCoinBig.SetActive(false);
                }
                // The localized coin text is wrapped in a color tag, and the amount uses N0 digit
                // grouping.
                giftText += string.Format("\n<color=\"#ffd800\">"+I2.Loc.ScriptLocalization.bonus_coin+"</color>",bonus.coins.ToString("N0"));
            }else{
                ui                    .giftCoinSmall.SetActive(false);
                ui                    .giftCoinBig.SetActive(false);
            }
            
            ui                        .giftLabel.text = giftText;

            // Each slot shows exactly one of three states: claimable now, already claimed, or
            // waiting with a countdown.
            if(i == nextBonusDayNumber && canClaim){
                ui.claimButtonGO                .SetActive(true);
                ui.claimedGO                    .SetActive(false);
                ui.waitGO                        .SetActive(false);
            }else if(i < nextBonusDayNumber){
                ui.claimButtonGO.            SetActive(false);
                ui.claimedGO.                SetActive(true);
                ui.waitGO.                    SetActive(false);
            } else {
                // Day i opens i minus nextBonusDayNumber days after the midnight of nextBonusDate.
                // Days are folded into hours, so 1 day and 6 hours displays as 30:00:00.
                TimeSpan timeLeft            = DataController.instance.nextBonusDate.Date.AddDays(i-nextBonusDayNumber) - UnbiasedTime.Instance.Now();
                ui.claimButtonGO.            SetActive(false);
                ui.claimedGO.                SetActive(false);
                ui.waitGO.                    SetActive(true);
                ui.waitTimeLeftLabel.        text = string.Format("{0:00}:{1:00}:{2:00}",timeLeft.Hours + timeLeft.Days*24,timeLeft.Minutes,timeLeft.Seconds);
            }
            
            dailyBonusesIndex ++;
        }
    }
}
