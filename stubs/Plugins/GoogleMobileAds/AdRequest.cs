// Stand-in for the Google Mobile Ads SDK: an empty type, so its namespace resolves.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
	}
}
