/*
 * Turns a consumable item into a tappable icon or button and reports its use. Setting ItemId picks
 * the sprite and applies it to whichever of ICON and BUTTON is present. onClick broadcasts a
 * per-item use event, then a removal event whose name depends on whether the object is the icon or
 * the button variant.
 */
using UnityEngine;

public class ConsumableListItem : MonoBehaviour
{
    /// <summary>
    /// Item ids; each also indexes ItemSpriteNames.
    /// </summary>
    private static class ItemIds
    {
        public const int Magnet = 0;
        public const int Slowdown = 1;
        public const int Rush = 2;
        public const int PowerStar = 3;
        public const int DoubleCoins = 4;
        public const int DoubleScore = 5;
        public const int Lightning = 6;
        public const int Fireball = 7;
    }

    [SerializeField]
    private UISprite ICON;
    [SerializeField]
    private UIButton BUTTON;

    /// <summary>
    /// Indexed by item id, so the order must match ItemIds.
    /// </summary>
    private static readonly string[] ItemSpriteNames = { "c3", "c4", "c1", "c2", "c6", "c5", "c7", "c8"};

    private int m_id;
    public int ItemId {
        get { return m_id; }
        set
        {
            m_id = value;
            // Values outside 0 to 7 throw before any sprite changes.
            string name = ItemSpriteNames[value];

            if(ICON!=null)
            {
                ICON.spriteName = name;
            }

            if (BUTTON != null)
            {
                BUTTON.normalSprite = name;
                BUTTON.hoverSprite = name;
                BUTTON.pressedSprite = name;
                // The button's sprite is always forced to 35 by 35.
                BUTTON.gameObject.GetComponent<UISprite>().width = 35;
                BUTTON.gameObject.GetComponent<UISprite>().height = 35;
            }
        }
    }

    public void onClick()
    {
        //no death not active
        if (GameDataCenter.getInstance().PlayerCurrentHP <= 0)
            return;

        // An id not listed here broadcasts no use event, but the removal event below still fires.
        if (m_id == ItemIds.Slowdown)
            DialogMgr.getInstance().broadcastEvent("consumable_item_slowdown_used");
        else if (m_id == ItemIds.Magnet)
            DialogMgr.getInstance().broadcastEvent("consumable_item_magnet_used");
        else if (m_id == ItemIds.Rush)
            DialogMgr.getInstance().broadcastEvent("consumable_item_rush_used");
        else if (m_id == ItemIds.PowerStar)
            DialogMgr.getInstance().broadcastEvent("consumable_item_powerstar_used");
        else if (m_id == ItemIds.DoubleCoins)
            DialogMgr.getInstance().broadcastEvent("consumable_item_double_coins_used");
        else if (m_id == ItemIds.DoubleScore)
            DialogMgr.getInstance().broadcastEvent("consumable_item_double_score_used");
        else if (m_id == ItemIds.Lightning)
            DialogMgr.getInstance().broadcastEvent("consumable_item_lightning_used");
        else if (m_id == ItemIds.Fireball)
            DialogMgr.getInstance().broadcastEvent("consumable_item_fireball_used");

        // Passes this object so the listener can remove this specific item or button.
        if ( ICON!=null )
            DialogMgr.getInstance().broadcastEvent("consumable_item_remove_one_item", gameObject);
        else
            DialogMgr.getInstance().broadcastEvent("consumable_item_remove_one_button", gameObject);

        ResidentPrefabs.getInstance().HUD_TUTORIAL_TIPS_CI.SetActive(false);
    }
}
