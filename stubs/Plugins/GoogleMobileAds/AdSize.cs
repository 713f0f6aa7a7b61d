// Stand-in for the mobile ads SDK: AdSize (a banner size; no banner is ever made here).
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
	}
}
