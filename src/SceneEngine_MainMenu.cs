/*
 * Drives the main-menu scene: on start it shows the menu HUD, plays the title music and signs in
 * with the stored user id, or signs up when none is stored. Server replies are pipe-separated
 * strings whose positional fields fill user, inventory, energy, timer, tutorial, skill and ad
 * state. A reply with status "S" unlocks quick start through m_gameEnabled, and any other outcome
 * shows the reconnect tip instead. Quick start then loads the leaderboard through the loading
 * scene, or retries sign-in while locked. cleanUp hides the menu HUD and turns reset-on-error back
 * on after onStart turned it off.
 */
using UnityEngine;
using System;
using LitJson;

public class SceneEngine_MainMenu : SceneEngine
{
    /// <summary>
    /// Assigned only in onStart, so getInstance returns null before the scene has started.
    /// </summary>
    private static SceneEngine_MainMenu s_singleton = null;
	/// <summary>
	/// Stays false until a reply with status "S" arrives; only enableGame and disableGame change
	/// it, and each also swaps the tip text to match.
	/// </summary>
	private bool m_gameEnabled;
	
	public SceneEngine_MainMenu()
	{
	}

	protected override void onUpdate()
	{
		base.onUpdate();
		// Back-key handling is skipped while WWWMgr reports an exclusive state.
		if (Application.platform == RuntimePlatform.Android && !WWWMgr.getInstance().IsExclusiveNow)
		{
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				// A first Escape press closes an open confirm dialog, and a second press opens the
				// quit prompt.
				if (ResidentPrefabs.getInstance().HUD_CONFIRM_DIALOG.activeSelf)
				{
					ResidentPrefabs.getInstance().HUD_CONFIRM_DIALOG.SetActive(false);
				}
				else
				{
					Global.getInstance().confirm(Locale.getString("QUIT_GAME_PROMPT"), 0, 0,
                        delegate() { Application.Quit(); }, null);
				}
			}
		}
	}

	public void onQuickStart()
	{
        if (m_gameEnabled)
        {
            // The leaderboard target is registered with Global before the loading scene is added
            // on top of this one.
            Global.getInstance().setLoadingContext(this, Global.SCENE_LEADERBOARD, false, 1.0f);
            Application.LoadLevelAdditive(Global.SCENE_LOADING);
            // The int overload of Random.Range excludes its maximum, so voices 1 to 4 are picked.
            AudioPlayer.getInstance().playVoiceMisc(UnityEngine.Random.Range(1, 5));
        }
        else
        {
            // While the game is locked, tapping quick start retries sign-in instead of starting.
            signIn();
        }
	}

    public override void cleanUp()
    {
        base.cleanUp();
        ResidentPrefabs.getInstance().HUD_MAIN_MENU.SetActive(false);
        ResidentPrefabs.getInstance().HUD_MAIN_MENU_FOREGROUND.SetActive(false);
        ResidentPrefabs.getInstance().HUD_MAIN_MENU_ANIMATION.SetActive(false);
        // Restores the flag that onStart cleared while the menu was showing.
        WWWMgr.getInstance().ResetGameOnError = true;
    }

	private void enableGame()
	{
		m_gameEnabled = true;
		ResidentPrefabs.getInstance().HUD_MAIN_MENU_OP_TIP.text = Locale.getString("MAIN_MENU_OP_TIP");
	}

	private void disableGame()
	{
		m_gameEnabled = false;
		ResidentPrefabs.getInstance().HUD_MAIN_MENU_OP_TIP.text = Locale.getString("MAIN_MENU_OP_RECONNECT");
	}

	private void signUpSucceeded(String response)
    {
		// Field 0 is the status and field 1 is never read. A reply with too few fields throws
		// IndexOutOfRangeException, and a non-numeric number field makes Convert.ToInt32 throw
		// FormatException.
		String[] values = response.Split('|');
		if (values[0] == "S")
		{
            string userId = values[2];
            string inventoryJson = values[3];
            string achievementJson = values[4];
            string serverTime = values[5];
            // Storing the new id means the next signIn takes the sign-in path instead of signing
            // up again.
            PlayerPrefs.SetString("userid", userId);
            GameDataSerializer dataSerializer = GameDataSerializer.getInstance();
			dataSerializer.UserID = userId;
			dataSerializer.Inventory = JsonMapper.ToObject(inventoryJson);
			dataSerializer.Achievement = JsonMapper.ToObject(achievementJson);
			Global.getInstance().ServerTime = Convert.ToInt32(serverTime);
			Global.getInstance().EnergyManager.EnergyCount = Convert.ToInt32(values[6]);
			Global.getInstance().EnergyManager.LastEnergyUpdateTime = Convert.ToInt32(values[7]);
            Global.getInstance().NextMatchUpdateTime = Convert.ToInt32(values[8]);
			if (!String.IsNullOrEmpty(values[9]))
				Global.getInstance().alert(values[9]);
            GameDataCenter.D = JsonMapper.ToObject(values[10]);
            AttributeManager.getInstance().Skills = JsonMapper.ToObject(values[11]);
            // The session id sits at field 13, after the tutorial data at 12, so the read order
            // differs from the field order.
            WWWMgr.getInstance().SessionId = values[13];
			TutorialMgr.getInstance().init(JsonMapper.ToObject(values[12]));

            var dataCenter = GameDataCenter.getInstance();
            // A new account starts with check-in allowed, zero check-in days and ads shown.
            dataCenter.CanCheckin = true;
            dataCenter.CheckinDays = 0;
            dataCenter.ShowAds = true;

            AdsManager.getInstance().initRewardTime();
            // Sign-up sets this fixed flag value, while sign-in reads the flag from field 25.
            dataCenter.PlayerFlag = 0xC4;
            enableGame();
		}
        else
        {
            Global.getInstance().alert("Signup failed!");
            disableGame();
        }
        
    }

    private void signUpFailed(String error)
    {
        Global.getInstance().alert(error);
        disableGame();
    }

    private void signInSucceeded(String response)
    {
		String[] values = response.Split('|');
		// The sign-in layout differs from sign-up. Field 6 holds the binding name, which shifts
		// energy to fields 7 and 8 and the match time to field 9.
		if (values[0] == "S")
		{
			GameDataSerializer.getInstance().UserID = values[2];
            string inventoryJson        = values[3];
            string achievementJson      = values[4];
            string serverTime           = values[5];
			GameDataSerializer.getInstance().UserBindingName = values[6];
            string energyCount          = values[7];
            string lastEnergyUpdateTime = values[8];
			Global.getInstance().NextMatchUpdateTime = Convert.ToInt32(values[9]);

			GameDataSerializer.getInstance().Inventory = JsonMapper.ToObject(inventoryJson);
			GameDataSerializer.getInstance().Achievement = JsonMapper.ToObject(achievementJson);
			Global.getInstance().ServerTime = Convert.ToInt32(serverTime);
			Global.getInstance().EnergyManager.EnergyCount = Convert.ToInt32(energyCount);
			Global.getInstance().EnergyManager.LastEnergyUpdateTime = Convert.ToInt32(lastEnergyUpdateTime);
			
			if (!String.IsNullOrEmpty(values[10]))
				Global.getInstance().alert(values[10]);
                
			// Any positive value allows check-in. For example, "0" gives false and "3" gives true.
			GameDataCenter.getInstance().CanCheckin = Convert.ToInt32(values[11]) > 0;
            GameDataCenter.D = JsonMapper.ToObject(values[13]);
			AttributeManager.getInstance().deserializeData(values[12]);
            AttributeManager.getInstance().Skills = JsonMapper.ToObject(values[14]);
            WWWMgr.getInstance().SessionId = values[17];
			TutorialMgr.getInstance().init(JsonMapper.ToObject(values[15]));
			GameDataSerializer.getInstance().Nickname = values[16];

            var dataCenter = GameDataCenter.getInstance();
            // Only the exact string "1" shows ads. Every other value, including an empty one,
            // hides them.
            dataCenter.ShowAds = (values[18] == "1");
            dataCenter.CheckinDays = Convert.ToInt32(values[19]);

            AdsManager.getInstance().initRewardTime();
            // Fields 20 to 24 hold the last watch times of the five reward types, in this order.
            AdsManager.getInstance().LastRewardAdWatchTime[(int)AdsManager.RewardType.ADDITIONAL_COIN] = Convert.ToInt32(values[20]);
            AdsManager.getInstance().LastRewardAdWatchTime[(int)AdsManager.RewardType.BASKET_BOSS] = Convert.ToInt32(values[21]);
            AdsManager.getInstance().LastRewardAdWatchTime[(int)AdsManager.RewardType.FIREWORKS_HUNT] = Convert.ToInt32(values[22]);
            AdsManager.getInstance().LastRewardAdWatchTime[(int)AdsManager.RewardType.GIFT_FROM_HAPPY_BUDDA] = Convert.ToInt32(values[23]);
            AdsManager.getInstance().LastRewardAdWatchTime[(int)AdsManager.RewardType.NIANDOLL] = Convert.ToInt32(values[24]);
            dataCenter.PlayerFlag = Convert.ToInt32(values[25]);
            
			enableGame();
		}
		else
        {
            // The dialog shows the rejected UserID. Accepting calls signIn(true), which forces a
            // sign-up for a new account, and declining locks the game.
            Global.getInstance().confirm(string.Format(Locale.getString("PLAYER_ID_MISSING_TIPS"), GameDataSerializer.getInstance().UserID), 0, 0, 
            delegate() { signIn(true); }, 
            delegate() { disableGame(); });
		}
	}

	private void signInFailed(String error)
	{
        Global.getInstance().alert(error);
        disableGame();
	}
	
    private void signIn(bool forceSignUp = false)
	{
        // A missing stored id falls back to "0", and "0" sends the request down the sign-up path.
        string sUserID = PlayerPrefs.GetString("userid", "0");
        GameDataSerializer.getInstance().UserID = sUserID;
        WWWForm form = new WWWForm();
        form.AddField("userid", GameDataSerializer.getInstance().UserID);
        form.AddField("locale", Locale.getLocaleCode());
        // forceSignUp is true only when the player accepts the missing-id dialog after a failed
        // sign-in.
        if (forceSignUp || GameDataSerializer.getInstance().UserID == "0")
        {
            form.AddField("pub", "signup");
            // The checksum is the MD5 of "signup" joined with a fixed seed string.
            form.AddField("checksum", Utils.getMD5("signup" + "YOUR_RECORD_SEED"));
            WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_signup.php", form, signUpSucceeded, signUpFailed);
        }
        else
        {
		    WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_signin.php", form, signInSucceeded, signInFailed);
        }
	}

    protected override void onCallbackOnServerMaintenance(string time1, string time2)
    {
        // time1 and time2 fill the localized string's first and second placeholders.
        string tip = String.Format(Locale.getString("NETWORK_SERVER_MAINTENANCE"), time1, time2);
        Global.getInstance().alert(tip);
    }
	
	protected override void onStart()
	{
		base.onStart();
        s_singleton = this;
		ResidentPrefabs.getInstance().HUD_MAIN_MENU_FOREGROUND.SetActive(true);
		ResidentPrefabs.getInstance().HUD_MAIN_MENU.SetActive(true);
		ResidentPrefabs.getInstance().HUD_MAIN_MENU_COPYRIGHT.text = String.Format(Locale.getString("COPYRIGHT_INFO"), "1.4");
        ResidentPrefabs.getInstance().HUD_MAIN_MENU_ANIMATION.SetActive(true);
        ResidentPrefabs.getInstance().HUD_MAIN_MENU_TITLE_EN.SetActive(false);
        ResidentPrefabs.getInstance().HUD_MAIN_MENU_TITLE_CH.SetActive(false);
        ResidentPrefabs.getInstance().HUD_TUTORIAL_ROOT.SetActive(false);

        // Only "en" gets the English title, and every other locale code shows the CH title.
        if (Locale.getLocaleCode() == "en")
            ResidentPrefabs.getInstance().HUD_MAIN_MENU_TITLE_EN.SetActive(true);
        else
            ResidentPrefabs.getInstance().HUD_MAIN_MENU_TITLE_CH.SetActive(true);

        AudioPlayer.getInstance().playBGM((int)AudioPlayer.BGM.TITLE);

        // Kept off while the menu is active; cleanUp sets it back to true.
        WWWMgr.getInstance().ResetGameOnError = false;
        
        // Sign-in runs last, after the HUD is set up, so its replies update a visible menu.
        signIn();
	}

    private void OnApplicationFocus(bool focusStatus)
    {
        // The title music restarts on regaining focus, and losing focus does nothing.
        if (focusStatus)
        {
            AudioPlayer.getInstance().playBGM((int)AudioPlayer.BGM.TITLE);
        }
    }

    public static SceneEngine_MainMenu getInstance()
    {
        // Returns null until onStart has run.
        return s_singleton;
    }
}
