/*
 * Keeps the player's energy count and its last server update time, and uses them to talk to the
 * game server both to spend energy on starting a challenge level and to buy energy with diamonds.
 * Every server reply is a '|'-separated string whose first token is "S" on success, and the
 * success handlers overwrite EnergyCount and LastEnergyUpdateTime from later tokens. onUseEnergy
 * stores the calling scene before its request so the reply handler can hand that scene to the
 * loading context. onBuyEnergy checks the cost and records the tier, and onRequest then sends it.
 * updateEnergy and getLeftMaxRecoverTime work out recovered energy from elapsed server time and
 * the per-point interval "engy_p_t".
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EnergyManager
{
	/// <summary>
	/// Zero-based tier written by onBuyEnergy and read by onRequest; it keeps the value from the
	/// last purchase attempt.
	/// </summary>
	private int m_tierToBuy;
	/// <summary>
	/// Scene that last called onUseEnergy; passed to the loading context when the server allows the
	/// level to start.
	/// </summary>
	private SceneEngine m_scene;

	public int EnergyCount
	{
		get;
		set;
	}
	/// <summary>
	/// Server time of the last energy change; energy recovery is measured from here against
	/// Global.ServerTime.
	/// </summary>
	public int LastEnergyUpdateTime
	{
		get;
		set;
	}
	
	/// <summary>
	/// Reply tokens: [0] status, [1] start flag, [2] energy, [3] update time, [4] and [5] generated
	/// specials data. While the tutorial is active the energy fields are not applied.
	/// </summary>
	private void useEnergySucceeded(string response)
	{
		string[] tokens = response.Split('|');
		if (tokens[0] == "S")
		{			
			if (!TutorialMgr.getInstance().isActive())
			{
				this.EnergyCount = System.Convert.ToInt32(tokens[2]);
				this.LastEnergyUpdateTime = System.Convert.ToInt32(tokens[3]);
			}

			// A flag of "1" starts the level; any other value opens the energy store instead.
			if (tokens[1] == "1")
			{
				float delay = 1;
				
				if (!TutorialMgr.getInstance().isActive())
				{
					// Loading delay comes from game data outside the tutorial; the tutorial keeps
					// a delay of 1.
					delay = (float)(double)GameDataCenter.D["tips_l_t"];
					
					// The int overload of Random.Range excludes the upper bound, so the tip index
					// is 1 to 15.
					int tipsIndex = UnityEngine.Random.Range(1, 16);
					string tipsPrefix = Locale.getString("LOADING_TIPS_PREFIX");
					string tipsContent = string.Format("{0}: {1}", tipsPrefix, Locale.getString("LOADING_TIPS_" + tipsIndex));
					
					ResidentPrefabs.getInstance().HUD_LOADING_TIPS.text = tipsContent;
				}
				
				Inventory.getInstance().deserializeGeneratedSpecials(tokens[4], tokens[5]);
				
				// The loading context must be set before the loading scene is added, because that
				// scene reads it.
				Global.getInstance().setLoadingContext(this.m_scene, Global.SCENE_CHALLENGE_PLAY, true, delay);
				Application.LoadLevelAdditive(Global.SCENE_LOADING);
			}
			else
			{
				SceneEngine_LevelSelection engine = SceneEngine_LevelSelection.getInstance();
				engine.onClickEnergyStore();
				DialogMgr.getInstance().broadcastEvent("challenge_result_hide_char", null);
			}
			
			DialogMgr.getInstance().broadcastEvent("tut_start_game_clicked", null);
		}
		else
		{
			Global.getInstance().alert("Buy energy failed!");
		}
	}
	
	private void useEnergyFailed(string error)
	{
		Global.getInstance().alert(error);
	}
	
	public void onUseEnergy(SceneEngine callerScene)
	{
		m_scene = callerScene;
		
		DialogMgr.getInstance().broadcastEvent("attribs_reevaluate", null);
		
		int advancedGearDrop = 0;
		
		Dictionary<int, int> parsedEnchants = AttributeManager.getInstance()
			.getGearEnchant(GameDataCenter.getInstance().PlayerType);
		
		if (parsedEnchants.ContainsKey(4) &&
			Mathf.Abs(parsedEnchants[4]) > Mathf.Epsilon)
		{
			advancedGearDrop = parsedEnchants[4];
		}
		
		WWWForm formData = new WWWForm();
		formData.AddField("userid", GameDataSerializer.getInstance().UserID);
		formData.AddField("fairy_level", AttributeManager.getInstance().getLevel());
		formData.AddField("advanced_gear_drop", advancedGearDrop);
		formData.AddField("is_tut", TutorialMgr.getInstance().isActive() ? 1 : 0);
		
		WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_level_start.php", formData, 
			new Action<string>(this.useEnergySucceeded), 
			new Action<string>(this.useEnergyFailed),
			true);
	}
	
	/// <summary>
	/// On "S", [1] is the new diamond balance, [2] energy and [3] update time; on any other status
	/// [1] is read as the number of missing diamonds.
	/// </summary>
	private void buyEnergySucceeded(string response)
	{
		string[] tokens = response.Split('|');
		
		if (tokens[0] == "S")
		{
			int diamonds = System.Convert.ToInt32(tokens[1]);
			GameDataSerializer.getInstance().setDataInventory("Diamonds", diamonds);
			
			ResidentPrefabs.getInstance().ENERGY_STORE_DIAMOND_NUMBER.text = string.Empty + diamonds;
			this.EnergyCount = System.Convert.ToInt32(tokens[2]);
			this.LastEnergyUpdateTime = System.Convert.ToInt32(tokens[3]);
			int currentTime = Global.getInstance().ServerTime;
			
			AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_SHOP_PAYMENT_SUCCEEDED, false);
			ScreenMessageMgr.getInstance().showMessageWithKey("ALERT_PURCHASE_SUCCEEDED");
		}
		else
		{
			int missingDiamonds = System.Convert.ToInt32(tokens[1]);
			
			Global.getInstance().openPaymentDialog(missingDiamonds, false);
			GameDataSerializer.getInstance().setDataInventory("Diamonds", missingDiamonds);
		}
	}
	
	private void buyEnergyFailed(string error)
	{
		Global.getInstance().alert(error);
	}
	
	private void onRequest()
	{
		WWWForm formData = new WWWForm();
		formData.AddField("userid", GameDataSerializer.getInstance().UserID);
		formData.AddField("tier", m_tierToBuy);
		
		WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_buy_energy.php", formData, 
			new Action<string>(this.buyEnergySucceeded), 
			new Action<string>(this.buyEnergyFailed),
			true);
	}
	
	public void onBuyEnergy(int tier)
	{
		// Energy amount and diamond cost are looked up by the 1-based tier, e.g. "engy_c_2" for
		// tier 2.
		int energy = (int)GameDataCenter.D["engy_" + tier];
		int baseDiamond = (int)GameDataCenter.D["engy_c_" + tier];
		
		int diamonds = GameDataSerializer.getInstance().loadDataInventory("Diamonds");
		
		// Cost above the stored balance opens the payment dialog with -1 and sends no request.
		if (baseDiamond > diamonds)
		{
			Global.getInstance().openPaymentDialog(-1, false);
			return;
		}

		// The server receives a zero-based tier: tier 1 is sent as 0.
		m_tierToBuy = tier - 1;
		
		// The preference defaults to 1, so a confirmation is shown until the player ticks "don't
		// show again", which stores 0.
		if (PlayerPrefs.GetInt("buy_energy_prompt", 1) == 1)
		{
			Global.getInstance().setConfirmDontShowAgainAction(new Action<bool>(
				delegate(bool dontShow)
				{
					PlayerPrefs.SetInt("buy_energy_prompt", dontShow ? 0 : 1);
				}));
			
			Global.getInstance().confirm(baseDiamond, 0,
				delegate() {
					onRequest();
				}, null, true);
		}
		else
		{
			onRequest();
		}
	}
	
	/// <summary>
	/// Seconds until full energy, e.g. max 100, count 97, interval 300 gives 900; with last update
	/// 1000 and server time 1500 it returns 400. Returns 0 once at or above max.
	/// </summary>
	public int getLeftMaxRecoverTime()
	{
		int maxEnergy = (int)GameDataCenter.D["engy_max"];
		
		if (EnergyCount >= maxEnergy) return 0;
		
		int missingEnergy = maxEnergy - EnergyCount;
		int recoverTime = missingEnergy * (int)GameDataCenter.D["engy_p_t"];
		
		return LastEnergyUpdateTime + recoverTime - Global.getInstance().ServerTime;
	}
	
	public void updateEnergy()
	{
		ResidentPrefabs p = ResidentPrefabs.getInstance();
		
		int energy = EnergyCount;
		int recovered = 0;
		
		// Recovery is only computed for display; EnergyCount itself is not changed here, and
		// integer division drops a partial interval.
		if (energy < (int)GameDataCenter.D["engy_max"])
		{
			// Example: elapsed 700 with interval 300 recovers 2 points, clamped to the max.
			int timeElapsed = Global.getInstance().ServerTime - LastEnergyUpdateTime;
			recovered = timeElapsed 
				/ (int)GameDataCenter.D["engy_p_t"];
			energy += recovered;
			
			if (energy > (int)GameDataCenter.D["engy_max"])
				energy = (int)GameDataCenter.D["engy_max"];
		}
		
		string prefix = energy > (int)GameDataCenter.D["engy_max"]
			? "[3da5d8]" + energy + "[-][ff0000]/"
			: "[ff0000]" + energy + "/";
		
		UILabel[] displayers = new UILabel[]
		{
			p.LEVEL_SELECTION_ENERGY_NUM,
			p.SHOP_ENERGY,
			p.RESULT_ENERGY
		};
		
		foreach (UILabel label in displayers)
		{
			label.text = prefix + (int)GameDataCenter.D["engy_max"] + "[-]";
		}
		
		if (energy >= (int)GameDataCenter.D["engy_max"])
		{
			p.LEVEL_SELECTION_ENERGY_CD_FRAME.SetActive(false);
		}
		else
		{
			p.LEVEL_SELECTION_ENERGY_CD_FRAME.SetActive(true);
			// The next point is due after one more full interval: last update 1000, recovered 2,
			// interval 300 gives 1900, so at server time 1700 the countdown shows 200 seconds.
			int recoverTime = LastEnergyUpdateTime + (recovered + 1)
				* (int)GameDataCenter.D["engy_p_t"];
			int time = recoverTime - Global.getInstance().ServerTime;
			
			p.LEVEL_SELECTION_ENERGY_CD.text = Utils.getTimeFormat(time, 2);
		}
	}
}
