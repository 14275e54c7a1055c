// Stand-in for the Adunion ad SDK's Adunion4Unity: records the ads asked for; the rewarded placement "5" closes at once, as watched.
using System.Collections.Generic;

public class Adunion4Unity
{
	public static readonly Adunion4Unity Instance = new Adunion4Unity();

	public static readonly List<string> interstitials = new List<string>();
	public static readonly List<string> links = new List<string>();
	// The position of the banner shown, -1 while none is.
	public static int banner = -1;

	public void showInterstitial(string placement)
	{
		interstitials.Add(placement);
		if (placement == "5")
		{
			AdunionEntry.Instance.RewardedAdClosed();
		}
	}

	public void showBannerAd(int position)
	{
		banner = position;
	}

	public void closeBannerAd()
	{
		banner = -1;
	}

	public void linkTo(string target)
	{
		links.Add(target);
	}
}
