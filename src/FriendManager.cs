/*
 * Searches for another player by id or nickname and sends a friend request to the player found. It
 * is a MonoBehaviour singleton: Awake registers the instance, and getInstance returns null until
 * then. onSearch checks the typed key, posts it, fills the friend HUD from the '|'-separated reply
 * and stores the found id in m_friendId. onAddFriend sends that stored id, so a successful search
 * has to come first; without one it sends the default 0 or the id from an earlier search.
 */
using UnityEngine;
using System;

public class FriendManager : MonoBehaviour
{
	private static FriendManager s_singleton = null;
	private int m_friendId;
	
	private void Awake()
	{
		s_singleton = this;
	}

	public void init ()
	{
	
	}
	
	public void onSearch()
	{
		string key = ResidentPrefabs.getInstance().HUD_FRIEND_INPUT_NAME.value;
		
		// Keys shorter than three characters are rejected before any request is sent.
		if (key.Length < 3)
		{
			Global.getInstance().forceAlertWithKey("ACCOUNT_BINDING_NICKNAME_LENGTH_TIPS");
			return;
		}
		
		// The key is compared with both the player's own id and nickname, so neither can find the
		// player themselves.
		if (key == GameDataSerializer.getInstance().UserID 
			|| key == GameDataSerializer.getInstance().Nickname)
		{
			Global.getInstance().forceAlertWithKey("FRIEND_SEARCH_CANT_FIND_MYSELF");
			return;
		}
		
		WWWForm formData = new WWWForm(); 
		formData.AddField("userid", GameDataSerializer.getInstance().UserID);
		formData.AddField("key", key);
		
		System.Action<string> okHandler = delegate(string response)
		{
			// Reply tokens: [0] status, [1] friend id, [2] friend nickname.
			string[] tokens = response.Split('|');
			
			if (tokens[0] == "S")
			{
				ResidentPrefabs.getInstance().HUD_FRIEND_BUTTON_ADD.SetActive(true);
				ResidentPrefabs.getInstance().HUD_FRIEND_ID.text = "ID";
				ResidentPrefabs.getInstance().HUD_FRIEND_ID_VALUE.text = tokens[1];
				
				ResidentPrefabs.getInstance().HUD_FRIEND_NAME.text = Locale.getString("ACCOUNT_BINDING_NICKNAME");
				ResidentPrefabs.getInstance().HUD_FRIEND_NAME_VALUE.text = tokens[2];
				
				// onAddFriend reads this id; the Add button is shown only after it is set.
				m_friendId = System.Convert.ToInt32(tokens[1]);
			}
			else
			{
				ResidentPrefabs.getInstance().HUD_FRIEND_BUTTON_ADD.SetActive(false);
				Global.getInstance().alertWithKey("FRIEND_SEARCH_FAILED");
			}
		};
		
		System.Action<string> errHandler = delegate(string err)
		{
			Global.getInstance().alert(err);
		};
		
		WWWMgr.getInstance().baseRequest(
			"http://203.0.113.10/ff/api_friend_search.php", 
			formData, okHandler, errHandler, true);
	}
	
	public void onAddFriend()
	{
		string myName = GameDataSerializer.getInstance().Nickname;
		
		WWWForm formData = new WWWForm(); 
		formData.AddField("userid", GameDataSerializer.getInstance().UserID);
		formData.AddField("friend_id", m_friendId);
		// An empty or null nickname is replaced by "Player" followed by the user id.
		formData.AddField("nickname", string.IsNullOrEmpty(myName) ? "Player" + GameDataSerializer.getInstance().UserID : myName);
		formData.AddField("op", (int)FriendOperation.AddFriend);
		
		System.Action<string> okHandler = delegate(string response)
		{
			// Any reply other than exactly "S" is reported as already added. The Add button is
			// hidden in both cases, so another request needs a new search.
			if (response == "S")
			{
				Global.getInstance().alertWithKey("FRIEND_SERACH_REQ_DELIVERED");
			}
			else
			{
				Global.getInstance().alertWithKey("FRIEND_SEARCH_FRIEND_ALREAY_ADDED");
			}
			
			ResidentPrefabs.getInstance().HUD_FRIEND_BUTTON_ADD.SetActive(false);
		};
		
		System.Action<string> errHandler = delegate(string err)
		{
			Global.getInstance().alert(err);
		};
		
		WWWMgr.getInstance().baseRequest(
			"http://203.0.113.10/ff/api_friend_req.php", 
			formData, okHandler, errHandler, true);
	}
	
	public static FriendManager getInstance()
	{
		return s_singleton;
	}
}
