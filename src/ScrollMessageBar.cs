/*
 * Scrolls a label leftward at 50 units per second, restarting from HALF_SIZE once it has fully
 * passed -HALF_SIZE.
 */
#region

using UnityEngine;

#endregion

public class ScrollMessageBar : MonoBehaviour
{
  private UILabel m_label;
  private float m_leftPos;

  private float SPEED_FACTOR = 50;
  public float HALF_SIZE = 200;

  #region Public Fields

  public void setMessage(string msg)
  {
    m_label.text = msg;
    m_leftPos = HALF_SIZE;
  }

  #endregion

  #region Protocol

  private void Awake()
  {
    m_label = gameObject.GetComponent<UILabel>();
    m_leftPos = HALF_SIZE;
  }

  private void Start()
  {
  }

  private void Update()
  {
    m_leftPos -= Time.deltaTime * SPEED_FACTOR;
    transform.localPosition = new Vector3(m_leftPos,
      transform.localPosition.y,
      transform.localPosition.z);
    // With HALF_SIZE 200 and lineWidth 300, the text restarts at 200 once its left edge drops
    // below -500.
    if (m_leftPos + m_label.lineWidth < -HALF_SIZE)
      m_leftPos = HALF_SIZE;
  }

  #endregion
}
