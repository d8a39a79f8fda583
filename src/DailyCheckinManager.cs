/*
 * Drives the daily check-in and rewarded-ad panel. init fills the seven day slots, the reward
 * labels, the ad reward rows and the button state from GameDataCenter flags and the config table
 * D. onClickCheckin posts the user ID, merges the returned coin and diamond totals into
 * GameDataSerializer, clears CanCheckin and calls init again to redraw. onUpdate refreshes ad
 * cooldowns while the panel is open and toggles the notice marker. Every widget comes from the
 * ResidentPrefabs singleton, so it must be populated before any of these methods run.
 */
using UnityEngine;
using System;

public class DailyCheckinManager
{
    /// <summary>
    /// Re-centres the check-in button horizontally and keeps y and z, the same as the no-ads branch
    /// at the end of init.
    /// </summary>
    public void onAdsHide()
    {
        ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.localPosition = new Vector3(0, ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.localPosition.y, ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.localPosition.z);
    }
	public void onClickCheckin()
    {
        WWWForm _form = new WWWForm();
        // Only the user ID is posted; the rewards and the day count come back in the response.
        _form.AddField("userid", GameDataSerializer.getInstance().UserID);

		WWWMgr.getInstance().baseRequest ("http://203.0.113.10/ff/api_checkin.php", _form, delegate(string response) {

            // The response is pipe-separated as S|coins|diamonds|days. Anything that does not
            // start with S, or has fewer than four fields, changes nothing.
            string[] _data = response.Split('|');
            if(_data[0] == "S" && _data.Length > 3)
            {
                // The response carries new totals, not increments, so the gain shown to the player
                // is the difference from the local inventory.
                int _coins = Convert.ToInt32(_data[1]);
                int _diamonds = Convert.ToInt32(_data[2]);

                GameDataSerializer _inventory = GameDataSerializer.getInstance();
                int _coin = _inventory.loadDataInventory("Coins");
                int _diamond = _inventory.loadDataInventory("Diamonds");

                // A message appears only for a gain. For example, 100 local coins and 150 from the
                // response show an addition of 50.
                if (_diamonds > _diamond)
                {
                    int _addition = _diamonds - _diamond;
                    _inventory.setDataInventory("Diamonds", _diamonds);
                    ScreenMessageMgr.getInstance().showMessage(string.Format(Locale.getString("MAIL_DIAMOND_ACQUIRE"), _addition));
                }

                if(_coins > _coin)
                {
                    int _addition = _coins - _coin;
                    _inventory.setDataInventory("Coins", _coins);
                    ScreenMessageMgr.getInstance().showMessage(string.Format(Locale.getString("MAIL_COIN_ACQUIRE"), _addition));
                }

                // Both totals are always written, so a response value below the local one still
                // replaces it, without a message.
                _inventory.setDataInventory("Diamonds", _diamonds);
                _inventory.setDataInventory("Coins", _coins);

                GameDataCenter.getInstance().CanCheckin = false;
                // Clamped to 0..7 to match the seven day slots that init draws.
                GameDataCenter.getInstance().CheckinDays = Mathf.Clamp(Convert.ToInt32(_data[3]), 0, 7);

                AudioPlayer.getInstance().playVoiceMisc(5);
                // Redraws the panel so the button greys out and the new day gets its tick.
                init();
            }
            else
            {
            }

        },
        delegate(string err) {
            // A request error is shown as an alert with the raw error text, and no state is
            // changed.
            Global.getInstance().alert(err, null, true, 0,0,false);
        }, true);
    }

    public void onClickShowAds() 
    {
        // Asks for confirmation, passing the in_ad_d and in_ad_c values from D; the ad is shown
        // only from the confirm callback.
        Global.getInstance ().confirm (Locale.getString ("INCENTIVE_ADS_TIPS"), (int)GameDataCenter.D ["in_ad_d"], (int)GameDataCenter.D ["in_ad_c"], () => {
            AdsManager.getInstance ().showAd (string.Empty);
		}, null, false);
	}

