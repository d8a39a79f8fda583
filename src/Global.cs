/*
 * Global is a scene-persistent MonoBehaviour singleton that holds cross-scene state: the loading
 * context for the next scene, a server-synced clock and the energy manager. It also drives the
 * shared HUD dialogs held by ResidentPrefabs: alert, confirm, diamond purchase and diamond-to-coin
 * exchange. Server calls go through WWWMgr.baseRequest, and replies are parsed as '|'-separated
 * strings whose first field is "S" on success. Other scripts reach it through getInstance(), which
 * is only valid after Awake has run. Dialog pop-ins share one scale tween that the EaseOutFXIgnore
 * flag can suppress.
 */
using UnityEngine;
using Holoville.HOTween;

public class Global : MonoBehaviour, DialogMgr.EventListener {
	public const float DEFAULT_LOADING_LATENCY = 1f;
	/// <summary>
	/// Scene ids double as build indices, since SCENE_LOADING is passed straight to
	/// Application.LoadLevelAdditive; CurrentScene is compared against the same values.
	/// </summary>
	public const int SCENE_ENTRY = 0;
	public const int SCENE_LOGO = 1;
	public const int SCENE_MAIN_MENU = 2;
	public const int SCENE_PLAY = 3;
	public const int SCENE_PLAYER_SELECTION = 4;
	public const int SCENE_STAGE_CLEAR = 5;
	public const int SCENE_LEADERBOARD = 6;
	public const int SCENE_SHOP = 7;
	public const int SCENE_LOADING = 8;
	public const int SCENE_CHALLENGE = 9;
	public const int SCENE_CHALLENGE_PLAY = 10;
	public const int SCENE_CHALLENGE_RESULT = 11;



	public UIFont GLOBAL_FONT;
	public Font FONT_CH;
	public Font FONT_EN;

	SceneEngine m_lastSceneEngine;
	/// <summary>
	/// Read by the loading scene through NextScene2Load; it stays on the logo scene until
	/// setLoadingContext is first called.
	/// </summary>
	int m_nextScene2Load = SCENE_LOGO;
	float m_loadingLatencyTime = DEFAULT_LOADING_LATENCY;

	/// <summary>
	/// Server time in whole seconds, paired with m_pivotTime, the local realtime second at which it
	/// was received.
	/// </summary>
	int m_serverTime = 0;
	int m_pivotTime = 0;

	/// <summary>
	/// Diamond cost of the next coin exchange as reported by the server; it is 0 until the first
	/// exchange-info reply arrives.
	/// </summary>
	int m_exReqDiamonds = 0;

	public EnergyManager EnergyManager { get { return m_energyManager; } }
	/// <summary>
	/// Must be called before loading SCENE_LOADING so the loading scene knows its target. The tips
	/// HUD is toggled only when ResidentPrefabs already exists, so an early call just stores the
	/// values.
	/// </summary>
	public void setLoadingContext(SceneEngine lastSceneEngine, int nextScene2Load, bool showTips = false, float loadingLatencyTime = DEFAULT_LOADING_LATENCY) {
		m_lastSceneEngine = lastSceneEngine;
		m_nextScene2Load = nextScene2Load;
		if (ResidentPrefabs.getInstance() != null)
			ResidentPrefabs.getInstance().HUD_LOADING_TIPS.gameObject.SetActive (showTips);
		m_loadingLatencyTime = loadingLatencyTime;
	}

	/// <summary>
	/// These make the payment and exchange dialogs fill their static localized labels only on their
	/// first open.
	/// </summary>
	bool firstOpenPayment = true;
	bool firstOpenExchange = true;
	public int NextScene2Load { get { return m_nextScene2Load; } }
	public int CurrentScene { get; set; }
	public SceneEngine LastSceneEngine { get { return m_lastSceneEngine; } }
	public float LoadingLatencyTime { get { return m_loadingLatencyTime; } set { m_loadingLatencyTime = value; } }
	public int NextMatchUpdateTime { get; set; }
	/// <summary>
	/// Extrapolates from the last sync using truncated realtime seconds. For example, set to 1000
	/// at realtime 50.7 gives pivot 50; reading at 80.2 returns 1000 + (80 − 50) = 1030.
	/// </summary>
	public int ServerTime {
		get {
			return m_serverTime + ((int)Time.realtimeSinceStartup - m_pivotTime);
		}
		set {
			m_pivotTime = (int)Time.realtimeSinceStartup;
			m_serverTime = value;
		}
	}

