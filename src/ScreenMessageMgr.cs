/*
 * Queues on-screen toast messages and shows at most one new one every half second of real time,
 * each on the first hidden label in MESSAGES, which fades and hides itself when its alpha tween
 * ends.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class ScreenMessageMgr : MonoBehaviour
{
  List<string> m_pendingMessages = new List<string>();

  [SerializeField] private List<UILabel> MESSAGES;
  private float m_showMessageCD;
  private static ScreenMessageMgr s_singleton;

  public void showMessageWithKey(string key)
  {
    showMessage(Locale.getString(key));
  }

  public void showMessage(string message)
  {
    m_pendingMessages.Add(message);
  }

  public void clear()
  {
    for (var i = 0; i < MESSAGES.Count; i++)
      MESSAGES[i].gameObject.SetActive(false);
  }

  private void pushMessage(string message)
  {
    for (var i = 0; i < MESSAGES.Count; i++)
    {
      if (!MESSAGES[i].gameObject.activeSelf)
      {
        MESSAGES[i].text = message;

        var ta = MESSAGES[i].gameObject.GetComponent<TweenAlpha>();
        ta.ResetToBeginning();
        // The loop breaks right after this, so the captured i stays at this slot and the finished
        // callback hides this label.
        ta.SetOnFinished(
          delegate() { MESSAGES[i].gameObject.SetActive(false); }
        );
        ta.enabled = true;

        var tp = MESSAGES[i].gameObject.GetComponent<TweenPosition>();
        tp.ResetToBeginning();
        tp.enabled = true;
        MESSAGES[i].gameObject.SetActive(true);
        break;
      }
    }
  }

  void Update()
  {
    if (m_showMessageCD > 0f)
      m_showMessageCD -= RealTime.deltaTime;
    else
    {
      if (m_pendingMessages.Count > 0)
      {
        // If every label is still visible, pushMessage shows nothing and the message is still
        // removed.
        pushMessage(m_pendingMessages[0]);
        m_pendingMessages.RemoveAt(0);
        m_showMessageCD = 0.5f;
      }
    }
  }

  void Awake()
  {
    s_singleton = this;
  }

  public static ScreenMessageMgr getInstance()
  {
    return s_singleton;
  }
}