    /// <summary>
    /// Rebuilds the whole panel from the current state, so it can be called again after any change,
    /// as onClickCheckin does.
    /// </summary>
    public void init()
    {
        ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_TITLE.text = Locale.getString("DAILY_CHECKIN_TITLE");
        // Each branch sets every UIButton sprite slot, so hover and press never show the other
        // look. The collider and the scale tween are toggled so a used button neither takes clicks
        // nor pulses.
        if(GameDataCenter.getInstance().CanCheckin)
        {
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.gameObject.GetComponent<UISprite>().spriteName = "Checkin_Button";
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.gameObject.GetComponent<UIButton>().normalSprite = "Checkin_Button";
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.gameObject.GetComponent<UIButton>().pressedSprite = "Checkin_Button";
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.gameObject.GetComponent<UIButton>().hoverSprite = "Checkin_Button";
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.gameObject.GetComponent<UIButton>().disabledSprite = "Checkin_Button";
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.gameObject.GetComponent<BoxCollider>().enabled = true;
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.gameObject.GetComponent<TweenScale>().enabled = true;
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON_LABEL.text = Locale.getString("DAILY_CHECKIN_BUTTON");
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON_LABEL.color = new Color(1f, 1f, 1f);
        }
        else
        {
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.gameObject.GetComponent<UISprite>().spriteName = "Checkin_ButtonU";
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.gameObject.GetComponent<UIButton>().normalSprite = "Checkin_ButtonU";
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.gameObject.GetComponent<UIButton>().pressedSprite = "Checkin_ButtonU";
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.gameObject.GetComponent<UIButton>().hoverSprite = "Checkin_ButtonU";
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.gameObject.GetComponent<UIButton>().disabledSprite = "Checkin_ButtonU";
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.gameObject.GetComponent<BoxCollider>().enabled = false;
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON.gameObject.GetComponent<TweenScale>().enabled = false;
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON_LABEL.text = Locale.getString("DAILY_CHECKIN_COMPLETE");
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_BUTTON_LABEL.color = new Color(0.73f, 0.717f, 0.717f);
        }

        // A full week with a new check-in available starts a new cycle, and all seven slots go
        // back to unclaimed.
        if (GameDataCenter.getInstance ().CanCheckin && GameDataCenter.getInstance().CheckinDays == 7) {
            GameDataCenter.getInstance ().CheckinDays = 0;
        }

        // For example, CheckinDays 3 marks days 1 to 3 as claimed (tick, _u sprites and labels)
        // and days 4 to 7 as unclaimed.
        int _checkinDays = Mathf.Clamp(GameDataCenter.getInstance().CheckinDays, 0, 7);

        for (int _i = 0; _i < _checkinDays; _i++)
        {
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_TICK[_i].SetActive(true);
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_LABEL_DAYS[_i].gameObject.SetActive(false);
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_LABEL_DAYS_U[_i].gameObject.SetActive(true);
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_LABEL_DAYS_U[_i].text = string.Format(Locale.getString("DAILY_CHECKIN_DAY"), _i + 1);
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_SPRITES[_i].spriteName = "Checkin_Icon" + (_i + 1) + "_u";
            // Only the first four days have reward labels; getRewardAmount takes the 1-based day.
            if (_i < 4) 
            {
                ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_LABEL_REWARD[_i].gameObject.SetActive(false);
                ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_LABEL_REWARD_U[_i].gameObject.SetActive(true);
                ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_LABEL_REWARD_U[_i].text = getRewardAmount(_i + 1).ToString();
            }
        }

        for (int _i = _checkinDays; _i < 7; _i++)
        {
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_TICK[_i].SetActive(false);
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_LABEL_DAYS[_i].gameObject.SetActive(true);
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_LABEL_DAYS_U[_i].gameObject.SetActive(false);
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_LABEL_DAYS[_i].text = string.Format(Locale.getString("DAILY_CHECKIN_DAY"), _i + 1);
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_SPRITES[_i].spriteName = "Checkin_Icon" + (_i + 1);
            if (_i < 4) 
            {
                ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_LABEL_REWARD[_i].gameObject.SetActive(true);
                ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_LABEL_REWARD_U[_i].gameObject.SetActive(false);
                ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_LABEL_REWARD[_i].text = getRewardAmount(_i + 1).ToString();
            }
        }

		// With ads shown, the button sits left of centre; otherwise it is centred. y and z are
		// kept.
		if (GameDataCenter.getInstance ().ShowAds) {
			ResidentPrefabs.getInstance ().HUD_DAILY_CHECKIN_BUTTON.localPosition = new Vector3 (-44.56f, ResidentPrefabs.getInstance ().HUD_DAILY_CHECKIN_BUTTON.localPosition.y, ResidentPrefabs.getInstance ().HUD_DAILY_CHECKIN_BUTTON.localPosition.z);
		} else {
			ResidentPrefabs.getInstance ().HUD_DAILY_CHECKIN_BUTTON.localPosition = new Vector3 (0, ResidentPrefabs.getInstance ().HUD_DAILY_CHECKIN_BUTTON.localPosition.y, ResidentPrefabs.getInstance ().HUD_DAILY_CHECKIN_BUTTON.localPosition.z);
		}

        ResidentPrefabs.getInstance().HUD_ADS_REWARD_TITLE.text = Locale.getString("INCENTIVE_ADS_REWARD_TITLE");

		// HUD_ADS_REWARD_AMOUNTS.Count sets the number of rows, so the tips and watch label lists
		// must be at least as long. Row i reads ad_reward_(i+1) from D.
		for (int i = 0; i < ResidentPrefabs.getInstance ().HUD_ADS_REWARD_AMOUNTS.Count; i++) {
			ResidentPrefabs.getInstance ().HUD_ADS_REWARD_AMOUNTS [i].text = GameDataCenter.D ["ad_reward_" + (i + 1)].ToString ();
            ResidentPrefabs.getInstance().HUD_AD_REWARD_LABEL_TIPS[i].text = Locale.getString("INCENTIVE_ADS_REWARD_TIPS");
            ResidentPrefabs.getInstance().HUD_AD_REWARD_LABEL_WATCH[i].text = Locale.getString("INCENTIVE_ADS_REWARD_WATCH");
		}

        updateAdsStatus();
    }