	public System.Action DelegateAfterCloseAlert { get { return m_delegateAfterCloseAlert; } set { m_delegateAfterCloseAlert = null; } }
	public bool OpenAccountBindingOnStart { get; set; }

	public int LastSceneBeforeComingToPlayerSel { get; set; }
	public int LastSceneWillToTheNewScene { get; set; }

	public System.Action ConfirmCallbackOK { get; set; }
	public System.Action ConfirmCallbackCancel { get; set; }

	private static Global s_singleton;
	private EnergyManager m_energyManager;
	private System.Action m_delegateAfterCloseAlert;

	/// <summary>
	/// On resume, pauseStatus is false, and the clock is re-synced from the server because
	/// realtimeSinceStartup alone may not reflect time spent paused. A reply not starting with "S"
	/// leaves the clock unchanged; a transport error is shown as an alert.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (!pauseStatus) {
			WWWForm form = new WWWForm();
			form.AddField("a", 0);
			WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_server_time.php", form, (string response) => {
				string[] segs = response.Split('|');
				if (segs[0] == "S")
					ServerTime = System.Convert.ToInt32(segs[1]);
			}, (string error) => {
				alert(error);
			});
		}
	}

	/// <summary>
	/// Receives only the "attribute_level_up" event registered in Start; any other event name is
	/// ignored.
	/// </summary>
	public void handleEvent(string eventName, object param) {
		if (eventName == "attribute_level_up") {
			ResidentPrefabs.getInstance().CHALLENGE_RESULT_LEVEL_UP_EFFECT.gameObject.SetActive(true);
			ResidentPrefabs.getInstance().CHALLENGE_RESULT_LEVEL_UP_EFFECT.Play();
			AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_PLAYER_LEVEL_UP);
		}
	}

	/// <summary>
	/// The singleton and EnergyManager are set in Awake so other objects can use getInstance() from
	/// their own Start. If a second Global wakes, it replaces the first as the instance.
	/// </summary>
	void Awake() {
		m_energyManager = new EnergyManager ();
		s_singleton = this;
		Locale.init();
	}

	void Start() {
		string gameTitle = Locale.getString("GameTitle");

		// Registers this object as the DialogMgr listener that triggers the level-up effect and
		// sound in handleEvent.
		DialogMgr.getInstance().addListener("attribute_level_up", this);
	}

	// Send request and update UI when exchange succeeded
	void onRequestExchange() {
		WWWForm form = new WWWForm();
		form.AddField("userid", GameDataSerializer.getInstance().UserID);
		form.AddField("op", 1);
		// The "op" 1 request performs the exchange; openDiamonds2CoinsDialog uses "op" 0 only to
		// query the price.
		WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_coin_exchange.php", form, coinExchangeSucceeded, coinExchangeFailed);
	}
	/// <summary>
	/// Spends m_exReqDiamonds when the local balance covers it; otherwise it opens the purchase
	/// dialog with the stored balance. While the price query is unanswered the requirement is 0, so
	/// the check passes.
	/// </summary>
	public void onClickExchangeCoinOK() {
		int curDiamonds = GameDataSerializer.L("Diamonds");
		if (curDiamonds >= m_exReqDiamonds) {
			// The "ex_coins_prompt" preference defaults to 1, meaning ask first. Ticking the
			// dialog's don't-prompt toggle stores 0, after which later exchanges skip the confirm.
			if (PlayerPrefs.GetInt("ex_coins_prompt", 1) == 1) {
				setConfirmDontShowAgainAction((bool dontShow) => {
					PlayerPrefs.SetInt("ex_coins_prompt", dontShow ? 0 : 1);
				});
				confirm(m_exReqDiamonds, 0, () => {
					onRequestExchange();
				}, null, true);
			} else {
				onRequestExchange();
			}
		} else {
			openPaymentDialog(-1, false);
		}
	}
	/// <summary>
	/// Expected reply: S|diamonds|coins|multiplier|next lower diamond label|next required diamonds.
	/// A reply not starting with "S" is ignored without feedback.
	/// </summary>
	void coinExchangeSucceeded(string response) {
		string[] segs = response.Split('|');
		if (segs[0] == "S") {
			ResidentPrefabs pref = ResidentPrefabs.getInstance();
			int diamonds = System.Convert.ToInt32(segs[1]);
			int coins = System.Convert.ToInt32(segs[2]);
			GameDataSerializer ser = GameDataSerializer.getInstance();
			// Read before the new totals are stored, so the gain can be computed below.
			int oriCoins = ser.loadDataInventory("Coins");
			ser.setDataInventory("Diamonds", diamonds);
			ser.setDataInventory("Coins", coins);

			pref.HUD_DIAMOND_NUMBER.text = diamonds.ToString();
			pref.HUD_COIN_NUMBER.text = coins.ToString();
			pref.DIAMOND2COIN_LABEL_DIAMONDS.text = diamonds.ToString();
			pref.DIAMOND2COIN_LABEL_COINS.text = coins.ToString();
			pref.DIAMOND2COIN_LABEL_LUCKY_DRAW.gameObject.SetActive(true);

			// Get bonus
			int luckyDraw = System.Convert.ToInt32(segs[3]);
			// A multiplier above 1 shows the lucky-draw text with that number; 1 or less shows the
			// plain success text and sound.
			if (luckyDraw > 1) {	// get more bonus
				ResidentPrefabs.getInstance().DIAMOND2COIN_LABEL_LUCKY_DRAW.text = string.Format(Locale.getString("DIAMOND2COIN_LUCKY_DRAW"), luckyDraw);
				AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_LUCKY_DRAW);
			} else {	// only exchange
				ResidentPrefabs.getInstance().DIAMOND2COIN_LABEL_LUCKY_DRAW.text = Locale.getString("ALERT_EXCHANGE_SUCCEEDED");
				AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_SHOP_PAYMENT_SUCCEEDED);
			}
			// The gain shown is the difference between stored totals. For example, 500 coins
			// before and 1700 after displays 1200.
			int additionalCoins = coins - oriCoins;
			ResidentPrefabs.getInstance().DIAMOND2COIN_LABEL_COIN_NUM_LOWER.text = additionalCoins.ToString();

			// Stores the next exchange price from the reply so the next click checks against it.
			m_exReqDiamonds = System.Convert.ToInt32(segs[5]);
			pref.DIAMOND2COIN_LABEL_DIAMOND_NUM_LOWER.text = segs[4];
			pref.DIAMOND2COIN_LABEL_DIAMOND_NUM_UPPER.text = m_exReqDiamonds.ToString();
			pref.HUD_DIAMOND2COIN_LOWER_PANEL.SetActive(true);
		}
	}
	void coinExchangeFailed(string error) {
		alert(error);
	}
	/// <summary>
	/// diamonds of −1 displays the stored inventory count; any other value is shown as given.
	/// </summary>
	public void openPaymentDialog(int diamonds = -1, bool showImmediately = false) {

		// EaseOutFXIgnore is raised so that, when showImmediately is true, the unsupported-billing
		// alert appears without a tween. It is cleared on both paths before the payment dialog
		// itself is shown.
		EaseOutFXIgnore = showImmediately;
		if (!GooglePlay.IsBillingSupported) {
			alertWithKey("IAB_BILLING_NOT_SUPPORTED");
			EaseOutFXIgnore = false;
			return;
		}
		EaseOutFXIgnore = false;

		if (firstOpenPayment) {
			firstOpenPayment = false;
			ResidentPrefabs.getInstance().PAYMENT_TITLE.text = Locale.getString("PAYMENT_DIAMOND_PURCHASE");
			ResidentPrefabs.getInstance ().PAYMENT_DIAMOND_NUM_1.text = ((int)GameDataCenter.D["pay_d_1"]).ToString();
			ResidentPrefabs.getInstance ().PAYMENT_DIAMOND_NUM_2.text = ((int)GameDataCenter.D["pay_d_2"]).ToString();
			ResidentPrefabs.getInstance ().PAYMENT_DIAMOND_NUM_3.text = ((int)GameDataCenter.D["pay_d_3"]).ToString();
			ResidentPrefabs.getInstance ().PAYMENT_DIAMOND_NUM_4.text = ((int)GameDataCenter.D["pay_d_4"]).ToString();
			ResidentPrefabs.getInstance ().PAYMENT_DIAMOND_NUM_5.text = ((int)GameDataCenter.D["pay_d_5"]).ToString();
			ResidentPrefabs.getInstance ().PAYMENT_DIAMOND_NUM_6.text = ((int)GameDataCenter.D["pay_d_6"]).ToString();

			string[] rmb = new string[6] { ((int)GameDataCenter.D["pay_rmb_1"]).ToString(),
				((int)GameDataCenter.D["pay_rmb_2"]).ToString(),
				((int)GameDataCenter.D["pay_rmb_3"]).ToString (),
				((int)GameDataCenter.D["pay_rmb_4"]).ToString (),
				((int)GameDataCenter.D["pay_rmb_5"]).ToString (),
				((int)GameDataCenter.D["pay_rmb_6"]).ToString ()};
			string[] dollar = new string[6] { ((double)GameDataCenter.D["pay_dlr_1"]).ToString(),
				((double)GameDataCenter.D["pay_dlr_2"]).ToString(),
				((double)GameDataCenter.D["pay_dlr_3"]).ToString (),
				((double)GameDataCenter.D["pay_dlr_4"]).ToString (),
				((double)GameDataCenter.D["pay_dlr_5"]).ToString (),
				((double)GameDataCenter.D["pay_dlr_6"]).ToString ()};
			// Prices show in rmb for the "cn" locale and in dollars otherwise; the currency sprite
			// below follows the same rule.
			string[] displayPrices = dollar;
			if (Locale.getLocaleCode() == "cn")
				displayPrices = rmb;
			for (int i = 0; i < ResidentPrefabs.getInstance ().PAYMENT_DIAMOND_PRICES.Length; i++) {
				ResidentPrefabs.getInstance ().PAYMENT_DIAMOND_PRICES [i].text = displayPrices [i];
			}
		}
		ResidentPrefabs.getInstance().HUD_PAYMENT.SetActive(true);
		// showImmediately simply activates the dialog sprite; otherwise it pops in with easeOutFx.
		if (showImmediately) {
			ResidentPrefabs.getInstance().PAYMENT_DIALOG_SPRITE.gameObject.SetActive (true);
		} else {
			easeOutFx(ResidentPrefabs.getInstance().PAYMENT_DIALOG_SPRITE);
		}

		string currencyCode = "Dollar";
		if (Locale.getLocaleCode() == "cn")
			currencyCode = "RMB";
		for (int i = 0; i < ResidentPrefabs.getInstance().PAYMENT_CURRENCY_SIGN.Length; i++) {
			ResidentPrefabs.getInstance().PAYMENT_CURRENCY_SIGN[i].spriteName = "Diamond_" + currencyCode;
		}
		if (diamonds == -1) {
			ResidentPrefabs.getInstance ().PAYMENT_DIAMOND_CURRENT_NUM.text = GameDataSerializer.getInstance ().loadDataInventory ("Diamonds").ToString ();
		} else {
			ResidentPrefabs.getInstance().PAYMENT_DIAMOND_CURRENT_NUM.text = diamonds.ToString();
		}
	}

	/// <summary>
	/// Each open hides the result panel, shows local balances and then asks the server (op 0) for
	/// the current price. A success reply is S|required diamonds; any other reply alerts its second
	/// field.
	/// </summary>
	public void openDiamonds2CoinsDialog() {
		ResidentPrefabs pref = ResidentPrefabs.getInstance();
		if (firstOpenExchange) {
			firstOpenExchange = false;
			
			pref.DIAMOND2COIN_LABEL_ALCHEMY.text = Locale.getString("DIAMOND2COIN_ALCHEMY");
			pref.DIAMOND2COIN_LABEL_USING_TIMES.text = string.Format(Locale.getString("DIAMOND2COIN_USING_TIMES"), 1, 1);
			pref.DIAMOND2COIN_LABEL_TIP.text = Locale.getString("DIAMOND2COIN_TIP");
			pref.DIAMOND2COIN_LABEL_USE.text = Locale.getString("DIAMOND2COIN_USE");
			pref.DIAMOND2COIN_LABEL_GET.text = Locale.getString("DIAMOND2COIN_GET");
			// Placeholder values shown until the first price reply replaces the number labels.
			pref.DIAMOND2COIN_LABEL_LUCKY_DRAW.text = string.Format(Locale.getString("DIAMOND2COIN_LUCKY_DRAW"), 10);
			pref.DIAMOND2COIN_LABEL_EXCHANGE.text = Locale.getString("DIAMOND2COIN_EXCHANGE");
			pref.DIAMOND2COIN_LABEL_DIAMOND_NUM_UPPER.text = GameDataCenter.LUCKY_DRAW_DIAMONDS.ToString();
			pref.DIAMOND2COIN_LABEL_COIN_NUM_UPPER.text = GameDataCenter.LUCKY_DRAW_COINS.ToString();
			pref.DIAMOND2COIN_LABEL_DIAMOND_NUM_LOWER.text = GameDataCenter.LUCKY_DRAW_DIAMONDS.ToString();
			pref.DIAMOND2COIN_LABEL_COIN_NUM_LOWER.text = GameDataCenter.LUCKY_DRAW_COINS.ToString();
		}

		ResidentPrefabs.getInstance().HUD_DIAMOND2COIN.SetActive(true);
		easeOutFx(pref.HUD_DIAMOND2COIN_DIALOG);

		pref.HUD_DIAMOND2COIN_LOWER_PANEL.SetActive(false);
		pref.DIAMOND2COIN_LABEL_DIAMONDS.text = GameDataSerializer.L("Diamonds").ToString();
		pref.DIAMOND2COIN_LABEL_COINS.text = GameDataSerializer.L("Coins").ToString();

		WWWForm form = new WWWForm();
		form.AddField("userid", GameDataSerializer.getInstance().UserID);
		form.AddField("op", 0);
		WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_coin_exchange.php", form, (string response) => {
			string[] segs = response.Split('|');
			if (segs[0] == "S") {
				m_exReqDiamonds = System.Convert.ToInt32(segs[1]);
				pref.DIAMOND2COIN_LABEL_DIAMOND_NUM_LOWER.text = m_exReqDiamonds.ToString();
				pref.DIAMOND2COIN_LABEL_DIAMOND_NUM_UPPER.text = m_exReqDiamonds.ToString();
				pref.DIAMOND2COIN_LABEL_COIN_NUM_UPPER.text = ((int)GameDataCenter.D["c_e_c"]).ToString();
				pref.DIAMOND2COIN_LABEL_COIN_NUM_LOWER.text = ((int)GameDataCenter.D["c_e_c"]).ToString();
			} else {
				alert(segs[1]);
			}
		}, (string err) => {
			alert(err);
		});
	}

	public void onClickExchangeCoins() {
		openDiamonds2CoinsDialog();
		// Hidden after opening because the lucky-draw label is only meant to show after an
		// exchange, where coinExchangeSucceeded activates it again.
		ResidentPrefabs.getInstance().DIAMOND2COIN_LABEL_LUCKY_DRAW.gameObject.SetActive(false);
	}

	public void openEnergyDialog() {
	}

	/// <summary>
	/// When true, every easeOutFx overload returns at once, leaving the subject's scale and sound
	/// untouched.
	/// </summary>
	public bool EaseOutFXIgnore { get; set; }
	public void easeOutFx(Transform subject) {
		if (EaseOutFXIgnore)
			return;
		easeOutFx(subject, new Vector3(.2f, .2f, 1f), Vector3.one);
	}
	public void easeOutFx(Transform subject, Vector3 destScale) {
		if (EaseOutFXIgnore)
			return;
		easeOutFx(subject, new Vector3(.2f, .2f, 1f), destScale);
	}
	/// <summary>
	/// Snaps the subject to srcScale, then tweens to destScale over 0.4s with EaseOutBack, ignoring
	/// Time.timeScale, and plays the open-dialog sound.
	/// </summary>
	public void easeOutFx(Transform subject, Vector3 srcScale, Vector3 destScale) {
		if (EaseOutFXIgnore)
			return;
		subject.localScale = srcScale;
		TweenParms ease = new TweenParms().Prop("localScale", destScale).Prop("ignoretimescale", true).Ease(EaseType.EaseOutBack);
		HOTween.To(subject, .4f, ease);
		AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_OPEN_DIALOG);
	}

	/// <summary>
	/// force bypasses the tutorial check in alert, so the message shows even during the tutorial.
	/// </summary>
	public void forceAlertWithKey(string key) {
		alert(Locale.getString(key), null, true, 0, 0, true);
	}
	public void alertWithKey(string key) {
		alert(Locale.getString(key));
	}
	/// <summary>
	/// While a tutorial is active, non-forced alerts are dropped entirely and delegateAfterClose is
	/// not stored. theme 1 shows a diamond icon with "x" plus param; other themes hide it.
	/// showButton is not read here.
	/// </summary>
	public void alert(string title, System.Action delegateAfterClose = null, bool showButton = true, int theme = 0, int param = 0, bool force = false) {
		if (!force && TutorialMgr.getInstance().isActive())
			return;

		m_delegateAfterCloseAlert = delegateAfterClose;
		ResidentPrefabs pref = ResidentPrefabs.getInstance();
		pref.HUD_ALERT_DIALOG.SetActive(true);
		pref.ALERT_TITLE.text = title;

		pref.ALERT_OK.text = Locale.getString("CONFIRM_OK");

		// When the game is paused with timeScale 0, the dialog is shown at its current scale
		// without the pop-in tween.
		if (Mathf.Abs(Time.timeScale) > Mathf.Epsilon) {
			easeOutFx(pref.HUD_ALERT_DIALOG_SPRITE.gameObject.transform);
		}
		if (theme == 1) {
			pref.HUD_ALERT_DIAMOND_ICON.SetActive(true);
			pref.HUD_ALERT_DIAMOND_NUM.gameObject.SetActive(true);
			pref.HUD_ALERT_DIAMOND_NUM.text = "x" + param;
		} else {
			pref.HUD_ALERT_DIAMOND_ICON.SetActive(false);
			pref.HUD_ALERT_DIAMOND_NUM.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Persists until replaced, so the callback from the last caller handles later toggle clicks
	/// too.
	/// </summary>
	System.Action<bool> m_cbConfirmDontShowAgain;
	public void setConfirmDontShowAgainAction(System.Action<bool> cb) {
		m_cbConfirmDontShowAgain = cb;
	}
	public void onConfirmDontShowAgainClicked(UIToggle toggle) {
		if (m_cbConfirmDontShowAgain != null)
			m_cbConfirmDontShowAgain(toggle.value);
	}
	public void confirm(int diamonds, int coins, System.Action cbOK = null, System.Action cbCancel = null, bool dontShowAgain = false) {
		confirm(Locale.getString("CONFIRM_TITLE"), diamonds, coins, cbOK, cbCancel, dontShowAgain);
	}
	/// <summary>
	/// The base overload hides both cost roots first, so they must be re-enabled after it runs.
	/// With both costs the coin row shifts to x −30; with coins only it takes the diamond row's
	/// position.
	/// </summary>
	public void confirm(string title, int diamonds, int coins, System.Action cbOK = null, System.Action cbCancel = null, bool dontShowAgain = false) {
		confirm(title, cbOK, cbCancel, dontShowAgain);

		ResidentPrefabs.getInstance().CONFIRM_DIAMONDS_ROOT.SetActive(diamonds != 0);
		ResidentPrefabs.getInstance().CONFIRM_COINS_ROOT.SetActive(coins != 0);
		if (coins != 0 && diamonds != 0)
			ResidentPrefabs.getInstance().CONFIRM_COINS_ROOT.transform.localPosition = new Vector3(-30f, ResidentPrefabs.getInstance().CONFIRM_COINS_ROOT.transform.localPosition.y, ResidentPrefabs.getInstance().CONFIRM_COINS_ROOT.transform.localPosition.z);
		else if (coins != 0)
			ResidentPrefabs.getInstance().CONFIRM_COINS_ROOT.transform.localPosition = ResidentPrefabs.getInstance().CONFIRM_DIAMONDS_ROOT.transform.localPosition;

		ResidentPrefabs.getInstance().CONFIRM_DIAMONDS.text = diamonds.ToString();
		ResidentPrefabs.getInstance().CONFIRM_COINS.text = coins.ToString();
	}

	/// <summary>
	/// All confirm overloads end here. The toggle is reset to false each time. Callbacks and the
	/// CUSTOMIZE confirm type are set only when at least one callback is given; otherwise the
	/// previous callbacks and type stay in place.
	/// </summary>
	public void confirm(string title, System.Action cbOK = null, System.Action cbCancel = null, bool dontShowAgain = false) {
		ResidentPrefabs.getInstance().HUD_CONFIRM_DIALOG.SetActive(true);
		ResidentPrefabs.getInstance().CONFIRM_TITLE.text = title;

		ResidentPrefabs.getInstance().CONFIRM_OK.text = Locale.getString("CONFIRM_OK");
		ResidentPrefabs.getInstance().CONFIRM_CANCEL.text = Locale.getString("CONFIRM_CANCEL");
		ResidentPrefabs.getInstance().CONFIRM_DONT_CONFIRM.text = Locale.getString("DONT_PROMPT");

		ResidentPrefabs.getInstance ().CONFIRM_DIAMONDS_ROOT.SetActive (false);
		ResidentPrefabs.getInstance ().CONFIRM_COINS_ROOT.SetActive (false);

		ResidentPrefabs.getInstance ().CONFIRM_DONT_CONFIRM_ROOT.SetActive (dontShowAgain);
        ResidentPrefabs.getInstance ().CONFIRM_DONT_CONFIRM_TOGGLE.value = false;

		if (cbOK != null || cbCancel != null) {
			ConfirmCallbackOK = cbOK;
			ConfirmCallbackCancel = cbCancel;
			HUDListener.getInstance ().ConfirmType = HUDListener.ConfirmTypeE.CUSTOMIZE;
		}
	}

	public void confirm(System.Action cbOK = null, System.Action cbCancel = null, bool dontShowAgain = false) {
		confirm(Locale.getString("CONFIRM_TITLE"), cbOK, cbCancel, dontShowAgain);
	}
	/// <summary>
	/// Success reply is S|new diamond total, which overwrites the local count and all three diamond
	/// labels.
	/// </summary>
	public void onBuyDiamondsSucceeded(string response) {
		string[] segs = response.Split('|');
		if (segs[0] == "S") {
			int diamonds = System.Convert.ToInt32(segs[1]);
			GameDataSerializer.getInstance().setDataInventory("Diamonds", diamonds);
			ResidentPrefabs.getInstance().HUD_DIAMOND_NUMBER.text = diamonds.ToString();
			ResidentPrefabs.getInstance().PAYMENT_DIAMOND_CURRENT_NUM.text = diamonds.ToString();
			ResidentPrefabs.getInstance().DIAMOND2COIN_LABEL_DIAMONDS.text = diamonds.ToString();
			ScreenMessageMgr.getInstance().showMessageWithKey("ALERT_PURCHASE_SUCCEEDED");
			AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_SHOP_PAYMENT_SUCCEEDED);
			AudioPlayer.getInstance().playVoiceMisc(5);

			// Check if account is unbinded
			if (string.IsNullOrEmpty(GameDataSerializer.getInstance().UserBindingName) && CurrentScene != SCENE_CHALLENGE_PLAY) {
				alert(Locale.getString("ACCOUNT_BINDING_TIPS"), () => {
					if (CurrentScene == SCENE_LEADERBOARD)
						SceneEngine_LevelSelection.getInstance().onOpenAccountBind();
					else {
						ResidentPrefabs.getInstance().HUD_PAYMENT.SetActive(false);
						OpenAccountBindingOnStart = true;
						// Only the challenge and player selection scenes pass their engine as the
						// last scene; other scenes pass null.
						SceneEngine lastScene = null;
						if (CurrentScene == SCENE_CHALLENGE)
							lastScene = SceneEngine_ChallengeSelection.getInstance();
						if (CurrentScene == SCENE_PLAYER_SELECTION)
							lastScene = SceneEngine_PlayerSelection.getInstance();
						setLoadingContext(lastScene, Global.SCENE_LEADERBOARD);
						Application.LoadLevelAdditive(SCENE_LOADING);
					}
				}, true);
			}

			// Tiers are 0-based and price keys 1-based, so tier 0 reports "pay_dlr_1".
			if ((int)GameDataCenter.D["e_data_ana"] == 1 && (int)GameDataCenter.D["e_pay_track"] == 1) {
				double price = (double)GameDataCenter.D["pay_dlr_" + (1 + GooglePlay.LastTier)];
				Umeng.GA.Pay(price, Umeng.GA.PaySource.Source9, (double)GooglePlay.LastTier);
			}
		} else {
			alert("Buy diamonds failed! " + segs[1]);
		}
	}
	void testBuyDiamondsFailed(string error) {
		alert(error);
	}
	// A payment tier button (tier 0..5): the store of the platform the game runs on
	public void onClickBuyDiamonds(int tier) {
		// On non-iPhone platforms GooglePlay tracks its own purchasing flag. On iPhone the flag is
		// set and the input mask shown before the request to block repeat taps. The tier is passed
		// as the callback argument.
		if (Application.platform != RuntimePlatform.IPhonePlayer) {
			if (!GooglePlay.IsPurchasing)
				GooglePlay.PurchaseProduct(tier);
		} else if (!AppStore.IsPurchasing) {
			AppStore.IsPurchasing = true;
			ResidentPrefabs.getInstance().HUD_PAYMENT_MASK.SetActive(true);
			AppStore.BuyProduct(AppStore.PRODUCT_ID[tier], AppStore.CALLBACK_OBJ_NAME, AppStore.CALLBACK_FUNC_NAME, tier.ToString());
		}
	}
	/// <summary>
	/// Sends the tier to the test endpoint and handles the reply exactly like a real purchase.
	/// </summary>
	public void testBuyDiamonds(int tier) {
		WWWForm form = new WWWForm();
		form.AddField("userid", GameDataSerializer.getInstance().UserID);
		form.AddField("tier", tier);
		WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/test_iap.php", form, onBuyDiamondsSucceeded, testBuyDiamondsFailed);
	}
	public static Global getInstance() {
		return s_singleton;
	}
}
