/*
 * Starts the ad SDK when the scene starts and shows one of three ad placements on request.
 * Placements 0 and 1 store a reward callback, either double coins or extra wheel spins, which the
 * SDK's success callback runs once. Placement 2, and any other number, shows an ad with no reward.
 */
using UnityEngine;
using Together;



public class ShowTGAd : MonoBehaviour {
	
	
	private static string appID ;

	/// <summary>
	/// Holds the reward for the ad currently showing; it is cleared after it runs so a later
	/// unrewarded ad cannot grant it again.
	/// </summary>
	private static InVoidOutVoid ad_closeDelegate;

	// 代表所显示的三则广告的id
	private static string[] senceID = new string[]{
		string.Empty,
		string.Empty,
		string.Empty
	};

	void Start()
	{
		appID = "YOUR_TGSDK_APP_ID";
		// 获取双倍的广告
		senceID[0] = "YOUR_DOUBLE_COINS_SCENE_ID";
		// 获取额外旋转次数
		senceID[1] = "YOUR_ROTARY_TIMES_SCENE_ID";
		// 插屏广告
		senceID[2] = "YOUR_INTERSTITIAL_SCENE_ID";
		Together.TGSDK.SetDebugModel(false);
		Together.TGSDK.Initialize (appID);
		Together.TGSDK.PreloadAd();
		// One success callback serves every ad; the reward set by ShowAd is granted once, then cleared.
		Together.TGSDK.AdShowSuccessCallback = (ret) =>
		{
			if(ad_closeDelegate != null)
			{
				ad_closeDelegate();
				ad_closeDelegate = null;
			}
		};
	}

	// unity方法传入的是sceneID代表显示哪种广告
	public static void ShowAd(int showAdID){
		switch(showAdID)
		{
		case 0:
			if (Together.TGSDK.CouldShowAd(senceID[0])) {
				Together.TGSDK.ShowAd(senceID[0]);
				// The reward is stored only if an ad was actually available and shown.
				ad_closeDelegate = GameStartScence.GetDoubleCoins;
			}
			break;
		case 1:
			if (Together.TGSDK.CouldShowAd(senceID[1])) {
				Together.TGSDK.ShowAd(senceID[1]);
				ad_closeDelegate = GameStartScence.GetRotaryTimes;
			}
			break;
		case 2:
			if(Together.TGSDK.CouldShowAd(senceID[2]))
			{
				Together.TGSDK.ShowAd(senceID[2]);
			}
			break;
		// Any number other than 0 or 1 falls back to the no-reward ad.
		default:
			if(Together.TGSDK.CouldShowAd(senceID[2]))
			{
				Together.TGSDK.ShowAd(senceID[2]);
			}
			break;
		}


	}
}
