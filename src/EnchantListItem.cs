/*
 * Forwards a click on an enchant entry to its owning PopupDialog_GearEnchant, which must be set
 * first. While the tutorial is active, it also broadcasts TUT_ENCHANT_ITEM_CLICKED, and setting
 * IAmTheFirst to true hands this entry's panel to the tutorial.
 */
using UnityEngine;

public class EnchantListItem : MonoBehaviour {

    public UILabel DESC;
    public GameObject SELECTED;
    public UIPanel TUTORIAL_BUTTON_ENCHANT;

    public PopupDialog_GearEnchant Owner { get; set; }

    public void onClick()
    {
        Owner.onClickItem(gameObject);

        if (TutorialMgr.getInstance().isActive()) {
            DialogMgr.getInstance().broadcastEvent(Events.TUT_ENCHANT_ITEM_CLICKED);
        }
    }

    public bool IAmTheFirst {
        set {
            if (value && TutorialMgr.getInstance().isActive()) {
                TutorialMgr.getInstance().PANEL_BUTTON_GEAR_ITEM = TUTORIAL_BUTTON_ENCHANT;
            }
        }
    }

}
