/*
 * Sends every server request as a form POST in a coroutine and routes the reply. A network error
 * either resets the game or goes to onError; a reply starting "M|" is sent to every scene engine
 * as a maintenance notice; anything else goes to onOK. Requests marked exclusive are counted while
 * pending, and the indicator stays on until the last one ends.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Posts forms to the game server. Env GAME_SERVER_URL, when set, replaces the scheme and host of every URL.
/// </summary>
public class WWWMgr : MonoBehaviour
{
	private static WWWMgr s_singleton = null;
	/// <summary>
	/// This is the number of exclusive requests still waiting for a reply.
	/// </summary>
	private int m_exclusiveCount = 0;

	public string SessionId { get; set; }
	public bool IsExclusiveNow { get { return m_exclusiveCount > 0; } }
	public bool ResetGameOnError { get; set; }

	void Awake()
	{
		s_singleton = this;
	}

	public static WWWMgr getInstance()
	{
		return s_singleton;
	}

	public void baseRequest(string url, WWWForm form, System.Action<string> onOK, System.Action<string> onError, bool exclusive = false)
	{
		string server = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (!string.IsNullOrEmpty(server))
			url = server.TrimEnd('/') + new System.Uri(url).PathAndQuery;
		if (!string.IsNullOrEmpty(SessionId))
			form.AddField("sid", SessionId);
		StartCoroutine(request(url, form, onOK, onError, exclusive));
	}

	IEnumerator request(string url, WWWForm form, System.Action<string> onOK, System.Action<string> onError, bool exclusive)
	{
		if (exclusive) {
			m_exclusiveCount++;
			ResidentPrefabs.getInstance().EXCLUSIVE_OP_INDICATOR.SetActive(true);
		}
		WWW www = new WWW(url, form);
		yield return www;
		// The indicator goes off only when the count returns to zero, so overlapping exclusive
		// requests keep it on until the last one ends.
		if (exclusive && --m_exclusiveCount == 0)
			ResidentPrefabs.getInstance().EXCLUSIVE_OP_INDICATOR.SetActive(false);

		if (!string.IsNullOrEmpty(www.error)) {
			// ResetGameOnError takes precedence: when it is set, onError is never called.
			if (ResetGameOnError)
				Global.getInstance().alert(www.error, resetGame, true, 0, 0, true);
			else if (onError != null)
				onError(www.error);
		} else if (www.text.StartsWith("M|")) {
			// segs[1] is the first field and segs[2] an optional second one. Neither onOK nor
			// onError is called for this reply.
			string[] segs = www.text.Split('|');
			foreach (SceneEngine engine in Object.FindObjectsOfType<SceneEngine>())
				engine.onServerMaintenance(segs[1], segs.Length > 2 ? segs[2] : "");
		} else if (onOK != null) {
			onOK(www.text);
		}
	}

	// Back to the main menu to sign in again
	void resetGame()
	{
		DialogMgr.getInstance().popAllDialogs();
		Global.getInstance().setLoadingContext(Object.FindObjectOfType<SceneEngine>(), Global.SCENE_MAIN_MENU);
		// Loads the loading scene additively, with the current engine and the main menu set as the
		// loading context.
		Application.LoadLevelAdditive(Global.SCENE_LOADING);
	}
}
