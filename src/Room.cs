/*
 * Fills one multiplayer room card from a MultiPlayerGameType. It sets the name and tint color, a
 * level background, the online count, bet, winner payout and target, and shows the locked or
 * unlocked group from the level's unlock state. The info button opens a popup that states the win
 * condition.
 */
using UnityEngine;
using UnityEngine.UI;

public class Room : MonoBehaviour {

	public MultiPlayerGameType GameType;

	public RawImage BgImage;
	public Image OverlayImage;

	public Text NameLabel;

	public string Level;

	public Text OnlineCountText;
	public Text WinnerPaidText;
	public Text TargetText;
	public Text BetText;

	public Button InfoClickable;
	public Texture2D LevelDesertTexture;
	public Texture2D LevelVillageTexture;
	public Texture2D LevelCityTexture;
	public Texture2D LevelWinterTexture;

	public Text RoomLockedDescription;
	public GameObject LockedGroup;
	public GameObject UnlockedGroup;

	public void InfoClickableClicked() {
		string message;
		// A positive TargetDistance makes the message about reaching that distance; zero or less
		// falls back to the TargetPoint score message.
		if(GameType.TargetDistance > 0) {
			message = I2.Loc.ScriptLocalization.firstwhoreachdistance.Replace("%1",GameType.TargetDistance.ToString());
		}
		else {
			message = I2.Loc.ScriptLocalization.firstwhoreachscore.Replace("%1",GameType.TargetPoint.ToString());
		}
		PopupController.display(I2.Loc.ScriptLocalization.multiplayergametype,message);
		PopupController.addButton(I2.Loc.ScriptLocalization.ok);
	}

	public void Setup(MultiPlayerGameType gameType) {
		this.GameType = gameType;

		NameLabel.text = GameType.Name;
		NameLabel.color = GameType.Color;

		// A level name other than these four leaves the background texture as it was.
		switch(gameType.Level) {
		case "desert":
			BgImage.texture = LevelDesertTexture;
			break;
		case "village":
			BgImage.texture = LevelVillageTexture;
			break;
		case "city":
			BgImage.texture = LevelCityTexture;
			break;
		case "winter":
			BgImage.texture = LevelWinterTexture;
			break;
		}

		OverlayImage.color = GameType.Color;

		OnlineCountText.text = gameType.Online.ToString("N0");
		// The payout shown is twice the bet, e.g. a bet of 500 shows 1,000 in a culture that
		// groups digits with commas.
		WinnerPaidText.text = (GameType.Bet*2).ToString("N0");
		BetText.text = GameType.Bet.ToString("N0");
		if(GameType.TargetDistance > 0) {
			TargetText.text = GameType.TargetDistance + " KM";
		}
		else {
			TargetText.text = GameType.TargetPoint.ToString("N0");
		}

		// Both groups read the same unlock check, so exactly one of them is active.
		LockedGroup.SetActive(!DataController.instance.isLevelUnlocked(gameType.Level));
		UnlockedGroup.SetActive(DataController.instance.isLevelUnlocked(gameType.Level));
		// The localized text's {0} receives the raw level id, such as desert.
		RoomLockedDescription.text = string.Format(I2.Loc.ScriptLocalization.roomnotunlockedshort,GameType.Level);
	}
}
