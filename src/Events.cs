/// <summary>
/// Holds the string names passed to DialogMgr.addListener and broadcastEvent. The manager keys
/// listener lists by the string value, so a sender reaches a listener only when the values match,
/// whatever the constant names are. No two constants here share a value, so each one names its own
/// listener list.
/// </summary>
public class Events {
    
    public const string CHALLENGE_RESULT_SHOW_CHAR = "challenge_result_show_char";
    public const string CHALLENGE_RESULT_HIDE_CHAR = "challenge_result_hide_char";
    
    public const string FLAG_UPDATED  = "flag_updated";
    
    public const string ADS_HIDE       = "ads_hide";
    public const string ADS_REVIVE     = "ads_revive";
    public const string ADS_REWARD1     = "ads_reward1";
    public const string ADS_REWARD2     = "ads_reward2";
    public const string ADS_REWARD3     = "ads_reward3";
    public const string ADS_REWARD4     = "ads_reward4";
    public const string ADS_REWARD5     = "ads_reward5";
    
    public const string MAIL_BONUS_ACQUIRED = "mail_bonus_acquired";
    
    public const string NICKNAME_UPDATED  = "nickname_updated";
    
    public const string TUT_INTEREST_CHALLENGE_RESULT = "tut_interest_challenge_result";
    public const string TUT_INTEREST_LEVEL_UP         = "tut_interest_level_up";

    public const string TUT_SUITE_COMPLETE = "tut_suite_complete";
    public const string TUT_DIALOG_START = "tut_dialog_start";
    public const string TUT_DIALOG_END   = "tut_dialog_end";
       
    public const string TUT_CHAR_SEL_CLICKED = "tut_char_sel_clicked";
    public const string TUT_CHAR_SEL_BACK_CLICKED = "tut_char_sel_back_clicked";
    public const string TUT_GOTO_SHOP_CLICKED = "tut_goto_shop_clicked";
    public const string TUT_START_GAME_CLICKED = "tut_start_game_clicked";
    public const string TUT_GO_HOME_CLICKED = "tut_go_home_clicked";
    public const string TUT_RUSH_CLICKED = "tut_rush_clicked";
    public const string TUT_BUY_CONSUMABLE_CLICKED = "tut_buy_consumable_clicked";
    public const string TUT_ATTRIBS_CLICKED = "tut_attribs_clicked";
    public const string TUT_SKILL_UPGRADE_CLICKED = "tut_skill_upgrade_clicked";
    public const string TUT_ATTRIBS_BACK_CLICKED = "tut_attribs_back_clicked";
    public const string TUT_GEARS_CLICKED = "tut_gears_clicked";
    public const string TUT_GEAR1_CLICKED = "tut_gear1_clicked";
    public const string TUT_GEAR_SEL_CLICKED = "tut_gear_sel_clicked";
    public const string TUT_BAG_CLICKED = "tut_bag_clicked";
    public const string TUT_GEAR_IN_BAG_CLICKED = "tut_gear_in_bag_clicked";
    public const string TUT_GEMS_BUTTON_CLICKED = "tut_gems_button_clicked";
    public const string TUT_HOLE_CLICKED  = "tut_hole_clicked";
    public const string TUT_GEM_CLICKED = "tut_gem_clicked";
    public const string TUT_WASH_BUTTON_CLICKED  = "tut_wash_button_clicked";
    public const string TUT_WASH_CLICKED = "tut_wash_clicked";
    public const string TUT_FUSE_BUTTON_CLICKED  = "tut_fuse_button_clicked";
    public const string TUT_FUSE_AUTO_CLICKED  = "tut_fuse_auto_clicked";
    public const string TUT_FUSE_CLICKED = "tut_fuse_clicked";
    public const string TUT_ENCHANT_BUTTON_CLICKED  = "tut_enchant_button_clicked";
    /// <summary>
    /// EnchantListItem.onClick broadcasts this with no param, and only while the tutorial is
    /// active.
    /// </summary>
    public const string TUT_ENCHANT_ITEM_CLICKED = "tut_enchant_item_clicked";
    public const string TUT_ENCHANT_CLICKED = "tut_enchant_clicked";
    public const string TUT_DRILL_CLICKED = "tut_drill_clicked";
    /// <summary>
    /// The value's wording differs from the constant name; listeners match on the value alone.
    /// </summary>
    public const string TUT_GEMS_COMP_ON_SPECIAL_OP = "tut_comp_on_special_op";
    public const string TUT_GEMS_OPEN_COMP_LIST = "tut_gems_open_comp_list";
    public const string TUT_GEMS_COMP_GEM_SELECTED = "tut_gems_comp_gem_selected";
    public const string TUT_GEMS_COMP_COMPLETED = "tut_gems_comp_completed";
    public const string TUT_NICKNAME_UPDATED = "tut_nickname_updated";
    public const string TUT_ACCOUNT_CLICKED = "tut_account_clicked";

