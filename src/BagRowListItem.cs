/*
 * Draws one row of four bag cells and handles taps on them, including buying the next bag cell.
 * setItems stores the row number, draws each slot with setItem and keeps the slot instances in
 * m_inst, which onClickItem reads to choose between buying a cell and opening a detail dialog. A
 * cell's bag position is row*4 plus its slot, compared against the inventory's CellCount to tell
 * owned, buyable and locked cells apart. Textures retained while drawing are recorded in m_keys
 * and released in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class BagRowListItem : MonoBehaviour
{
    /// <summary>
    /// Endpoint posted to by onRequest; its reply is parsed by buyCellSucceeded.
    /// </summary>
    private const string API_BUY_BAG_CELL = "http://203.0.113.10/ff/api_buy_bag_cell.php";
    /// <summary>
    /// Frame used for any cell the player owns that holds no item, and as the root frame of the
    /// buyable cell.
    /// </summary>
    private const string FRAME_SPRITE_NAME_EMPTY = "gear_frame_empty";
    /// <summary>
    /// Overlay frame marking the single cell that can be bought next.
    /// </summary>
    private const string FRAME_SPRITE_NAME_NEW_CELL = "gear_gem_open";

    public UISprite ROOT_FRAME1;
    public UISprite ROOT_FRAME2;
    public UISprite ROOT_FRAME3;
    public UISprite ROOT_FRAME4;

    public UISprite FRAME1;
    public UISprite FRAME2;
    public UISprite FRAME3;
    public UISprite FRAME4;

    public UITexture ITEM1;
    public UITexture ITEM2;
    public UITexture ITEM3;
    public UITexture ITEM4;

    public UILabel NAME1;
    public UILabel NAME2;
    public UILabel NAME3;
    public UILabel NAME4;

    /// <summary>
    /// Each gem list needs at least four entries for gear cells, because setItem reads indexes 0 to
    /// 3.
    /// </summary>
    public List<UITexture> GEMS1;
    public List<UITexture> GEMS2;
    public List<UITexture> GEMS3;
    public List<UITexture> GEMS4;
    
    public UILabel FUSE_LEVEL1;

    public GameObject ENCHANT_FRAME1;
    public UILabel MAGIC_TIMES1;

    public UILabel FUSE_LEVEL2;

    public GameObject ENCHANT_FRAME2;
    public UILabel MAGIC_TIMES2;

    public UILabel FUSE_LEVEL3;

    public GameObject ENCHANT_FRAME3;
    public UILabel MAGIC_TIMES3;

    public UILabel FUSE_LEVEL4;

    public GameObject ENCHANT_FRAME4;
    public UILabel MAGIC_TIMES4;

    public UIPanel TUTORIAL_PANEL_GEAR;

    /// <summary>
    /// Slot instances for the current row; a null entry means the slot has no item, which
    /// onClickItem treats as a possible purchase.
    /// </summary>
    private SpecialInstance[] m_inst = new SpecialInstance[4];
    /// <summary>
    /// Texture keys retained while drawing, released in OnDestroy.
    /// </summary>
    private List<string> m_keys = new List<string>();

    private int m_row;

    void onRequest()
    {
        WWWForm form = new WWWForm();
        form.AddField("userid", GameDataSerializer.getInstance().UserID);

        WWWMgr.getInstance().baseRequest(API_BUY_BAG_CELL,
                                         form,
                                         buyCellSucceeded,
                                         (error) => {
                                            Global.getInstance().alert(error);
                                         });
    }

    public void onClickItem(GameObject go)
    {
        // The tapped object's name is parsed as the slot number, so slot objects must be named 0
        // to 3.
        int localIndex = System.Convert.ToInt32(go.name);
        // Position in the whole bag: row 2, slot 3 gives 2*4+3 = 11.
        int index = m_row*4 + localIndex;

        if (m_inst[localIndex] == null) {
            // buy cell
            
            // check count
            if (index == Inventory.getInstance().CellCount) {
                // Reached only for the first unowned cell; taps on owned empty cells or on cells
                // further out do nothing.
                int coins = GameDataSerializer.L("Coins");
                int cellPrice = (int)GameDataCenter.D["b_c_c"];

                // check coin count
                if (coins < cellPrice) {

                    // Not enough coins, so the player is sent to convert diamonds instead of
                    // buying.
                    Global.getInstance().openDiamonds2CoinsDialog();

                } else {
                    // do buy
                    if (PlayerPrefs.GetInt("buy_bag_cell_prompt", 1) == 1) {
                        // The preference defaults to 1, so the confirmation shows until the player
                        // ticks don't-show-again; the action is set before confirm so that choice
                        // is saved.
                        Global.getInstance().setConfirmDontShowAgainAction((dontShow) => {
                            if (dontShow)
                                PlayerPrefs.SetInt("buy_bag_cell_prompt", 0);
                            else
                                PlayerPrefs.SetInt("buy_bag_cell_prompt", 1);
                        });

                        // The request is sent only if the player accepts the dialog.
                        Global.getInstance().confirm(0, cellPrice,
                                                     () => {
                                                     onRequest();
                                                     });
                    } else
                        onRequest();
                }
            }

        } else {
            JsonData inst = m_inst[localIndex].m_data;
            // Type 1 items open the SpecialOP dialog with their gid and bag index; any other type
            // is treated as gear.
            int type = (int)inst["type"];
            if (type == 1) {
                PopupDialog_SpecialOP dialog = DialogMgr.getInstance().pushDialog("SpecialOP") as PopupDialog_SpecialOP;
                dialog.Id = (int)inst["gid"];
                dialog.Index = m_inst[localIndex].m_index;

            } else {
                PopupDialog_GearDetail dialog = DialogMgr.getInstance().pushDialog("GearDetail") as PopupDialog_GearDetail;
                dialog.Gear = m_inst[localIndex];
                dialog.IsWearing = false;
            }

            // Only the first slot of the first row advances the tutorial.
            if (TutorialMgr.getInstance().isActive() && m_row == 0 && localIndex == 0) {
                // tutorial: your gear in bag in clicked
                DialogMgr.getInstance().broadcastEvent("tut_gear_in_bag_clicked");                
            }
        }
    }

    public void setItems(int row, SpecialInstance inst1, SpecialInstance inst2=null, SpecialInstance inst3=null, SpecialInstance inst4=null)
    {
        // Set before drawing, because setItem derives each cell's bag position from m_row.
        m_row = row;

        setItem(0, ROOT_FRAME1, FRAME1, ITEM1, NAME1, inst1==null?null:inst1.m_data, ENCHANT_FRAME1, MAGIC_TIMES1, FUSE_LEVEL1);
        setItem(1, ROOT_FRAME2, FRAME2, ITEM2, NAME2, inst2==null?null:inst2.m_data, ENCHANT_FRAME2, MAGIC_TIMES2, FUSE_LEVEL2);
        setItem(2, ROOT_FRAME3, FRAME3, ITEM3, NAME3, inst3==null?null:inst3.m_data, ENCHANT_FRAME3, MAGIC_TIMES3, FUSE_LEVEL3);
        setItem(3, ROOT_FRAME4, FRAME4, ITEM4, NAME4, inst4==null?null:inst4.m_data, ENCHANT_FRAME4, MAGIC_TIMES4, FUSE_LEVEL4);

        m_inst[0] = inst1;
        m_inst[1] = inst2;
        m_inst[2] = inst3;
        m_inst[3] = inst4;

        // Registers the first row's panel as the tutorial's bag gear button.
        if (TutorialMgr.getInstance().isActive() && row == 0) {
            TutorialMgr.getInstance().PANEL_BUTTON_BAG_GEAR = TUTORIAL_PANEL_GEAR;
        }
    }
    
    void buyCellSucceeded(string response)
    {
        // A reply whose first field is S means success; otherwise the second field is shown as the
        // error message.
        string[] parts = response.Split('|');
        if (parts[0] == "S") {
            // CellCount grows before bag_reload is broadcast, so rebuilt rows draw the new cell as
            // owned and the next one as buyable.
            Inventory.getInstance().CellCount += 1;
            DialogMgr.getInstance().broadcastEvent("bag_reload", "scrollToBottom");
            // Deducts the price locally, using the same value onClickItem checked against the coin
            // count.
            GameDataSerializer.UC(-(int)GameDataCenter.D["b_c_c"]);

            AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_SHOP_PAYMENT_SUCCEEDED);
            ScreenMessageMgr.getInstance().showMessageWithKey("BAG_CELL_BUY_SUCCEEDED");
        } else {
            Global.getInstance().alert(parts[1]);
        }
    }
    
    void setItem(int localIndex, UISprite rootFrame, UISprite frame, UITexture item, UILabel name, JsonData data, 
                 GameObject enchantRoot, UILabel enchants, UILabel fuseLevel)
    {
        List<UITexture>[] GEMS = {GEMS1, GEMS2, GEMS3, GEMS4};
        // Hides gems, enchant and fuse displays first so a redrawn slot keeps none from its
        // previous item.
        for (int i=0; i<GEMS[localIndex].Count; ++i)
            GEMS[localIndex][i].gameObject.SetActive(false);

        enchantRoot.SetActive(false);
        fuseLevel.gameObject.SetActive(false);

        if (data == null) {
            // With CellCount 10: positions 0 to 9 are owned empty cells, 10 is the buyable cell,
            // 11 and up are hidden.
            int index = m_row*4 + localIndex;
            if (index < Inventory.getInstance().CellCount) {
                rootFrame.spriteName = FRAME_SPRITE_NAME_EMPTY;
                item.gameObject.SetActive(false);
                name.gameObject.SetActive(false);
                frame.gameObject.SetActive(false);

            } else if (index == Inventory.getInstance().CellCount) {
                rootFrame.spriteName = FRAME_SPRITE_NAME_EMPTY;
                frame.spriteName = FRAME_SPRITE_NAME_NEW_CELL;
                item.gameObject.SetActive(false);
                name.gameObject.SetActive(false);

            } else {
                // Hides the whole cell through the frame's parent.
                frame.parent.gameObject.SetActive(false);
            }

        } else {
            int type = (int)data["type"];
            int gid = (int)data["gid"];

            if (type == 1) {
                // special
                string key = "Icons/special/s" + gid;
                item.mainTexture = AssetMgr.getInstance().retainTexture(key);
                name.text = Locale.getString("SPECIAL_" + gid);

                // The frame sprite comes from the special's quality value, for example quality 3
                // gives gear_frame_3.
                int quality = (int)GameDataCenter.D["s_qa_" + gid];
                frame.spriteName = "gear_frame_" + quality;

                // If no icon texture is found for this gid, the unknown icon is used and only that
                // key is recorded.
                if (item.mainTexture == null) {
                    key = "Icons/gear/unknown";
                    item.mainTexture = AssetMgr.getInstance().retainTexture(key);
                }

                m_keys.Add(key);

            } else {
                // gear
                enchantRoot.SetActive(true);
                // Only gear shows enchant and fuse info; setupGear fills them and the four gem
                // slots and shares m_keys.
                fuseLevel.gameObject.SetActive(true);

                PopupDialog_GearCommon.setupGear(m_keys, data, item, frame, enchantRoot, fuseLevel, enchants, null, null, null, null,
                                                 GEMS[localIndex][0], GEMS[localIndex][1], GEMS[localIndex][2], GEMS[localIndex][3]);

                name.text = Locale.getString("GEAR_" + gid);
            }
        }
    }
    
    void OnDestroy()
    {
        // Releases every texture key this row recorded, once for each time it was recorded.
        foreach (string key in m_keys) {
            AssetMgr.getInstance().releaseTexture(key);
        }
    }
}
