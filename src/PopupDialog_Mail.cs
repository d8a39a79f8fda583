/*
 * Shows one mail item and carries out its action against the server. onOpen takes a string list
 * and a type code: 1 is a diamond reward, 2 is a notice whose text and reward are fetched from the
 * server, and 3 is a friend request or a reply to one. The fields set there (key, value, friend op
 * and id) are read later by the button handlers. Each handler posts a form and, on success,
 * broadcasts mail_bonus_acquired and closes the dialog. Server replies are pipe-separated strings
 * that begin with "S" on success.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupDialog_Mail : PopupDialog {
	
	public UILabel          LABEL_TITLE;
	public UILabel          LABEL_BUTTON;
	public UILabel          LABEL_CURRENCY;
	public UISprite         SPRITE_CURRENCY;
    public UILabel          LABEL_BUTTON_LEFT;
    public UILabel          LABEL_BUTTON_RIGHT;

    public GameObject       BUTTON_LEFT;
    public GameObject       BUTTON_RIGHT;
	
	public UIScrollView     SV_CONTENT;
	public MailViewListItem LIST_ITEM;
	
	/// <summary>
	/// values[0] from onOpen; sent as reward_key when claiming a reward.
	/// </summary>
	private string m_key;
	/// <summary>
	/// values[2] from onOpen; parsed as the notice id when claiming a reward.
	/// </summary>
	private string m_val;
	private int m_mailType;
    /// <summary>
    /// For friend mail, 0 is an incoming request awaiting an answer and 1 or 2 is a reply already
    /// made; taken from the text before '#' in values[1].
    /// </summary>
    private int m_friendOp;
    private int m_friendID;
	
	
	public override void onOpen (int param, object param2 = null)
	{
		base.onOpen (param, null);
		
		// Expects at least three entries: a key, a type-dependent field, and a value that is the
		// notice id or the text inserted into the description.
		List<string> values = param2 as List<string>;
		m_key = values[0];
		m_val = values[2];
		
		m_mailType = param;
		
		// Currency widgets start visible and the two extra buttons start hidden; each type branch
		// then adjusts them.
		LABEL_CURRENCY.gameObject.SetActive(true);
		SPRITE_CURRENCY.gameObject.SetActive(true);
        BUTTON_LEFT.SetActive(false);
        BUTTON_RIGHT.SetActive(false);

		if (m_mailType == 1) { // Event mail
			// param equals m_mailType here, so these keys always end in _1.
			LABEL_TITLE.text = Locale.getString("MAIL_EVENT_TITLE_" + param);
			setupContent(string.Format(Locale.getString("MAIL_EVENT_DESC_" + param), values[2]));
			LABEL_BUTTON.text = Locale.getString("MAIL_REWARD_ACQUIRE");
			LABEL_CURRENCY.text = values[1];
			SPRITE_CURRENCY.spriteName = "UI_Diamond";
		} else if (m_mailType == 2) { // Notice mail
            // Notice content comes from the server, so title and body stay unset until
            // onGetMailNoticeSucceeded fills them.
            WWWForm form = new WWWForm();
            form.AddField("userid", GameDataSerializer.getInstance().UserID);
            form.AddField("id", values[2]);
            form.AddField("locale", Locale.getLocaleCode());
            WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_get_mail_notice.php", form, onGetMailNoticeSucceeded, (err) => {
                Global.getInstance().alert(err, null, true, 0, 0, false);
            }, true);
		} else if (m_mailType == 3) { // Add Friend
            LABEL_CURRENCY.gameObject.SetActive(false);
            SPRITE_CURRENCY.gameObject.SetActive(false);
            LABEL_TITLE.text = Locale.getString("MAIL_EVENT_TITLE_3");
            // values[1] holds op#id; for example, "0#1234" gives op 0 and friend id 1234.
            string[] opArgs = values[1].Split(new char[]{'#'});
            m_friendOp = Convert.ToInt32(opArgs[0]);
            m_friendID = Convert.ToInt32(opArgs[1]);
            // For a pending request, the approve and ignore buttons are shown and the main button
            // becomes refuse.
            if (m_friendOp == 0) { // For agree or refuse
                LABEL_BUTTON_LEFT.text = Locale.getString("APPROVE");
                LABEL_BUTTON_RIGHT.text = Locale.getString("IGNORE");
                LABEL_BUTTON.text = Locale.getString("REFUSE");
                BUTTON_LEFT.SetActive(true);
                BUTTON_RIGHT.SetActive(true);
                setupContent(string.Format(Locale.getString("MAIL_EVENT_DESC_3_3"), values[2]));
            } else if (m_friendOp == 1) { // In the message, the applicant was confirmed.
                LABEL_BUTTON.text = Locale.getString("COMMON_OK");
                setupContent(string.Format(Locale.getString("MAIL_EVENT_DESC_3_1"), values[2]));
            } else if (m_friendOp == 2) { // In the message, the applicant is rejected.
                LABEL_BUTTON.text = Locale.getString("COMMON_OK");
                setupContent(string.Format(Locale.getString("MAIL_EVENT_DESC_3_2"), values[2]));
            }
        }
	}
	
	/// <summary>
	/// Main button: picks the endpoint, callback and form fields from the mail type. Any type other
	/// than 1 or 2 is treated as friend mail.
	/// </summary>
	public void onClickOK() {
		string op = string.Empty;
		Action<string> callback = null;
		WWWForm form = new WWWForm();
		form.AddField("userid", GameDataSerializer.getInstance().UserID);

		if (m_mailType == 1) {
			op = "api_accept_reward.php";
			callback = onRewardAcquireSucceed;
			form.AddField("notice_id", int.Parse(m_val));
			form.AddField("reward_key", m_key);
		} else if (m_mailType == 2) {
			op = "api_accept_notice_reward.php";
			callback = onNoticeRewardAcquireSucceed;
			form.AddField("notice_id", int.Parse(m_val));
			form.AddField("reward_key", m_key);
        } else {
            op = "api_friend_req.php";
            callback = onFriendReqSucceeded;
            form.AddField("friend_id", m_friendID);
            string nickName = GameDataSerializer.getInstance().Nickname;
            // A player without a nickname is sent as "Player" followed by the user id.
            form.AddField("nickname", string.IsNullOrEmpty(nickName) ? "Player" + GameDataSerializer.getInstance().UserID : nickName);
            // On a pending request the main button means refuse (op 2). On a reply it acknowledges
            // with op 4 and echoes the friend op as result.
            if (m_friendOp == 0) { // For refuse
                form.AddField("op", 2);
            } else { // 1 or 2, for reply for request (agree or refuse)
                form.AddField("op", 4);
                form.AddField("result", m_friendOp);
            }
		}

		WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/" + op, form, callback, (err) => {
			Global.getInstance().alert(err, null, true, 0, 0, false); 
		}, true);
	}
    // For approve friend request
    public void onClickApprove() {
        // Accepts the sender's request with op 1. Any response closes the dialog; only a request
        // error shows an alert.
        WWWForm form = new WWWForm();
        form.AddField("userid", GameDataSerializer.getInstance().UserID);
        form.AddField("friend_id", m_friendID);
        string nickName = GameDataSerializer.getInstance().Nickname;
        form.AddField("nickname", string.IsNullOrEmpty(nickName) ? "Player" + GameDataSerializer.getInstance().UserID : nickName);
        form.AddField("op", 1);
        WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_friend_req.php", form, (response) => {
            DialogMgr.getInstance().broadcastEvent("mail_bonus_acquired");
            DialogMgr.getInstance().popDialog();
        }, (err) => {
            Global.getInstance().alert(err, null, true, 0, 0, false); 
        }, true);
    }
    // For ignore friend request
    public void onClickIgnore() {
        // Same as approve but sends op 3.
        WWWForm form = new WWWForm();
        form.AddField("userid", GameDataSerializer.getInstance().UserID);
        form.AddField("friend_id", m_friendID);
        string nickName = GameDataSerializer.getInstance().Nickname;
        form.AddField("nickname", string.IsNullOrEmpty(nickName) ? "Player" + GameDataSerializer.getInstance().UserID : nickName);
        form.AddField("op", 3);
        WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_friend_req.php", form, (response) => {
            DialogMgr.getInstance().broadcastEvent("mail_bonus_acquired");
            DialogMgr.getInstance().popDialog();
        }, (err) => {
            Global.getInstance().alert(err, null, true, 0, 0, false); 
        }, true);
    }
	
	/// <summary>
	/// The reply carries the new diamond total, and the gain shown is that total minus the stored
	/// balance. For example, 150 returned and 100 stored shows 50, after which 150 replaces the
	/// stored value.
	/// </summary>
	private void onRewardAcquireSucceed(string response) {
		string[] str_args = response.Split(new char[]{'|'});
		if (str_args[0] == "S") {
			int current = int.Parse(str_args[1]);
			GameDataSerializer gds = GameDataSerializer.getInstance();
			int charge = current - gds.loadDataInventory("Diamonds");
			gds.setDataInventory("Diamonds", current);
			ScreenMessageMgr.getInstance().showMessage(string.Format(Locale.getString("MAIL_DIAMOND_ACQUIRE"), charge));
			AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_SHOP_PAYMENT_SUCCEEDED, false);
			DialogMgr.getInstance().broadcastEvent("mail_bonus_acquired");
			DialogMgr.getInstance().popDialog();
		} else {
			Global.getInstance().alert(str_args[1], null, true, 0, 0, false); 
		}
	}
	
	private void onNoticeRewardAcquireSucceed(string response) {
		string[] str_args = response.Split(new char[]{'|'});
		if (str_args[0] == "S") {
			int currentDiamonds = int.Parse(str_args[1]);
			int currentCoins = int.Parse(str_args[2]);
			GameDataSerializer gds = GameDataSerializer.getInstance();
			// Each currency is updated and announced only if it grew. The sound plays once if
			// either grew, and the dialog closes either way.
			int oldDiamonds = gds.loadDataInventory("Diamonds");
			int oldCoins = gds.loadDataInventory("Coins");
			if (currentDiamonds > oldDiamonds) {
				int chargeDiamond = currentDiamonds - oldDiamonds;
				gds.setDataInventory("Diamonds", currentDiamonds);
				ScreenMessageMgr.getInstance().showMessage(string.Format(Locale.getString("MAIL_DIAMOND_ACQUIRE"), chargeDiamond));
			}
			if (currentCoins > oldCoins) {
				int chargeCoin = currentCoins - oldCoins;
				gds.setDataInventory("Coins", currentCoins);
				ScreenMessageMgr.getInstance().showMessage(string.Format(Locale.getString("MAIL_COIN_ACQUIRE"), chargeCoin));
			}
			if (currentDiamonds > oldDiamonds || currentCoins > oldCoins) {
				AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_SHOP_PAYMENT_SUCCEEDED, false);
			}
			DialogMgr.getInstance().broadcastEvent("mail_bonus_acquired");
			DialogMgr.getInstance().popDialog();
		} else {
			Global.getInstance().alert(str_args[1], null, true, 0, 0, false); 
		}
	}
	
	/// <summary>
	/// Reply fields are title, body, diamond reward and coin reward. Diamonds take precedence if
	/// both are positive; with no reward the button becomes a plain OK and the currency widgets are
	/// hidden.
	/// </summary>
	private void onGetMailNoticeSucceeded(string response) {
		string[] args = response.Split(new char[]{'|'});
		if (args[0] == "S") {
			LABEL_TITLE.text = args[1];
			setupContent(args[2]);
			int rewardDiamond = Convert.ToInt32(args[3]);
			int rewardCoins = Convert.ToInt32(args[4]);
			if (rewardDiamond > 0) {
				LABEL_BUTTON.text = Locale.getString("MAIL_REWARD_ACQUIRE");
				LABEL_CURRENCY.gameObject.SetActive(true);
				SPRITE_CURRENCY.gameObject.SetActive(true);
				SPRITE_CURRENCY.spriteName = "UI_Diamond";
				LABEL_CURRENCY.text = args[3];
				AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_SHOP_PAYMENT_SUCCEEDED, false);
			} else if (rewardCoins > 0) {
				LABEL_BUTTON.text = Locale.getString("MAIL_REWARD_ACQUIRE");
				LABEL_CURRENCY.gameObject.SetActive(true);
				SPRITE_CURRENCY.gameObject.SetActive(true);
				SPRITE_CURRENCY.spriteName = "UI_Glod";
				LABEL_CURRENCY.text = args[4];
				AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_SHOP_PAYMENT_SUCCEEDED, false);
			} else {
				LABEL_BUTTON.text = Locale.getString("COMMON_OK");
				LABEL_CURRENCY.gameObject.SetActive(false);
				SPRITE_CURRENCY.gameObject.SetActive(false);
			}
		} else {
			Global.getInstance().alert(args[1], null, true, 0, 0, false); 
		}
	}
	
	/// <summary>
	/// Sets the grid cell to the label's height after the text changes, so the scroll view covers
	/// the whole message.
	/// </summary>
	private void setupContent(string content) {
		LIST_ITEM.CONTENT.text = content;
		SV_CONTENT.gameObject.GetComponent<UIGrid>().cellHeight = LIST_ITEM.CONTENT.height;
	}

    /// <summary>
    /// The response body is not read; reaching this callback counts as success.
    /// </summary>
    private void onFriendReqSucceeded(string response) {
        DialogMgr.getInstance().broadcastEvent("mail_bonus_acquired");
        DialogMgr.getInstance().popDialog();
    }
}
