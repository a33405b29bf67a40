/*
 * Holds serializable ad settings (a name, per-platform unit ids and request options) and turns the
 * request options into a Google Mobile Ads AdRequest. Id picks the unit id for the running
 * platform, and Build or GetBuilder copy birthday, gender, keywords and extras onto a builder,
 * adding test devices when asked.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System.Security.Cryptography;
using System.Text;

[System.Serializable]
public class AdData
{
	public string Name;
	public PlatformId[] Ids;
	public RequestData Request;

	/// <summary>
	/// Scans Ids in order and returns the first id whose platform is Application.platform, so the
	/// first of duplicate entries wins; returns null when none match.
	/// </summary>
	public string Id
	{
		get
		{
			for(int i = 0; i < Ids.Length; i++)
			{
				if(Ids[i].Platform == Application.platform)
				{
					return Ids[i].Id;
				}
			}
			return null;
		}
	}

	[System.Serializable]
	public struct PlatformId
	{
		public RuntimePlatform Platform;
		public string Id;
	}

	[System.Serializable]
	public struct RequestData
	{
		[System.Serializable]
		public struct ExtraValue
		{
			public string Name;
			public string Value;
		}

		public ExtraValue[] Extras;
		public string[] Keywords;
		public bool UseBrithday;
		public int BrithYear;
		public bool UseGender;
		public Gender Gender;

		public AdRequest Build(bool forTest = false)
		{
			return GetBuilder(forTest).Build();
		}

		public AdRequest.Builder GetBuilder(bool forTest = false)
		{
			AdRequest.Builder builder = new AdRequest.Builder();
			// Only a year is configured, so the birthday is sent as 1 January of BrithYear.
			if (UseBrithday)
				builder.SetBirthday(new System.DateTime(BrithYear, 1, 1));

			if (UseGender)
				builder.SetGender(Gender);

			// Test mode registers the simulator plus this device, whose id comes from Android JNI
			// calls in _getAdmobId.
			if (forTest)
			{
				builder.AddTestDevice(AdRequest.TestDeviceSimulator);
				builder.AddTestDevice(_getAdmobId());
			}

			for(int i = 0; i < Keywords.Length; i++)
			{
				builder.AddKeyword(Keywords[i]);
			}

			for(int i = 0; i < Extras.Length; i++)
			{
				builder.AddExtra(Extras[i].Name, Extras[i].Value);
			}

			return builder;
		}

		private static string _getAdmobId()
		{
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
			AndroidJavaObject secure = new AndroidJavaObject("android.provider.Settings$Secure");
			string android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");


			// The MD5 hex of android_id is upper-cased before being registered as a test device.
			return _md5Sum(android_id).ToUpper();
		}

		private static string _md5Sum(string strToEncrypt)
		{
			UTF8Encoding ue = new UTF8Encoding();
			byte[] bytes = ue.GetBytes(strToEncrypt);

			// hash bytes
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] hashBytes = md5.ComputeHash(bytes);

			// Convert the hash bytes to a string (base 16)
			string hashString = string.Empty;

			for (int i = 0; i < hashBytes.Length; i++)
			{
				// Each byte becomes lowercase hex padded to two digits, e.g. 10 gives "a" then
				// "0a", so the 16-byte hash yields 32 characters.
				hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
			}

			return hashString.PadLeft(32, '0');
		}
	}

	public AdData()
	{
		
	}
}
