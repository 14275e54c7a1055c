// Stand-in for the Adunion ad SDK's AdunionEntry: keeps the reward action, run once when a rewarded ad closes.
using System;

public class AdunionEntry
{
	public static readonly AdunionEntry Instance = new AdunionEntry();

	Action action;

	public void setAction(Action action)
	{
		this.action = action;
	}

	internal void RewardedAdClosed()
	{
		Action reward = action;
		action = null;
		reward?.Invoke();
	}
}
