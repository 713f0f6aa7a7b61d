// Stand-in for the mobile ads SDK: AdRequest and its Builder (plain data, nothing is sent).
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public List<string> TestDevices { get; private set; }

		AdRequest(Builder builder)
		{
			TestDevices = new List<string>(builder.testDevices);
		}

		public class Builder
		{
			internal List<string> testDevices = new List<string>();

			public Builder AddTestDevice(string deviceId)
			{
				testDevices.Add(deviceId);
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest(this);
			}
		}
	}
}
