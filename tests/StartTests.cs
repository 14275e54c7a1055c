/*
 * Checks a cold start: within three simulated seconds the loader reaches the main menu scene,
 * shows its first interstitial, creates the persistent singletons and logs no errors.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void LoaderReachesTheMainMenuWithThePersistentObjects()
	{
		// Cleared first so index 0 is this start's interstitial.
		Adunion4Unity.interstitials.Clear();
		Program.Start();
		Host.Run(3f);
		Assert.Equal("mainmenu", Application.loadedLevelName);
		Assert.Equal(MenuState.PLAYNOWSCREEN, MenuController.menuState);
		Assert.Equal("1", Adunion4Unity.interstitials[0]);
		Assert.True(ApplicationController.instance && DataController.instance && MultiplayerConnection.Instance && MenuSoundController.instance);
		Assert.Equal(0, Debug.errorCount);
	}
}
