/*
 * Gives code typed, read-only access to localized strings. Each static property stands for one
 * term, and every time it is read it passes that term to Get, which forwards it to
 * LocalizationManager.GetTermTranslation without the right-to-left fix. Get is public too, so a
 * term with no property, or one that needs FixForRTL set to true, can be fetched directly. Nothing
 * is stored in the class, so each read returns whatever the manager gives at that moment.
 */
namespace I2.Loc
{
	using UnityEngine;

	/// <summary>
	/// The class holds no fields, so there is nothing here to set up or reset. Every member ends in
	/// a call to LocalizationManager.GetTermTranslation, and how the manager treats a given term
	/// decides what each property returns.
	/// </summary>
	public static class ScriptLocalization
	{
		/// <summary>
		/// Passes both arguments through unchanged and returns the manager's result as it is, so
		/// Term must match the stored key exactly. For example, Get("back") makes the same call as
		/// ScriptLocalization.back, namely GetTermTranslation("back", false), while Get("back",
		/// true) differs only in the flag. Term is not checked here for null or empty, so such
		/// values go straight to the manager.
		/// </summary>
		public static string Get( string Term, bool FixForRTL=false ) { return LocalizationManager.GetTermTranslation(Term, FixForRTL); }

		    /// <summary>
		    /// Every property below follows one pattern: a getter with no setter that calls Get
		    /// with a literal equal to the property's own name. The name and the literal are
		    /// separate, so renaming a property leaves its term unchanged, while editing only the
		    /// literal makes the name disagree with the term it fetches. When a term is renamed in
		    /// the localization data, change both together.
		    /// </summary>
		    public static string acceleration { get{ return Get ("acceleration");} }
    /// <summary>
    /// acceleration_opt_auto is one whole key, not acceleration plus a suffix. Its getter never
    /// reads the acceleration term, so each of these three keys is translated and changed on its
    /// own.
    /// </summary>
    public static string acceleration_opt_auto { get{ return Get ("acceleration_opt_auto");} }
    public static string acceleration_opt_manuel { get{ return Get ("acceleration_opt_manuel");} }
    public static string addtext { get{ return Get ("addtext");} }
    public static string advantage { get{ return Get ("advantage");} }
    public static string areyousure { get{ return Get ("areyousure");} }
    public static string areyousuretoquit { get{ return Get ("areyousuretoquit");} }
    public static string areyousuretorestart { get{ return Get ("areyousuretorestart");} }
    public static string askforreview { get{ return Get ("askforreview");} }
    public static string askforreviewtitle { get{ return Get ("askforreviewtitle");} }
    /// <summary>
    /// Like every property here, back makes a new lookup on each read. Code that shows the same
    /// label many times per frame repeats the lookup each time, so it can keep the string in a
    /// local and read it again after the language changes.
    /// </summary>
    public static string back { get{ return Get ("back");} }
    public static string bet { get{ return Get ("bet");} }
    public static string bonus_coin { get{ return Get ("bonus_coin");} }
    public static string bonus_game { get{ return Get ("bonus_game");} }
    public static string bonus_ticket { get{ return Get ("bonus_ticket");} }
    public static string brake { get{ return Get ("brake");} }
    public static string braking { get{ return Get ("braking");} }
    public static string buy { get{ return Get ("buy");} }
    public static string camera { get{ return Get ("camera");} }
    /// <summary>
    /// The camera_opt_ keys, like the control_opt_ and quality_opt_ keys further down, are separate
    /// sibling terms. No code here links them to the camera property or to each other, so a list of
    /// choices must name each key it shows.
    /// </summary>
    public static string camera_opt_back { get{ return Get ("camera_opt_back");} }
    public static string camera_opt_hood { get{ return Get ("camera_opt_hood");} }
    public static string camera_opt_top { get{ return Get ("camera_opt_top");} }
    public static string cancel { get{ return Get ("cancel");} }
    public static string carwonwithquest { get{ return Get ("carwonwithquest");} }
    public static string check { get{ return Get ("check");} }
    public static string checkconnection { get{ return Get ("checkconnection");} }
    public static string city { get{ return Get ("city");} }
    public static string coinsadded { get{ return Get ("coinsadded");} }
    public static string coinsaddedforquest { get{ return Get ("coinsaddedforquest");} }
    public static string congratulations { get{ return Get ("congratulations");} }
    public static string connectionlost { get{ return Get ("connectionlost");} }
    public static string connectionproblem { get{ return Get ("connectionproblem");} }
    public static string control { get{ return Get ("control");} }
    /// <summary>
    /// There are four control_opt_ keys, one per line. A fifth needs only one more getter, because
    /// nothing in this class counts or enumerates the options.
    /// </summary>
    public static string control_opt_buttons { get{ return Get ("control_opt_buttons");} }
    public static string control_opt_gyro { get{ return Get ("control_opt_gyro");} }
    public static string control_opt_joystick { get{ return Get ("control_opt_joystick");} }
    public static string control_opt_wheel { get{ return Get ("control_opt_wheel");} }
    public static string copy { get{ return Get ("copy");} }
    /// <summary>
    /// daily_bonus and featureDailyBonusDescription are two unrelated keys, and neither getter
    /// reads the other.
    /// </summary>
    public static string daily_bonus { get{ return Get ("daily_bonus");} }
    public static string day { get{ return Get ("day");} }
    public static string density { get{ return Get ("density");} }
    public static string desert { get{ return Get ("desert");} }
    public static string developmentdescription { get{ return Get ("developmentdescription");} }
    public static string discount { get{ return Get ("discount");} }
    public static string distance { get{ return Get ("distance");} }
    public static string done { get{ return Get ("done");} }
    public static string download { get{ return Get ("download");} }
    public static string downloadgame { get{ return Get ("downloadgame");} }
    public static string earncoins { get{ return Get ("earncoins");} }
    public static string earncoinswithinvite { get{ return Get ("earncoinswithinvite");} }
    public static string easierway { get{ return Get ("easierway");} }
    public static string error { get{ return Get ("error");} }
    public static string everythingwillbedeleted { get{ return Get ("everythingwillbedeleted");} }
    /// <summary>
    /// This key and the feature keys after it use mixed case, and the literal is passed with
    /// exactly that casing. Keep the casing when editing, because the manager receives the key
    /// character for character.
    /// </summary>
    public static string featureCarShareDescription { get{ return Get ("featureCarShareDescription");} }
    public static string featureCarShareTitle { get{ return Get ("featureCarShareTitle");} }
    /// <summary>
    /// For the DailyBonus and PassCode features only a Description property exists here, while
    /// CarShare and Quests have both a Description and a Title. Any other feature title has to be
    /// fetched through Get.
    /// </summary>
    public static string featureDailyBonusDescription { get{ return Get ("featureDailyBonusDescription");} }
    public static string featurePassCodeDescription { get{ return Get ("featurePassCodeDescription");} }
    public static string featureQuestsDescription { get{ return Get ("featureQuestsDescription");} }
    public static string featureQuestsTitle { get{ return Get ("featureQuestsTitle");} }
    public static string firstwhoreachdistance { get{ return Get ("firstwhoreachdistance");} }
    public static string firstwhoreachscore { get{ return Get ("firstwhoreachscore");} }
    public static string follow { get{ return Get ("follow");} }
    public static string followpage { get{ return Get ("followpage");} }
    public static string followtwitter { get{ return Get ("followtwitter");} }
    public static string free { get{ return Get ("free");} }
    public static string freeapps { get{ return Get ("freeapps");} }
    public static string freecar { get{ return Get ("freecar");} }
    public static string freecaralreadyused { get{ return Get ("freecaralreadyused");} }
    public static string freecaraskfriend { get{ return Get ("freecaraskfriend");} }
    public static string freecardescription { get{ return Get ("freecardescription");} }
    public static string freecarenterkey { get{ return Get ("freecarenterkey");} }
    public static string freecarforfriend { get{ return Get ("freecarforfriend");} }
    public static string freecargenerate { get{ return Get ("freecargenerate");} }
    public static string freecarhowto { get{ return Get ("freecarhowto");} }
    public static string freecarinvalid { get{ return Get ("freecarinvalid");} }
    public static string freecarkey { get{ return Get ("freecarkey");} }
    public static string freecarlength { get{ return Get ("freecarlength");} }
    public static string freecarmorekeys { get{ return Get ("freecarmorekeys");} }
    public static string freecarpromodescription { get{ return Get ("freecarpromodescription");} }
    public static string freecarsamefriend { get{ return Get ("freecarsamefriend");} }
    public static string freecarself { get{ return Get ("freecarself");} }
    public static string freecartitle { get{ return Get ("freecartitle");} }
    public static string freecarunlocked { get{ return Get ("freecarunlocked");} }
    public static string freecarwaithours { get{ return Get ("freecarwaithours");} }
    public static string freecoins { get{ return Get ("freecoins");} }
    public static string freeride { get{ return Get ("freeride");} }
    public static string freeridesettings { get{ return Get ("freeridesettings");} }
    public static string freerim { get{ return Get ("freerim");} }
    public static string gameover { get{ return Get ("gameover");} }
    public static string garage { get{ return Get ("garage");} }
    public static string gas { get{ return Get ("gas");} }
    public static string get_it { get{ return Get ("get_it");} }
    public static string googleplaysigninerror { get{ return Get ("googleplaysigninerror");} }
    public static string googleplussignin { get{ return Get ("googleplussignin");} }
    public static string handling { get{ return Get ("handling");} }
    public static string highspeed { get{ return Get ("highspeed");} }
    public static string invite { get{ return Get ("invite");} }
    public static string invitebyemail { get{ return Get ("invitebyemail");} }
    public static string invitefriendsdescription { get{ return Get ("invitefriendsdescription");} }
    public static string invitesubject { get{ return Get ("invitesubject");} }
    public static string invitetext { get{ return Get ("invitetext");} }
    public static string language { get{ return Get ("language");} }
    public static string leveldownloaderror { get{ return Get ("leveldownloaderror");} }
    public static string likeus { get{ return Get ("likeus");} }
    public static string loading { get{ return Get ("loading");} }
    public static string loadingrooms { get{ return Get ("loadingrooms");} }
    public static string matchfrienddescription { get{ return Get ("matchfrienddescription");} }
    public static string matchfriendtitle { get{ return Get ("matchfriendtitle");} }
    public static string matchrandomdescription { get{ return Get ("matchrandomdescription");} }
    public static string matchrandomtitle { get{ return Get ("matchrandomtitle");} }
    public static string maxreached { get{ return Get ("maxreached");} }
    public static string maxspeed { get{ return Get ("maxspeed");} }
    public static string multiplayer { get{ return Get ("multiplayer");} }
    /// <summary>
    /// The underscore is part of the key, so this term cannot be reached as multiplayerservererror.
    /// </summary>
    public static string multiplayer_servererror { get{ return Get ("multiplayer_servererror");} }
    public static string multiplayercarlimit { get{ return Get ("multiplayercarlimit");} }
    public static string multiplayerfriendsoon { get{ return Get ("multiplayerfriendsoon");} }
    public static string multiplayergametype { get{ return Get ("multiplayergametype");} }
    public static string multiplayermaintenance { get{ return Get ("multiplayermaintenance");} }
    public static string music { get{ return Get ("music");} }
    /// <summary>
    /// The digit belongs to the key, so nearmiss2 is looked up exactly as written. No nearmiss
    /// property exists here, so a key without the digit can only be reached through Get.
    /// </summary>
    public static string nearmiss2 { get{ return Get ("nearmiss2");} }
    public static string newhighscore { get{ return Get ("newhighscore");} }
    public static string newversiondescription { get{ return Get ("newversiondescription");} }
    public static string newversiontitle { get{ return Get ("newversiontitle");} }
    public static string next { get{ return Get ("next");} }
    public static string nitro { get{ return Get ("nitro");} }
    public static string no { get{ return Get ("no");} }
    public static string nofreeofferleft { get{ return Get ("nofreeofferleft");} }
    public static string noscoring { get{ return Get ("noscoring");} }
    public static string notenoughcoinsforitem { get{ return Get ("notenoughcoinsforitem");} }
    public static string notenoughcoinsforroom { get{ return Get ("notenoughcoinsforroom");} }
    public static string notenoughcoinsforupgrade { get{ return Get ("notenoughcoinsforupgrade");} }
    public static string noticketsleft { get{ return Get ("noticketsleft");} }
    public static string noticketsleftrow { get{ return Get ("noticketsleftrow");} }
    public static string ok { get{ return Get ("ok");} }
    public static string oneway { get{ return Get ("oneway");} }
    public static string opponentrejected { get{ return Get ("opponentrejected");} }
    public static string opponentwaiting { get{ return Get ("opponentwaiting");} }
    public static string paidcoins { get{ return Get ("paidcoins");} }
    public static string paused { get{ return Get ("paused");} }
    public static string payment_failed { get{ return Get ("payment_failed");} }
    public static string payment_notready { get{ return Get ("payment_notready");} }
    public static string pleaseconfirm { get{ return Get ("pleaseconfirm");} }
    public static string pleasemakesuredownload { get{ return Get ("pleasemakesuredownload");} }
    public static string pleasemakesuretosend { get{ return Get ("pleasemakesuretosend");} }
    public static string pleasewait { get{ return Get ("pleasewait");} }
    public static string pleasewaitopponent { get{ return Get ("pleasewaitopponent");} }
    public static string plusone { get{ return Get ("plusone");} }
    public static string plusonedescription { get{ return Get ("plusonedescription");} }
    public static string popular { get{ return Get ("popular");} }
    public static string pushfreeticket { get{ return Get ("pushfreeticket");} }
    /// <summary>
    /// pushmessage and pushmessage1 are two distinct keys, and neither getter falls back to the
    /// other.
    /// </summary>
    public static string pushmessage { get{ return Get ("pushmessage");} }
    public static string pushmessage1 { get{ return Get ("pushmessage1");} }
    public static string quality { get{ return Get ("quality");} }
    /// <summary>
    /// These three keys appear in name order: high, then low, then medium. Declaration order has no
    /// effect on lookups, so code that lists them sets its own order.
    /// </summary>
    public static string quality_opt_high { get{ return Get ("quality_opt_high");} }
    public static string quality_opt_low { get{ return Get ("quality_opt_low");} }
    public static string quality_opt_medium { get{ return Get ("quality_opt_medium");} }
    public static string rateus { get{ return Get ("rateus");} }
    public static string rateusonstore { get{ return Get ("rateusonstore");} }
    public static string rematch { get{ return Get ("rematch");} }
    public static string rematchoffer { get{ return Get ("rematchoffer");} }
    public static string reset { get{ return Get ("reset");} }
    public static string resetgame { get{ return Get ("resetgame");} }
    public static string roomnotunlocked { get{ return Get ("roomnotunlocked");} }
    public static string roomnotunlockedshort { get{ return Get ("roomnotunlockedshort");} }
    public static string score { get{ return Get ("score");} }
    public static string secondchance { get{ return Get ("secondchance");} }
    public static string seconds { get{ return Get ("seconds");} }
    public static string selectgamemode { get{ return Get ("selectgamemode");} }
    public static string selectmap { get{ return Get ("selectmap");} }
    public static string sensitivity { get{ return Get ("sensitivity");} }
    public static string settings { get{ return Get ("settings");} }
    public static string sfx { get{ return Get ("sfx");} }
    public static string signin { get{ return Get ("signin");} }
    public static string signout { get{ return Get ("signout");} }
    public static string singleplayer { get{ return Get ("singleplayer");} }
    public static string sorry { get{ return Get ("sorry");} }
    public static string speciallinkdescription { get{ return Get ("speciallinkdescription");} }
    public static string specialpromotion { get{ return Get ("specialpromotion");} }
    public static string speed { get{ return Get ("speed");} }
    public static string spin { get{ return Get ("spin");} }
    public static string starter_pack { get{ return Get ("starter_pack");} }
    public static string startgame { get{ return Get ("startgame");} }
    public static string steerbyrotation { get{ return Get ("steerbyrotation");} }
    public static string storetickets { get{ return Get ("storetickets");} }
    public static string success { get{ return Get ("success");} }
    public static string target { get{ return Get ("target");} }
    public static string thankyou { get{ return Get ("thankyou");} }
    public static string ticketcount { get{ return Get ("ticketcount");} }
    public static string ticketstore { get{ return Get ("ticketstore");} }
    public static string ticketwonwithquest { get{ return Get ("ticketwonwithquest");} }
    public static string timeattack { get{ return Get ("timeattack");} }
    public static string totalcoins { get{ return Get ("totalcoins");} }
    public static string tryagain { get{ return Get ("tryagain");} }
    public static string tutorialcontrols { get{ return Get ("tutorialcontrols");} }
    public static string tutorialhighspeed { get{ return Get ("tutorialhighspeed");} }
    public static string tutorialnitro { get{ return Get ("tutorialnitro");} }
    public static string tutorialslowmotion { get{ return Get ("tutorialslowmotion");} }
    public static string twoway { get{ return Get ("twoway");} }
    public static string unknownerror { get{ return Get ("unknownerror");} }
    public static string unlockedcarwithinvites { get{ return Get ("unlockedcarwithinvites");} }
    public static string verysoon { get{ return Get ("verysoon");} }
    public static string village { get{ return Get ("village");} }
    public static string warning { get{ return Get ("warning");} }
    public static string watch { get{ return Get ("watch");} }
    public static string watchavideo { get{ return Get ("watchavideo");} }
    public static string winner { get{ return Get ("winner");} }
    public static string winnerdescription { get{ return Get ("winnerdescription");} }
    public static string winnerpaid { get{ return Get ("winnerpaid");} }
    public static string winter { get{ return Get ("winter");} }
    public static string wouldyoulikefreecoins { get{ return Get ("wouldyoulikefreecoins");} }
    public static string wronglane { get{ return Get ("wronglane");} }
    /// <summary>
    /// yes, no and ok return whatever the manager gives for those keys. Code that compares the
    /// returned text with a fixed literal would fail whenever the translation differs from that
    /// literal.
    /// </summary>
    public static string yes { get{ return Get ("yes");} }
    public static string youaredisconnected { get{ return Get ("youaredisconnected");} }
    /// <summary>
    /// This is the last property. A new term needs one more line in the same form, with the literal
    /// equal to the name, and nothing else in the class has to change because Get handles every
    /// term alike.
    /// </summary>
    public static string youwin { get{ return Get ("youwin");} }

	}
}
