// Stands in for NGUI (Tasharen Entertainment): widgets, layout, NGUITools, RealTime.
using UnityEngine;

public class UIRect : MonoBehaviour
{
	[SerializeField] protected float m_alpha = 1f;
	public virtual float alpha { get { return m_alpha; } set { m_alpha = value; } }
	public Transform cachedTransform { get { return transform; } }

	// The nearest UIRect above this one in the hierarchy.
	public UIRect parent
	{
		get {
			for (Transform t = transform.parent; t != null; t = t.parent) {
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) return r;
			}
			return null;
		}
	}
}

public class UIWidget : UIRect
{
	public int width = 100;
	public int height = 100;
	public Color color = Color.white;
	public override float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
	public int lineWidth { get { return width; } set { width = value; } }
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UIPanel : UIRect
{
	public int depth;
	public Vector4 baseClipRegion;
}

public class UIFont : MonoBehaviour
{
}

// Sprite names per state; the normal one is shown on the button's sprite at once.
public class UIButton : MonoBehaviour
{
	[SerializeField] string m_normal;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	public string normalSprite
	{
		get { return m_normal; }
		set {
			m_normal = value;
			UISprite s = GetComponent<UISprite>();
			if (s != null) s.spriteName = value;
		}
	}
}

public class UIToggle : MonoBehaviour
{
	public bool value;
}

public class UIInput : MonoBehaviour
{
	public string value = "";
}

public class UIScrollView : MonoBehaviour
{
	Vector3 m_start;
	bool m_hasStart;

	void Awake() { m_start = transform.localPosition; m_hasStart = true; }

	// Scrolls back to where the view started.
	public void ResetPosition()
	{
		if (m_hasStart) transform.localPosition = m_start;
		else Awake();
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;

	// Lays the active children out in one column, in child order, from the grid's origin.
	public void Reposition()
	{
		int y = 0;
		for (int i = 0; i < transform.childCount; ++i) {
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) t.localPosition = new Vector3(0f, -cellHeight * y++, t.localPosition.z);
		}
	}
}

public static class NGUITools
{
	// Instantiates the prefab as an active child of parent, at the parent's origin.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		if (parent != null) {
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		go.SetActive(true);
		return go;
	}

	// Detaches a game object at once (so a grid stops counting it) and destroys it.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}
}

// Frame time on the real (unscaled) clock.
public class RealTime : MonoBehaviour
{
	static RealTime s_inst;
	static float s_last, s_delta;

	public static float deltaTime
	{
		get {
			if (s_inst == null) {
				s_last = Time.realtimeSinceStartup;
				s_inst = new GameObject("_RealTime").AddComponent<RealTime>();
			}
			return s_delta;
		}
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		s_delta = Mathf.Clamp01(now - s_last);
		s_last = now;
	}
}
