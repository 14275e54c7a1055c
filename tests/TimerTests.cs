using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TimerTests : GameTest
{
	// The garage's free-coins timer as the scene holds it: a button, its plain label and a time label.
	static TimeCountDownController Timer()
	{
		using (Engine.Build())
		{
			TimeCountDownController timer = Host.Add<TimeCountDownController>();
			timer.PrefTag = "FreeCoins";
			timer.CountDownDuration = 3;
			timer.HandleButton = Host.Add<Button>(timer.gameObject);
			timer.NormalText = Host.Add<Text>(timer.gameObject);
			timer.TimeText = Host.Add<Text>(timer.gameObject);
			return timer;
		}
	}

	static TimeCountDownController Load(string scene)
	{
		Application.LoadLevel(scene);
		Engine.Step(0.01f);
		return Object.FindObjectOfType<TimeCountDownController>();
	}

	[Fact]
	public void CooldownRunsOnInOtherScenesAndReenablesTheButtonAfterwards()
	{
		Engine.sceneBuilder = scene => { if (scene == "mainmenu") Timer(); };
		TimeCountDownController timer = Load("mainmenu");
		timer.StartCountDown(timer.CountDownDuration);
		Engine.Step(0.01f);
		Assert.Equal((false, false, "00:00:02"), (timer.HandleButton.enabled, timer.NormalText.gameObject.activeSelf, timer.TimeText.text));
		Load("game");
		Host.Run(1.5f);
		// Back in the menu the timer goes on where it is, a single one for the tag.
		timer = Load("mainmenu");
		Assert.Equal((false, true, "00:00:01"), (timer.HandleButton.enabled, timer.TimeText.gameObject.activeSelf, timer.TimeText.text));
		Host.Run(2.5f);
		Assert.Null(GameObject.Find("CountDown_FreeCoins"));
		Assert.Equal((false, "00:00:00"), (timer.HandleButton.enabled, timer.TimeText.text));
		Load("game");
		timer = Load("mainmenu");
		Assert.Equal((true, true, false), (timer.HandleButton.enabled, timer.NormalText.gameObject.activeSelf, timer.TimeText.gameObject.activeSelf));
	}

	[Fact]
	public void PendingCooldownSurvivesARestartInHoursMinutesSeconds()
	{
		TimeCountDownController timer = Timer();
		timer.StartCountDown(3725);
		Host.Run(5.5f);
		PlayerPrefs.Reload();
		Engine.Reset();
		timer = Timer();
		Engine.Step(0.01f);
		// 3719 s were left; the new countdown takes its first second at once.
		Assert.Equal((false, "01:01:58"), (timer.HandleButton.enabled, timer.TimeText.text));
		Host.Run(1f);
		Assert.Equal("01:01:57", timer.TimeText.text);
	}
}
