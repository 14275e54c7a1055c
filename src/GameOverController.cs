/*
 * Shows the end-of-run results screen and turns the final run values read from GameController into
 * on-screen rows, coins, leaderboard submissions, local records and achievements.
 * displayGameOverScreen drives all of it: it fills the labels and caches coin amounts through
 * prepareValues, stamps the coin animation window, credits coins, submits scores, and may start
 * the high-score badge coroutine. Update reads the cached coin fields and that window each frame
 * to count the coin rows up in a staggered sequence. hideGameOverScreen only closes the panel and
 * the banner and leaves this component active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using I2.Loc;

public class GameOverController : MonoBehaviour {

    /// <summary>
    /// Results panel shown and hidden here; isOpen reports its state, not the state of this
    /// GameObject.
    /// </summary>
    public GameObject container;

    public GameObject[] pointGameObjects;
    public GameObject wrongLaneRowGO;

    public Text[] coinLabels;

    public Text scorePointsLabel;
    public Text distancePointsLabel;
    public Text nearpassPointsLabel;
    public Text highspeedPointsLabel;
    public Text wronglanePointsLabel;

    public Text scoreCoinsLabel;
    public Text distanceCoinsLabel;
    public Text nearpassCoinsLabel;
    public Text highspeedCoinsLabel;
    public Text wronglaneCoinsLabel;
    public Text totalCoinsLabel;

    public Text newHighScore;

    /// <summary>
    /// Coin amounts cached by prepareValues and counted up from zero by Update; totalCoins is also
    /// the amount credited at game over.
    /// </summary>
    private int scoreCoins;
    private int distanceCoins;
    private int nearpassCoins;
    private int highspeedCoins;
    private int wronglaneCoins;
    private int totalCoins;

    /// <summary>
    /// Time window of the coin count-up, set in displayGameOverScreen; both stay 0 until the first
    /// game over.
    /// </summary>
    private float coinAnimationStartTime;
    private float coinAnimationEndTime;

    private static GameOverController _instance;

    /// <summary>
    /// Lazily finds the controller in the scene on first use. FindObjectOfType skips inactive
    /// objects, so this yields null while the controller is inactive and Start has not yet run.
    /// </summary>
    public static GameOverController instance {
        get {
            if(_instance == null) {
                _instance = FindObjectOfType<GameOverController>();
            }
            return _instance;
        }
    }
    
    /// <summary>
    /// Goes through instance, so it reflects whether the results panel is showing, not whether this
    /// component is active.
    /// </summary>
    public static bool isOpen {
        get {
            return instance.container.activeSelf;
        }
    }

    /// <summary>
    /// Order matters here: prepareValues must run before coins are credited and reported, because
    /// it is what fills totalCoins.
    /// </summary>
    public void displayGameOverScreen() {
        Adunion4Unity.Instance.showBannerAd(7);
        // The wrong-lane row is shown for every lane type except FOURLANES.
        wrongLaneRowGO.SetActive(ApplicationController.laneType != LaneType.FOURLANES);

        // Activating this GameObject lets Update run the coin count-up and lets the StartCoroutine
        // call below work, since Unity cannot start coroutines on an inactive object.
        gameObject.SetActive(true);

        prepareValues();

        // The 1.3 s window matches the last rows in Update: wrong-lane starts at 0.8 s and runs
        // 0.5 s, and the total row spans 1.3 s.
        coinAnimationStartTime = Time.time;
        coinAnimationEndTime = Time.time + 1.3f;

        container.SetActive(true);

        // Assigned the final distance on every game over, whatever the game type.
        DataController.instance.highscoreForMaxDistance = GameController.getFinalDistance();
        // Coins are credited in full at once; the count-up in Update is only visual.
        DataController.instance.addCoins(totalCoins, DataController.CoinTransactionType.SINGLEPLAYER);

        // PGS achievements and leaderboards
        if(CyraRex.PGS.IsSignedIn) {
            CyraRex.PGS.IncrementEvent("YOUR_PGS_EVENT_ID_COINS_COLLECTED", totalCoins);
            CyraRex.PGS.IncrementEvent("YOUR_PGS_EVENT_ID_NEARPASS_COUNT", GameController.getFinalNearPass());
            // Distance and high-speed duration are rounded to the nearest whole number, so 12.6
            // becomes 13.
            CyraRex.PGS.IncrementEvent("YOUR_PGS_EVENT_ID_DISTANCE_TRAVELLED", Mathf.RoundToInt(GameController.getFinalDistance()));
            CyraRex.PGS.IncrementEvent("YOUR_PGS_EVENT_ID_HIGHSPEED_DURATION", Mathf.RoundToInt(GameController.finalHighspeedDuration));
        }
        SoundController.instance.playFromPool(AudioType.COIN_COUNTING);

        // The badge is hidden first so that one from an earlier run does not stay visible when
        // this run sets no record.
        newHighScore.enabled = false;
        bool newHighscoreAcquired = false;
        // Only ENDLESS and TIME_ATTACK keep a local record. Other game types submit only the
        // overall distance below.
        if(ApplicationController.gameType == GameType.ENDLESS) {
            // One-way and two-way records are kept separately by lane type: FOURLANES counts as
            // one-way, any other lane type as two-way.
            if(ApplicationController.laneType == LaneType.FOURLANES) {
                if(CyraRex.PGS.IsSignedIn) {
                    CyraRex.PGS.SubmitScore("YOUR_PGS_LEADERBOARD_ID_FREE_RIDE_ONEWAY", (long)GameController.getFinalScore(), string.Empty);
                }
                // The record is replaced only on a strictly higher score; a tie keeps it and sets
                // no badge. The (int) cast drops any fraction, so 1234.9 compares as 1234.
                if(DataController.instance.highscoreForOneWay < (int)GameController.getFinalScore()) {
                    DataController.instance.highscoreForOneWay = (int)GameController.getFinalScore();                
                    newHighscoreAcquired = true;
                }
            } else {
                if(CyraRex.PGS.IsSignedIn) {
                    CyraRex.PGS.SubmitScore("YOUR_PGS_LEADERBOARD_ID_FREE_RIDE_TWOWAY", (long)GameController.getFinalScore(), string.Empty);
                }
                if(DataController.instance.highscoreForTwoWay < (int)GameController.getFinalScore()) {
                    DataController.instance.highscoreForTwoWay = (int)GameController.getFinalScore();                
                    newHighscoreAcquired = true;
                }
            }
        } else if(ApplicationController.gameType == GameType.TIME_ATTACK) {
            if(CyraRex.PGS.IsSignedIn) {
                CyraRex.PGS.SubmitScore("YOUR_PGS_LEADERBOARD_ID_TIME_ATTACK", (long)GameController.getFinalScore(), string.Empty);
            }
            // Uses the same strict comparison as the ENDLESS records.
            if(DataController.instance.highscoreForTimeAttack < (int)GameController.getFinalScore()) {
                DataController.instance.highscoreForTimeAttack = (int)GameController.getFinalScore();
                newHighscoreAcquired = true;                
            }
        }

        if(CyraRex.PGS.IsSignedIn) {
            // Submitted for every game type. The distance is scaled by 100 and cast, which keeps
            // two decimals: 12.345 becomes 1234.
            CyraRex.PGS.SubmitScore("YOUR_PGS_LEADERBOARD_ID_DISTANCE_OVERALL", (long)(GameController.getFinalDistance() * 100), string.Empty);
        }

        // The interstitial depends on a stored flag; the banner is shown every time and hidden
        // again in hideGameOverScreen.
        if(DataController.instance.shouldDisplayInterstitials) {
            ApplicationController.displayInterstitial();
        }
        ApplicationController.displayBanner();
        // Runs after the records are saved and reads the same final values from GameController.
        unlockAchievements();

        CyraRex.Analytics.LogScreen("Game Over");

        // The badge animation starts only when a local record was beaten above; it relies on the
        // GameObject activation done earlier in this method.
        if(newHighscoreAcquired) {
            StartCoroutine(highScoreAnimation());
        }
    }

    /// <summary>
    /// This GameObject stays active, so Update keeps running; once the coin window has passed it
    /// changes nothing.
    /// </summary>
    public void hideGameOverScreen() {
        container.SetActive(false);
        ApplicationController.hideBanner();
    }

    /// <summary>
    /// Waits 0.5 s, then over 0.15 s shrinks the badge from 4x to normal size, turns it from 10
    /// degrees back to 0 and fades it in from transparent to opaque in the same tint.
    /// </summary>
    IEnumerator highScoreAnimation() {
        yield return new WaitForSeconds(0.5f);
        SoundController.instance.playFromPool(AudioType.UI_HIGHSCORE);
        float start = Time.time;
        float duration = 0.15f;
        float end = start + duration;        
        Vector3 startScale = Vector3.one * 4f;
        Vector3 endScale = Vector3.one;
        Color startColor = new Color(1f, 0.77f, 0f, 0f);
        Color endColor = new Color(1f, 0.77f, 0f, 1f);        
        Quaternion startRotation = Quaternion.Euler(0f, 0f, 10f);
        Quaternion endRotation = Quaternion.Euler(0f, 0f, 0f);

        newHighScore.enabled = true;
        
        // All three properties use the same fraction each frame: at 0.075 s in, the fraction is
        // 0.5, so the scale is 2.5x and the alpha 0.5.
        while(Time.time < end) {            
            newHighScore.rectTransform.localScale = Vector3.Lerp(startScale, endScale, (Time.time - start)/duration);
            newHighScore.rectTransform.localRotation = Quaternion.Lerp(startRotation, endRotation, (Time.time - start)/duration);            
            newHighScore.color = Color.Lerp(startColor, endColor, (Time.time - start)/duration);

            yield return new WaitForEndOfFrame();
        }
        // The loop exits before the fraction reaches exactly 1, so the final values are set
        // explicitly.
        newHighScore.color = endColor;
        newHighScore.rectTransform.localScale = endScale;
        newHighScore.rectTransform.localRotation = endRotation;
    }

    /// <summary>
    /// Fills the point rows at once and blanks the coin rows, so amounts from an earlier run do not
    /// show before Update writes them. It also caches the coin amounts that Update animates and
    /// that are credited at game over.
    /// </summary>
    private void prepareValues() {
        scorePointsLabel.text = GameController.getFinalScore().ToString("N0");
        // Distance is shown with one decimal, so 3.456 becomes "3.5 KM".
        distancePointsLabel.text = string.Format("{0} KM", GameController.getFinalDistance().ToString("0.0"));
        nearpassPointsLabel.text = GameController.getFinalNearPass().ToString("0");
        // High-speed and wrong-lane values are shown as given, followed by the localized word for
        // seconds.
        highspeedPointsLabel.text = string.Format("{0} {1}", GameController.getFinalHighSpeed(), ScriptLocalization.seconds);
        wronglanePointsLabel.text = string.Format("{0} {1}", GameController.getFinalWrongLane(), ScriptLocalization.seconds);
        scoreCoinsLabel.text = string.Empty;
        distanceCoinsLabel.text = string.Empty;
        nearpassCoinsLabel.text = string.Empty;
        highspeedCoinsLabel.text = string.Empty;
        wronglaneCoinsLabel.text = string.Empty;
        totalCoinsLabel.text = string.Empty;
        scoreCoins = GameController.getFinalScoreCoins();
        distanceCoins = GameController.getFinalDistanceCoins();
        nearpassCoins = GameController.getFinalNearPassCoins();
        highspeedCoins = GameController.getFinalHighSpeedCoins();
        wronglaneCoins = GameController.getFinalWrongLaneCoins();
        totalCoins = GameController.getFinalTotalCoins();
    }   
    
    /// <summary>
    /// Also registers this component as the instance; Start runs only once the object is active and
    /// enabled.
    /// </summary>
    void Start() {
        _instance = this;
    }

    /// <summary>
    /// Collects every achievement whose threshold the run reached, then unlocks them together at
    /// the end; nothing runs for FREE_RIDE. Tiers are checked independently, so a score of 60000
    /// prepares both the 10K and the 50K score achievements.
    /// </summary>
    private void unlockAchievements() {
        if(ApplicationController.gameType != GameType.FREE_RIDE) {
            // Gas tiers need strictly more than the threshold, while the other tiers also accept
            // equality.
            if(GameController.carController.maxGasDuration > 20f) { //20 seconds gas
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_GAS_20_SECONDS");
            }   
            if(GameController.carController.maxGasDuration > 50f) { // 50 seconds gas
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_GAS_50_SECONDS");
            }
            if(GameController.carController.maxGasDuration > 90f) { // 1.5 minutes gas
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_GAS_90_SECONDS");
            }

            // The final distance is in kilometres, so it is multiplied by 1000 to compare in
            // meters: 5.2 km becomes 5200 and passes only the 5K tier.
            if(GameController.getFinalDistance() * 1000 >= 5000f) { // 5000 meters distance
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_DISTANCE_5K");
            }
            if(GameController.getFinalDistance() * 1000 >= 15000f) { // 15000 meters distance
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_DISTANCE_15K");
            }
            if(GameController.getFinalDistance() * 1000 >= 20000f) { // 20000 meters distance
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_DISTANCE_20K");
            }

            if(GameController.getFinalScore() >= 10000f) { // 10000 points
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_SCORE_10K");
            }
            if(GameController.getFinalScore() >= 50000f) { // 50000 points
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_SCORE_50K");
            }
            if(GameController.getFinalScore() >= 100000f) { // 100000 points
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_SCORE_100K");
            }

            if(GameController.maxScoreMultiplier >= 10) { // 10x multiplier
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_MULTIPLIER_10X");                
            }
            if(GameController.maxScoreMultiplier >= 30) { // 30x multiplier
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_MULTIPLIER_30X");                
            }
            if(GameController.maxScoreMultiplier >= 50) { // 50x multiplier
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_MULTIPLIER_50X");                
            }

            // Time-attack duration tiers apply only in TIME_ATTACK.
            if(ApplicationController.gameType == GameType.TIME_ATTACK) {
                if(GameController.timeAttackTotalDuration >= 80f) {
                    Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_TIME_ATTACK_80_SECONDS");
                }
                if(GameController.timeAttackTotalDuration >= 120f) {
                    Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_TIME_ATTACK_120_SECONDS");
                }
                if(GameController.timeAttackTotalDuration >= 150f) {
                    Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_TIME_ATTACK_150_SECONDS");
                }
            }

            if(GameController.getFinalNearPass() >= 30) {
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_NEARPASS_30");
            }
            if(GameController.getFinalNearPass() >= 50) {
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_NEARPASS_50");
            }
            if(GameController.getFinalNearPass() >= 80) {
                Achievements.prepareAchievementForUnlock("YOUR_PGS_ACHIEVEMENT_ID_NEARPASS_80");
            }

            // All prepared achievements are unlocked in this single call after every check.
            Achievements.unlockPendingAchievements();
        }
    }

    void Update() {
        // The start bound is strict; the first frame at or past the end still runs, so the rows end
        // on their full values. Before the first game over, start and end are both 0, so nothing
        // updates.
        if(Time.time > coinAnimationStartTime && Time.time - Time.deltaTime < coinAnimationEndTime) {
            // Each row runs for 0.5 s and starts 0.2 s after the one before. Mathf.Lerp clamps its
            // fraction to 0..1, so a row reads +0 before its start and its full amount after. At
            // 0.5 s in, score shows all its coins, distance 60 percent, near pass 20 percent, and
            // the rest +0.
            scoreCoinsLabel.text = "+" + Mathf.Lerp(0f, scoreCoins, (Time.time - coinAnimationStartTime)/0.5f).ToString("0");
            distanceCoinsLabel.text = "+" + Mathf.Lerp(0f, distanceCoins, (Time.time - coinAnimationStartTime - 0.2f)/0.5f).ToString("0");
            nearpassCoinsLabel.text = "+" + Mathf.Lerp(0f, nearpassCoins, (Time.time - coinAnimationStartTime - 0.4f)/0.5f).ToString("0");
            highspeedCoinsLabel.text = "+" + Mathf.Lerp(0f, highspeedCoins, (Time.time - coinAnimationStartTime - 0.6f)/0.5f).ToString("0");
            wronglaneCoinsLabel.text = "+" + Mathf.Lerp(0f, wronglaneCoins, (Time.time - coinAnimationStartTime - 0.8f)/0.5f).ToString("0");
            // The total row spans the whole 1.3 s window, so it reaches its full amount just as
            // the wrong-lane row finishes.
            totalCoinsLabel.text = "+" + Mathf.Lerp(0f, totalCoins, (Time.time - coinAnimationStartTime)/1.3f).ToString("0");
        }
    }
}