    /// <summary>
    /// The cooldown text updates only while the panel is open, but the notice marker is always
    /// refreshed, so it shows whenever a check-in or an ad is available.
    /// </summary>
    public void onUpdate()
    {
        if (ResidentPrefabs.getInstance ().HUD_DAILY_CHECKIN.activeSelf) {
            updateAdsStatus();
        }

        ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN_NOTICE.SetActive(GameDataCenter.getInstance().CanCheckin || AdsManager.getInstance().canWatchAd());
    }

    private void updateAdsStatus() 
	{
		int nowTime = Global.getInstance().ServerTime;
		// The loop runs over AdsManager's watch times, so the cooldown, tips and label arrays need
		// one entry per watch time. Times are compared against Global ServerTime, in the same
		// units as the ad_reward_cd_ values.
		for (int i = 0; i < AdsManager.getInstance().LastRewardAdWatchTime.Count; i++) {
			int cd = (int)GameDataCenter.D["ad_reward_cd_" + (i + 1)];
			// For example, a last watch at 1000 with cd 600 and now at 1300 is still cooling down,
			// and its timeLeft of 300 is formatted by Utils.getTimeFormatHMS.
			if (nowTime >= AdsManager.getInstance().LastRewardAdWatchTime [i] + cd) {
				ResidentPrefabs.getInstance().HUD_ADS_REWARD_BAR_COOLDOWN [i].SetActive (false);
                ResidentPrefabs.getInstance().HUD_ADS_REWARD_BAR_TIPS[i].SetActive(true);
			} else {
				ResidentPrefabs.getInstance().HUD_ADS_REWARD_BAR_COOLDOWN [i].SetActive (true);
                ResidentPrefabs.getInstance().HUD_ADS_REWARD_BAR_TIPS[i].SetActive(false);
                int timeLeft = AdsManager.getInstance().LastRewardAdWatchTime [i] + cd - nowTime;
                ResidentPrefabs.getInstance().HUD_AD_REWARD_LABEL_COOLDOWN[i].text = string.Format(Locale.getString("INCENTIVE_ADS_REWARD_COOLDOWN"), Utils.getTimeFormatHMS(timeLeft));
			}
		}
	}

    /// <summary>
    /// Days 1 to 4 return da_ch_&lt;day&gt;_c when it is positive, and da_ch_&lt;day&gt;_d
    /// otherwise; any other day returns 0.
    /// </summary>
    private int getRewardAmount(int day)
    {
        if(day < 5)
        {
            if((int)GameDataCenter.D["da_ch_" + day + "_c"] > 0)
            {
                return (int)GameDataCenter.D["da_ch_" + day + "_c"];
            }
            else
            {
                return (int)GameDataCenter.D["da_ch_" + day + "_d"];
            }
        }

        return 0;
    }
}
