/*
 * Scrolls a UITexture's UV rect by 0.1 per second in y, wrapping past 1 back into range.
 */
#region

using UnityEngine;

#endregion

public class ScrollingBG : MonoBehaviour
{
  private Rect m_uv;

  private void Start()
  {
    m_uv = gameObject.GetComponent<UITexture>().uvRect;
  }

  private void Update()
  {
    m_uv.y += 0.1f * Time.deltaTime;
    if (m_uv.y > 1f)
      m_uv.y--;
    gameObject.GetComponent<UITexture>().uvRect = m_uv;
  }
}