    public const string CAST_FIREBALL = "cast_fireball";

    public const string BOSS_CLEARED = "boss_cleared";
    public const string BOSS_WARNING = "boss_warning";
    public const string SHOW_CRITICAL_HIT_EFFECT = "show_critical_hit_effect";

    public const string ATTRIBS_REEVALUATE = "attribs_reevaluate";
    /// <summary>
    /// Here too the value is shorter than the name, and only the value matters to DialogMgr.
    /// </summary>
    public const string CHARACTER_SELECTION_LEAVE = "char_sel_leave";
    public const string ATTRIBUTE_LEVEL_UP = "attribute_level_up";

    /// <summary>
    /// ConsumableListPanel registers by literal strings rather than these constants, so changing a
    /// value here would cut the panel off from its event. The panel acts on this one only in the
    /// Shop scene, with a param that Convert.ToInt32 accepts.
    /// </summary>
    public const string CONSUMABLE_ITEM_ADD_ONE_ITEM = "consumable_item_add_one_item";
    /// <summary>
    /// Handled only in the Play scene; the param must be the list entry's own GameObject.
    /// </summary>
    public const string CONSUMABLE_ITEM_REMOVE_ONE_ITEM = "consumable_item_remove_one_item";
    /// <summary>
    /// Not one of the five names ConsumableListPanel registers for.
    /// </summary>
    public const string CONSUMABLE_ITEM_REMOVE_ONE_BUTTON = "consumable_item_remove_one_button";
    /// <summary>
    /// Makes the panel clear and rebuild its whole list; any param is ignored.
    /// </summary>
    public const string CONSUMABLE_ITEM_ADD_ITEMS = "consumable_item_add_items";
    public const string CONSUMABLE_ITEM_REMOVE_ITEMS = "consumable_item_remove_items";
    /// <summary>
    /// The param is compared with "shop_mode", and any other value selects the play layout.
    /// </summary>
    public const string CONSUMABLE_ITEM_PANEL_CHANGE_MODE = "consumable_item_panel_change_mode";

    /// <summary>
    /// These eight follow the same kinds, in the same order, as the loops in
    /// ConsumableListPanel.addItems.
    /// </summary>
    public const string CONSUMABLE_ITEM_SLOWDOWN_USED = "consumable_item_slowdown_used";
    public const string CONSUMABLE_ITEM_MAGNET_USED = "consumable_item_magnet_used";
    public const string CONSUMABLE_ITEM_RUSH_USED = "consumable_item_rush_used";
    public const string CONSUMABLE_ITEM_POWERSTAR_USED = "consumable_item_powerstar_used";
    public const string CONSUMABLE_ITEM_DOUBLE_COINS_USED = "consumable_item_double_coins_used";
    public const string CONSUMABLE_ITEM_DOUBLE_SCORE_USED = "consumable_item_double_score_used";
    public const string CONSUMABLE_ITEM_LIGHTNING_USED = "consumable_item_lightning_used";
    public const string CONSUMABLE_ITEM_FIREBALL_USED = "consumable_item_fireball_used";

    public const string GEAR_SELECT_TO_EQUIP_COMPLETE = "gear_sel_equip_complete";
    public const string GEAR_SELECT_TO_EQUIP_DATA_COMPLETE = "gear_sel_equip_data_complete";
    public const string GEAR_TAKEOFF_COMPLETE = "gear_takeoff_complete";
    public const string GEAR_WASH_COMPLETE = "gear_wash_complete";
    public const string GEAR_WASH_WEARING_COMPLETE = "gear_wash_wearing_complete";
    public const string GEAR_ENCHANT_WEARING_COMPLETE = "gear_enchant_wearing_complete";
    public const string GEAR_FUSE_SELECTION_COMPLETE = "gear_fuse_sel_complete";
    public const string GEAR_FUSE_WEARING_COMPLETE = "gear_fuse_wearing_complete";
    public const string GEAR_DRILL_COMPLETE = "gear_drill_complete";
    public const string GEAR_DRILL_WEARING_COMPLETE = "gear_drill_wearing_complete";
    public const string GEM_INLAY_COMPLETE = "gem_inlay_complete";
    public const string GEM_INLAY_WEARING_COMPLETE = "gem_inlay_wearing_complete";
    public const string GEM_TEARDOWN_WEARING_COMPLETE = "gem_teardown_wearing_complete";
    public const string GEM_COMPOSITION_SEL_COMPLETE = "gem_comp_sel_complete";
    public const string BAG_RELOAD = "bag_reload";

    public const string EXP_ADDING = "exp_adding";

    public const string DIAMDONS_PAYMENT_COMPLETE = "diamonds_payment_complete";
    public const string COINS_EXCHANGE_COMPLETE = "coins_exchange_complete";
}
