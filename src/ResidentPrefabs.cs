/*
 * A singleton that holds references to cross-scene HUD objects, labels and effects, grouped by
 * screen; other code reads them through getInstance. Awake stores the instance, so getInstance
 * returns null until one has woken, and the latest to wake replaces any earlier one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The HUD objects that live across scenes: main menu, alert and confirm dialogs, payment, exchange, check-in,
/// friends, tutorial masks and the play HUD.
/// </summary>
public class ResidentPrefabs : MonoBehaviour
{
	public Camera[] CAMERAS;
	public GameObject EXCLUSIVE_OP_INDICATOR;

	// Main menu
	public GameObject HUD_MAIN_MENU;
	public GameObject HUD_MAIN_MENU_FOREGROUND;
	public GameObject HUD_MAIN_MENU_ANIMATION;
	public GameObject HUD_MAIN_MENU_TITLE_EN;
	public GameObject HUD_MAIN_MENU_TITLE_CH;
	public UILabel HUD_MAIN_MENU_COPYRIGHT;
	public UILabel HUD_MAIN_MENU_OP_TIP;
	public UILabel HUD_LOADING_TIPS;
	public UILabel HUD_COIN_NUMBER;
	public UILabel HUD_DIAMOND_NUMBER;

	// Panels closed by the back key
	public GameObject HUD_ABOUT_GAME;
	public GameObject HUD_ACCOUNT_BINDING;
	public GameObject HUD_PERSONAL_INFO;
	public GameObject HUD_PAUSE_MENU;
	public GameObject HUD_MAIL;
	public GameObject HUD_ENERGY_PURCHASE;

	// Alert
	public GameObject HUD_ALERT_DIALOG;
	public UISprite HUD_ALERT_DIALOG_SPRITE;
	public UILabel ALERT_TITLE;
	public UILabel ALERT_OK;
	public GameObject HUD_ALERT_DIAMOND_ICON;
	public UILabel HUD_ALERT_DIAMOND_NUM;

	// Confirm
	public GameObject HUD_CONFIRM_DIALOG;
	public UILabel CONFIRM_TITLE;
	public UILabel CONFIRM_OK;
	public UILabel CONFIRM_CANCEL;
	public GameObject CONFIRM_DIAMONDS_ROOT;
	public UILabel CONFIRM_DIAMONDS;
	public GameObject CONFIRM_COINS_ROOT;
	public UILabel CONFIRM_COINS;
	public GameObject CONFIRM_DONT_CONFIRM_ROOT;
	public UILabel CONFIRM_DONT_CONFIRM;
	public UIToggle CONFIRM_DONT_CONFIRM_TOGGLE;

	// Payment
	public GameObject HUD_PAYMENT;
	public Transform PAYMENT_DIALOG_SPRITE;
	public UILabel PAYMENT_TITLE;
	public UILabel PAYMENT_DIAMOND_CURRENT_NUM;
	public UILabel PAYMENT_DIAMOND_NUM_1;
	public UILabel PAYMENT_DIAMOND_NUM_2;
	public UILabel PAYMENT_DIAMOND_NUM_3;
	public UILabel PAYMENT_DIAMOND_NUM_4;
	public UILabel PAYMENT_DIAMOND_NUM_5;
	public UILabel PAYMENT_DIAMOND_NUM_6;
	public UILabel[] PAYMENT_DIAMOND_PRICES;
	public UISprite[] PAYMENT_CURRENCY_SIGN;
	public GameObject HUD_PAYMENT_MASK;
	public GameObject HUD_PAYMENT_SUCCEEDED;
	public GameObject HUD_PAYMENT_FAILED;

	// Diamonds to coins
	public GameObject HUD_DIAMOND2COIN;
	public Transform HUD_DIAMOND2COIN_DIALOG;
	public GameObject HUD_DIAMOND2COIN_LOWER_PANEL;
	public UILabel DIAMOND2COIN_LABEL_ALCHEMY;
	public UILabel DIAMOND2COIN_LABEL_USING_TIMES;
	public UILabel DIAMOND2COIN_LABEL_TIP;
	public UILabel DIAMOND2COIN_LABEL_USE;
	public UILabel DIAMOND2COIN_LABEL_GET;
	public UILabel DIAMOND2COIN_LABEL_LUCKY_DRAW;
	public UILabel DIAMOND2COIN_LABEL_EXCHANGE;
	public UILabel DIAMOND2COIN_LABEL_DIAMONDS;
	public UILabel DIAMOND2COIN_LABEL_COINS;
	public UILabel DIAMOND2COIN_LABEL_DIAMOND_NUM_UPPER;
	public UILabel DIAMOND2COIN_LABEL_DIAMOND_NUM_LOWER;
	public UILabel DIAMOND2COIN_LABEL_COIN_NUM_UPPER;
	public UILabel DIAMOND2COIN_LABEL_COIN_NUM_LOWER;

	// Energy
	public UILabel ENERGY_STORE_DIAMOND_NUMBER;
	public UILabel LEVEL_SELECTION_ENERGY_NUM;
	public GameObject LEVEL_SELECTION_ENERGY_CD_FRAME;
	public UILabel LEVEL_SELECTION_ENERGY_CD;
	public UILabel SHOP_ENERGY;
	public UILabel RESULT_ENERGY;

	// Daily check-in (7 days) and incentive ads (5 rows)
	public GameObject HUD_DAILY_CHECKIN;
	public GameObject HUD_DAILY_CHECKIN_NOTICE;
	public Transform HUD_DAILY_CHECKIN_BUTTON;
	public UILabel HUD_DAILY_CHECKIN_BUTTON_LABEL;
	public UILabel HUD_DAILY_CHECKIN_TITLE;
	public UILabel[] HUD_DAILY_CHECKIN_LABEL_DAYS;
	public UILabel[] HUD_DAILY_CHECKIN_LABEL_DAYS_U;
	public UILabel[] HUD_DAILY_CHECKIN_LABEL_REWARD;
	public UILabel[] HUD_DAILY_CHECKIN_LABEL_REWARD_U;
	public UISprite[] HUD_DAILY_CHECKIN_SPRITES;
	public GameObject[] HUD_DAILY_CHECKIN_TICK;
	public UILabel HUD_ADS_REWARD_TITLE;
	public List<UILabel> HUD_ADS_REWARD_AMOUNTS;
	public GameObject[] HUD_ADS_REWARD_BAR_COOLDOWN;
	public GameObject[] HUD_ADS_REWARD_BAR_TIPS;
	public UILabel[] HUD_AD_REWARD_LABEL_COOLDOWN;
	public UILabel[] HUD_AD_REWARD_LABEL_TIPS;
	public UILabel[] HUD_AD_REWARD_LABEL_WATCH;

	// Friends
	public GameObject HUD_FRIEND_SEARCH_ROOT;
	public UIInput HUD_FRIEND_INPUT_NAME;
	public GameObject HUD_FRIEND_BUTTON_ADD;
	public UILabel HUD_FRIEND_ID;
	public UILabel HUD_FRIEND_ID_VALUE;
	public UILabel HUD_FRIEND_NAME;
	public UILabel HUD_FRIEND_NAME_VALUE;

	// Tutorial
	public GameObject HUD_TUTORIAL_ROOT;
	public GameObject HUD_TUTORIAL_ROOT2;
	public UILabel HUD_TUTORIAL_WORDS;
	public GameObject HUD_TUTORIAL_FULL_MASK;
	public GameObject HUD_TUTORIAL_SEL_CHAR_MASK;
	public GameObject HUD_TUTORIAL_COIN_DIAMOND_MASK;
	public GameObject HUD_TUTORIAL_TIPS_CI;
	public UILabel HUD_TUTORIAL_TIPS_CONSUMABLE_ITEM;
	public UILabel HUD_TUTORIAL_TIPS_SUPER_WEAPON;

	// Play
	public GameObject HUD_PLAY_HIT_INDICATOR;
	/// <summary>
	/// Commands.show reports [BOSS WARNING] while this object is active.
	/// </summary>
	public GameObject HUD_BOSS_WARNING;
	public GameObject PLAY_BOSS_WARNING_ROOT;
	public UILabel PLAY_LABEL_BOSS_LEVEL;
	public UISprite PLAY_BOSS_ELEMENT;

	// Effects
	public ParticleSystem CHALLENGE_RESULT_LEVEL_UP_EFFECT;
	public ParticleSystem ITEM_OP_EFFECT_FUSE;
	public ParticleSystem[] WASH_EFFECTS;

	/// <summary>
	/// Static, so it outlives scene loads; it is set only in Awake.
	/// </summary>
	private static ResidentPrefabs s_singleton = null;

	void Awake()
	{
		s_singleton = this;
	}

	public static ResidentPrefabs getInstance()
	{
		return s_singleton;
	}
}
