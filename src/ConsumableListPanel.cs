/*
 * Keeps a scrollable NGUI grid of consumable entries in step with events sent through DialogMgr.
 * Awake registers the panel for five event names and OnDestroy unregisters it. handleEvent routes
 * each event to one of four actions: a layout switch, a single add (Shop scene only), a single
 * removal (Play scene only) or a full rebuild. Every add and remove path ends by repositioning the
 * grid, resetting its scroll view and rewriting the count label from the static m_items list. A
 * rebuild turns the eight values GameDataSerializer.L returns into item ids and stops once the
 * total reaches the value AttributeManager.FA(9) returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsumableListPanel : MonoBehaviour, DialogMgr.EventListener {

    public enum Scene
    {
        Shop,
        Play
    }

    /// <summary>
    /// Gates handleEvent: single-item adds are accepted only in Shop, and single-item removals only
    /// in Play.
    /// </summary>
    public Scene CurScene { get; set; }

    [SerializeField]
    private UIGrid GRID;

    [SerializeField]
    private Transform HUD_CONSUMABLE_LIST_ITEM;

    [SerializeField]
    private UIPanel SCROLLVIEW;

    [SerializeField]
    private UISprite BG;

    [SerializeField]
	private UILabel LABEL_COUNT;

    private static Dictionary<string, int> gv;

    public void handleEvent(string eventName, object param)
    {
        switch (eventName)
        {
            case "consumable_item_panel_change_mode":
                {
                    // Any value other than the exact string "shop_mode", including a null or
                    // non-string param, falls through to the play layout.
                    string mode = param as string;
                    if (mode == "shop_mode")
                    {
                        transform.localPosition = Vector3.zero;
                        BG.width = 373;
                        // baseClipRegion hands back a Vector4 copy, so it is read, edited and
                        // assigned back; editing the copy alone would leave the panel unchanged.
                        // In NGUI z is the clip width, so this layout pairs a 364-wide clip with
                        // the 373-wide background.
                        Vector4 range = SCROLLVIEW.baseClipRegion;
                        range.x = 0.0f;
                        range.z = 364.0f;
                        SCROLLVIEW.baseClipRegion = range;
                        LABEL_COUNT.gameObject.SetActive(true);
                    }
                    else
                    {
                        // Play layout: offsets the panel, narrows the background to 323 and the
                        // clip to 325, and hides the count label.
                        transform.localPosition = new Vector3(43, -103, 0);
                        BG.width = 323;
                        Vector4 range = SCROLLVIEW.baseClipRegion;
                        range.x = 0.0f;
                        range.z = 325.0f;
                        SCROLLVIEW.baseClipRegion = range;
                        LABEL_COUNT.gameObject.SetActive(false);
                    }
                }
                break;
            case "consumable_item_add_one_item":
                {
                    if (CurScene == Scene.Shop)
                    {
                        // A param that Convert.ToInt32 cannot convert throws here, before any
                        // entry is created.
                        int itemId = System.Convert.ToInt32(param);
                        addItem(itemId);
                    }
                }
                break;
            case "consumable_item_remove_one_item":
                {
                    if (CurScene == Scene.Play)
                    {
                        // The param must be the entry's own GameObject; anything else becomes null
                        // through the as cast.
                        removeItem(param as GameObject);
                    }
                }
                break;
            case "consumable_item_add_items":
                {
                    // Clears and rebuilds the whole list from stored data instead of appending to
                    // it.
                    updateItems();
                }
                break;
            case "consumable_item_remove_items":
                {
                }
                break;
        }
    }

    void Awake()
    {
        // DialogMgr's Awake must already have run, because getInstance returns null until then and
        // these calls would throw.
        DialogMgr.getInstance().addListener("consumable_item_add_one_item", this);
        DialogMgr.getInstance().addListener("consumable_item_remove_one_item", this);
        DialogMgr.getInstance().addListener("consumable_item_add_items", this);
        DialogMgr.getInstance().addListener("consumable_item_remove_items", this);
        DialogMgr.getInstance().addListener("consumable_item_panel_change_mode", this);
    }

    void OnDestroy()
    {
        DialogMgr dm = DialogMgr.getInstance();
        // The manager can already be gone during teardown, in which case unregistering is skipped.
        if (dm == null) return;
        dm.removeListener("consumable_item_add_one_item", this);
        dm.removeListener("consumable_item_remove_one_item", this);
        dm.removeListener("consumable_item_add_items", this);
        dm.removeListener("consumable_item_remove_items", this);
        dm.removeListener("consumable_item_panel_change_mode", this);
    }

    /// <summary>
    /// No cap is checked here, so the limit that addItems applies does not bound this path.
    /// </summary>
    public void addItem(int itemId)
    {
        GameObject item = NGUITools.AddChild(GRID.gameObject, HUD_CONSUMABLE_LIST_ITEM.gameObject);
        m_items.Add(item);

        // The UIScrollView is fetched from the grid's own GameObject, so that object must carry
        // one.
        GRID.Reposition();
        GRID.gameObject.GetComponent<UIScrollView>().ResetPosition();

        ConsumableListItem itemComponent = item.GetComponent<ConsumableListItem>();
        itemComponent.ItemId = itemId;

        setupCountText();
    }

    public void updateItems()
    {
        // Clearing first keeps a rebuild from duplicating entries; removeItems also writes the
        // label, which is rewritten again below.
        removeItems();

        List<int> itemIds = new List<int>();
        addItems(itemIds);

        // All entries are created before a single Reposition, rather than one layout pass per
        // entry as in addItem.
        for (int i = 0; i < itemIds.Count; i++)
        {
            GameObject item = NGUITools.AddChild(GRID.gameObject, HUD_CONSUMABLE_LIST_ITEM.gameObject);
            m_items.Add(item);

            ConsumableListItem itemComponent = item.GetComponent<ConsumableListItem>();
            itemComponent.ItemId = itemIds[i];
        }

        GRID.Reposition();
        GRID.gameObject.GetComponent<UIScrollView>().ResetPosition();

        setupCountText();
    }

    public void removeItem(GameObject go)
    {
        // Only the first list slot holding go is removed, and go is destroyed whether or not it
        // was found.
        for (int i = 0; i < m_items.Count; ++i)
        {
            if (go == m_items[i])
            {
                m_items.RemoveAt(i);
                break;
            }
        }

        NGUITools.Destroy(go);

        GRID.Reposition();
        GRID.gameObject.GetComponent<UIScrollView>().ResetPosition();

        setupCountText();
    }

    public void removeItems()
    {
        // Every entry is destroyed before the list is cleared, so none stays in the grid.
        foreach (GameObject item in m_items) {
            NGUITools.Destroy(item);
        }

        m_items.Clear();

        GRID.Reposition();
        GRID.gameObject.GetComponent<UIScrollView>().ResetPosition();

        setupCountText();
    }

    void setupCountText()
    {
        // Example: when FA(9) returns 6, the second value becomes 4 followed by a colored +2,
        // matching the cap of 6 used in addItems; for any other value it is just 4. [-] ends the
        // NGUI color.
        string maxnum = "4";
        int numLevel_next = (int)AttributeManager.FA(9);
        if (numLevel_next == 6)
        {
            maxnum += "[41ccff]+2[-]";
        }
        // {0} receives the live entry count and {1} the max text; the leading NGUI color tag
        // colors the whole line.
        LABEL_COUNT.text = "[5c3f21]" + string.Format(Locale.getString("CONSUMABLE_OWN_COUNT"), m_items.Count, maxnum);
    }

    /// <summary>
    /// Kinds are added in a fixed order, slowdown first and fireball last, so later kinds are the
    /// ones dropped at the cap. Example: with a cap of 6, 3 slowdown and 5 magnet give 3 slowdown
    /// and 3 magnet entries, and the rush and later loops never run.
    /// </summary>
    private void addItems(List<int> items)
    {
        // A value of zero or below makes its loop run zero times.
        int num_slowdown = GameDataSerializer.L("SlowdownItems");
        int num_magnet = GameDataSerializer.L("Magnet");
        int num_rush = GameDataSerializer.L("Rush");
        int num_powerstar = GameDataSerializer.L("PowerStar");
        int num_coins2x = GameDataSerializer.L("DoubleCoins");
        int num_points2x = GameDataSerializer.L("DoublePoints");
        int num_lightning = GameDataSerializer.L("Lightning");
        int num_fireball = GameDataSerializer.L("Fireball");

        for (int i = 0; i < num_slowdown; ++i)
        {
            if (!addItem(items, SceneEngine_Play.EFFECT_SLOWDOWN))
                return;
        }

        for (int i = 0; i < num_magnet; ++i)
        {
            if (!addItem(items, SceneEngine_Play.EFFECT_MAGNET))
                return;
        }

        for (int i = 0; i < num_rush; ++i)
        {
            if (!addItem(items, SceneEngine_Play.EFFECT_RUSH))
                return;
        }

        for (int i = 0; i < num_powerstar; ++i)
        {
            if (!addItem(items, SceneEngine_Play.EFFECT_POWER_STAR))
                return;
        }

        for (int i = 0; i < num_coins2x; ++i)
        {
            if (!addItem(items, SceneEngine_Play.EFFECT_DOUBLE_COINS))
                return;
        }

        for (int i = 0; i < num_points2x; ++i)
        {
            if (!addItem(items, SceneEngine_Play.EFFECT_DOUBLE_SCORE))
                return;
        }

        for (int i = 0; i < num_lightning; ++i)
        {
            if (!addItem(items, SceneEngine_Play.EFFECT_LIGHTNING))
                return;
        }

        for (int i = 0; i < num_fireball; ++i)
        {
            if (!addItem(items, SceneEngine_Play.EFFECT_FIREBALL))
                return;
        }
    }

    /// <summary>
    /// The id is added before the check, so the entry that reaches the cap is kept and only the
    /// loop stops. With a cap of 0 or less, the first entry still gets in.
    /// </summary>
    private bool addItem(List<int> items, int id)
    {
        items.Add(id);

        return items.Count < AttributeManager.FA(9);
    }

    /// <summary>
    /// Because the list is static, every ConsumableListPanel instance shares it and it outlives any
    /// single panel.
    /// </summary>
    private static List<GameObject> m_items = new List<GameObject>();
}
