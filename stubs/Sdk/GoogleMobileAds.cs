// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): prints what the banner is asked to do and shows no ad.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Where on the screen a banner sits.
	/// </summary>
	public enum AdPosition
	{
		Bottom,
	}

	/// <summary>
	/// A banner's size in points.
	/// </summary>
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }

		public override string ToString() { return Width + "x" + Height; }
	}

	/// <summary>
	/// An ad request, built by AdRequest.Builder.
	/// </summary>
	public class AdRequest
	{
		AdRequest(List<string> testDevices) { TestDevices = testDevices; }

		public List<string> TestDevices { get; private set; }

		public class Builder
		{
			readonly List<string> testDevices_ = new List<string>();

			public Builder AddTestDevice(string deviceId)
			{
				testDevices_.Add(deviceId);
				return this;
			}

			public AdRequest Build() { return new AdRequest(new List<string>(testDevices_)); }
		}
	}

	/// <summary>
	/// A banner view: each call is printed, nothing is loaded or drawn.
	/// </summary>
	public class BannerView
	{
		readonly string adUnitId_;

		public BannerView(string adUnitId, AdSize size, AdPosition position)
		{
			adUnitId_ = adUnitId;
			Console.WriteLine("[sdk] BannerView " + adUnitId + " " + size + " " + position);
		}

		public void LoadAd(AdRequest request)
		{
			Console.WriteLine("[sdk] BannerView.LoadAd " + adUnitId_ + " testDevices:" + string.Join(",", request.TestDevices));
		}

		public void Show() { Console.WriteLine("[sdk] BannerView.Show " + adUnitId_); }

		public void Hide() { Console.WriteLine("[sdk] BannerView.Hide " + adUnitId_); }

		public void Destroy() { Console.WriteLine("[sdk] BannerView.Destroy " + adUnitId_); }
	}
}
