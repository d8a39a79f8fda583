/*
 * Shows rewarded video ads and turns a finished ad into a server-granted reward. A button handler
 * calls showAd with an event name "ads_rewardN", showAdImp asks the Unity Ads SDK to play, and
 * HandleShowResult broadcasts that name through DialogMgr when the ad finishes, retrying up to
 * twice on failure. Start registers this object as the listener for all five names, so handleEvent
 * receives the broadcast. onReward then posts the purpose number to the server, applies any
 * returned coin and diamond increase, and stamps that slot's watch time. initRewardTime must run
 * before canWatchAd or onReward read the per-slot times.
 */
using UnityEngine;
using UnityEngine.Advertisements;

using System.Collections;
using System.Collections.Generic;

using System;

public class AdsManager : MonoBehaviour, DialogMgr.EventListener
{
    public enum RewardType { ADDITIONAL_COIN, BASKET_BOSS, FIREWORKS_HUNT, GIFT_FROM_HAPPY_BUDDA, NIANDOLL }

    /// <summary>
    /// Server time of the last rewarded watch for each of the five slots. Zero-based slot i belongs
    /// to purpose i+1 and to config key ad_reward_cd_(i+1). It stays null until initRewardTime
    /// runs.
    /// </summary>
    public List<int> LastRewardAdWatchTime;
    
	/// <summary>
	/// Set in Awake, so getInstance returns null before this component wakes and the most recently
	/// woken instance afterwards.
	/// </summary>
	private static AdsManager s_singleton = null;
	private bool m_isReady = false;
    /// <summary>
    /// Attempts still allowed after a Failed result for the current request.
    /// </summary>
    private int m_leftRetryTimes = 0;
    /// <summary>
    /// Event name to broadcast once the current ad finishes; handleEvent later reads the purpose
    /// digit from its last character.
    /// </summary>
    private string m_eventOnComplete = string.Empty;

	void Awake()
	{
		AdsManager.s_singleton = this;
	}

    public void initRewardTime()
    {
        // Five zero entries, one per reward slot. A zero time means the slot is ready as soon as
        // server time reaches its cooldown.
        AdsManager.getInstance().LastRewardAdWatchTime = new List<int>();
        AdsManager.getInstance().LastRewardAdWatchTime.Add(0);
        AdsManager.getInstance().LastRewardAdWatchTime.Add(0);
        AdsManager.getInstance().LastRewardAdWatchTime.Add(0);
        AdsManager.getInstance().LastRewardAdWatchTime.Add(0);
        AdsManager.getInstance().LastRewardAdWatchTime.Add(0);
    }

    /// <summary>
    /// 有任意一種類型的限定可以看廣告
    /// </summary>
    public bool canWatchAd()
    {
        var currentServerTime = Global.getInstance().ServerTime;
        for (int i = 0; i < LastRewardAdWatchTime.Count; i++)
        {
            // Each slot has its own cooldown read from config, with keys numbered from 1 to match
            // the purpose numbers.
            int coolTimeDuration = (int)GameDataCenter.D["ad_reward_cd_" + (i+1)];
            // Example: last watch 1000 and cooldown 600 means not ready at 1500 and ready from
            // 1600. The first ready slot ends the scan with true.
            if (currentServerTime >= LastRewardAdWatchTime[i] + coolTimeDuration)
            {
                return true;
            }
        }

        return false;
    }

	public static AdsManager getInstance()
	{
		return AdsManager.s_singleton;
	}

	private bool checkButtonAvailable(int dataIndex)
	{
        // Always returns true, so every onWatchAdN call goes on to showAd.
        return true;
    }

	public void showAd(string eventOnComplete)
	{
        m_eventOnComplete = eventOnComplete;
		// Two retries allow at most three attempts per request; HandleShowResult spends one on
		// each Failed result.
		m_leftRetryTimes = 2;
		showAdImp();
	}

    public void onWatchAd1()
    {
        if (checkButtonAvailable(1))
        {
            showAd("ads_reward1");
        }
    }

    public void onWatchAd2()
    {
        if (checkButtonAvailable(2))
        {
            showAd("ads_reward2");
        }
    }

    public void onWatchAd3()
    {
        if (checkButtonAvailable(3))
        {
            showAd("ads_reward3");
        }
    }

    public void onWatchAd4()
    {
        if (checkButtonAvailable(4))
        {
            showAd("ads_reward4");
        }
    }

    public void onWatchAd5()
    {
        if (checkButtonAvailable(5))
        {
            showAd("ads_reward5");
        }
    }

    // ads_reward1..5
    public void handleEvent(string eventName, object param)
    {
        // Takes the final character as a digit, e.g. "ads_reward3" gives '3' - '0' = 3. Only
        // single-digit suffixes map correctly.
        onReward(eventName[eventName.Length - 1] - '0');
    }

    public void onReward(int purpose)
    {
        WWWForm frm = new WWWForm();
        frm.AddField("userid", GameDataSerializer.getInstance().UserID);
        frm.AddField("type", 1);
        frm.AddField("purpose", purpose);

        WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_incentive_ads.php", frm, (response) =>
        {
            // The reply is split on '|'. Only a first field of "S" grants anything; other replies
            // are ignored without a message.
            var returnValue = response.Split('|');
            if (returnValue[0] == "S")
            {
                // The server returns absolute totals, not amounts to add.
                var coin = Convert.ToInt32(returnValue[1]);
                var diamond = Convert.ToInt32(returnValue[2]);
                var serializer = GameDataSerializer.getInstance();
                int currentDiamond = serializer.loadDataInventory("Diamonds");
                int currentCoin = serializer.loadDataInventory("Coins");
                // Only increases are applied. Example: 100 diamonds held and 150 returned stores
                // 150 and shows 50 gained; a returned 90 leaves the inventory unchanged.
                if (diamond > currentDiamond)
                {
                    var deltaValue = diamond - currentDiamond;
                    serializer.setDataInventory("Diamonds", diamond);
                    ScreenMessageMgr.getInstance().showMessage(string.Format(Locale.getString("MAIL_DIAMOND_ACQUIRE"), deltaValue));
                }
                if (coin > currentCoin)
                {
                    var deltaValue = coin - currentCoin;
                    serializer.setDataInventory("Coins", coin);
                    ScreenMessageMgr.getInstance().showMessage(string.Format(Locale.getString("MAIL_COIN_ACQUIRE"), deltaValue));
                }

                AudioPlayer.getInstance().playVoiceMisc(5);
                // Purpose is used as a 1-based index into the five HUD slots, so it must be 1 to
                // 5.
                ResidentPrefabs.getInstance().HUD_ADS_REWARD_BAR_COOLDOWN[purpose - 1].SetActive(false);
                ResidentPrefabs.getInstance().HUD_ADS_REWARD_BAR_TIPS[purpose - 1].SetActive(true);
                // Restarts this slot's cooldown from the current server time, which canWatchAd
                // compares against.
                LastRewardAdWatchTime[purpose - 1] = Global.getInstance().ServerTime;
            }
        }, (err) =>
        {
            // A request error only raises an alert; no reward or cooldown change happens.
            Global.getInstance().alert(err, null, true, 0, 0, false);
        }, true);
    }

	private IEnumerator Start()
	{
		for (int i = 1; i <= 5; i++)
			DialogMgr.getInstance().addListener("ads_reward" + i, this);
		if ( Advertisement.isSupported )
		{
			Advertisement.Initialize("UNITY_ADS_GAME_ID", false);
		}
		
		// Polls every half second until the SDK reports it is initialized and has an ad ready.
		while ( Advertisement.isInitialized == false || Advertisement.IsReady() == false )
		{
			yield return new WaitForSeconds(.5f);
		}

		m_isReady = true;
	}

	private void showAdImp()
	{
        ShowOptions options = new ShowOptions();
        // Results come back through HandleShowResult, which handles both the reward broadcast and
        // the retries.
        options.resultCallback = HandleShowResult;

        bool isDefaultZone = (int)GameDataCenter.D["android_ads_default"] == 1;
        // When config flag android_ads_default is 1, a null placement uses the SDK default;
        // otherwise the "rewardedVideo" placement is requested.
        Advertisement.Show(isDefaultZone ? null : "rewardedVideo", options);
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");

                // This broadcast reaches handleEvent on this same object, which triggers the
                // server reward request.
                DialogMgr.getInstance().broadcastEvent(m_eventOnComplete, null);

                // The analytics pay event is sent only when both config flags are 1.
                if((int)GameDataCenter.D["e_data_ana"] == 1 && (int)GameDataCenter.D["e_ads_track"] == 1)
                {
                    Umeng.GA.Pay(1d, Umeng.GA.PaySource.Source10, 1d); // 广告付费计数
                }

                break;

            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;

            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");

                // Each failure uses one retry and shows the ad again; a skipped ad gives no reward
                // and no retry.
                if (m_leftRetryTimes > 0)
                {
                    m_leftRetryTimes--;
                    showAdImp();
                }
                break;
        }
    }
}
