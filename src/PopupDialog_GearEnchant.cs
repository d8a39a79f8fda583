/*
 * Shows five enchant rows for one gear and upgrades the selected row by one level through a server
 * call. The Gear setter must run first, because it builds the rows, fills m_curLevels from the
 * gear's "m0" to "m4" entries and selects row 0. Each row click goes through selectItem, which
 * sets m_enchantIndex and reprices it in updateCoins. onClickEnchant checks the level cap, the
 * coins and the tutorial state before calling onRequest. A successful reply raises the level in
 * both the cache and the gear data, charges coins outside the tutorial and broadcasts the change
 * when the gear is worn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class PopupDialog_GearEnchant : PopupDialog {

    public UILabel LABEL_TITLE;
    public EnchantListItem LIST_ITEM;
    public UILabel LABEL_COINS_NEEDED;
    public UILabel LABEL_COINS;
    public UIGrid SCROLLVIEW;
    public UILabel LABEL_BUTTON_ENCHANT;

    public UIPanel TUTORIAL_BUTTON_ENCHANT;

    /// <summary>
    /// Row objects in slot order; each object's name is its slot number, which selectItem parses
    /// back into m_enchantIndex.
    /// </summary>
    private List<GameObject> m_items = new List<GameObject>();
    
    private SpecialInstance m_inst;
    /// <summary>
    /// Selected slot, 0 to 4, set only by selectItem.
    /// </summary>
    private int m_enchantIndex;
    /// <summary>
    /// Per-slot enchant levels in the same order as m_items, kept equal to the gear's "m" entries
    /// after each successful enchant.
    /// </summary>
    private List<int> m_curLevels;
    private int m_reqCoins; //The coins required for enchanting

    /// <summary>
    /// Decides how onRequest identifies the gear: worn gear by FairyIndex and WoreIndex, bag gear
    /// by its bag index.
    /// </summary>
    public bool IsWearing
    {
        get;
        set;
    }
    
    public int WoreIndex
    {
        get;
        set;
    }

    public int FairyIndex
    {
        get;
        set;
    }

    public SpecialInstance Gear
    {
        set
        {
            // Rows from an earlier assignment are destroyed first, so assigning a new gear does
            // not stack extra rows.
            m_inst = value;
            SCROLLVIEW.cellHeight = 80;
            
            foreach(GameObject item in m_items)
            {
                NGUITools.Destroy(item);
            }
            m_items.Clear();
            
            IDictionary prop = value.m_data;
            m_curLevels = new List<int>();
            
            // A slot with no "m" entry is written back as level 0 into the gear data, so the read
            // just below finds a value.
            for(int i = 0; i < 5; i++)
            {
                if(!prop.Contains("m" + i))
                {
                    m_inst.m_data["m" + i] = 0;
                }
                
                GameObject item = NGUITools.AddChild(SCROLLVIEW.gameObject, LIST_ITEM.gameObject);
                item.name = i.ToString();
                
                int curLevel = (int)value.m_data["m" + i];
                EnchantListItem listItemScript = item.GetComponent<EnchantListItem>();
                listItemScript.Owner = this;
                // Only slot 0 is flagged as the first row.
                if(i == 0)
                {
                    listItemScript.IAmTheFirst = true;
                }
                
                UIDragScrollView drag = item.GetComponent<UIDragScrollView>();
                drag.scrollView = SCROLLVIEW.gameObject.GetComponent<UIScrollView>();
                
                m_items.Add(item);
                m_curLevels.Add(curLevel);
                
                updateItemDesc(i, curLevel);
            }
            
            // The grid is laid out again after the children are added, and the scroll view then
            // returns to its start.
            SCROLLVIEW.Reposition();
            SCROLLVIEW.gameObject.GetComponent<UIScrollView>().ResetPosition();
            
            // Slot 0 is selected by default, which also computes the starting price.
            selectItem(m_items[0]);

            if(TutorialMgr.getInstance().isActive())
            {
                TutorialMgr.getInstance().PANEL_BUTTON_GEAR_ENCHANT_ENCHANT = TUTORIAL_BUTTON_ENCHANT;
            }
        }
    }

    /// <summary>
    /// Sends the selected slot and the user id, plus either the fairy and worn-slot pair or the bag
    /// index, depending on IsWearing.
    /// </summary>
    private void onRequest()
    {
        WWWForm form = new WWWForm();

        form.AddField("userid", GameDataSerializer.getInstance().UserID);
        form.AddField("is_tut", TutorialMgr.getInstance().isActive()? 1 : 0);
        form.AddField("enchant", m_enchantIndex);

        form.AddField("is_wearing", IsWearing ? 1 : 0);
        if(IsWearing)
        {
            form.AddField("fairy", FairyIndex);
            form.AddField("wore_idx", WoreIndex);   
        }
        else
        {
            int index = Inventory.getInstance().getIndexInBag(m_inst.m_index);
            form.AddField("idx", index);
        }

        // The reply applies to the row and price sent, even if another row is selected meanwhile.
        int enchantIndex = m_enchantIndex;
        int reqCoins = m_reqCoins;
        WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_gear_enchant.php", form, delegate(string response)
        {
            // The reply is split on '|'. A first field of "S" means success; any other reply shows
            // the second field as an alert.
            string[] seg = response.Split('|');
            if(seg[0] == "S")
            {
                // The new level is not read from the reply. It is the cached level plus one,
                // written to both m_curLevels and the gear data.
                m_curLevels[enchantIndex]++;
                m_inst.m_data["m" + enchantIndex] = m_curLevels[enchantIndex];
                updateItemDesc(enchantIndex, m_curLevels[enchantIndex]);

                if(!TutorialMgr.getInstance().isActive())
                {
                    // Coins are deducted locally only outside the tutorial, using the price
                    // captured when the request was sent.
                    GameDataSerializer.UC(-reqCoins);
                    updateCoins();
                }

                if(IsWearing)
                {
                    List<object> param = new List<object>();
                    // The key joins the fairy and worn-slot numbers: fairy 2, slot 1 gives "f2g1".
                    param.Add("f" + FairyIndex + "g" + WoreIndex);
                    param.Add(m_inst);
                    param.Add(FairyIndex.ToString());
                    DialogMgr.getInstance().broadcastEvent("gear_enchant_wearing_complete", param);
                }

                if(TutorialMgr.getInstance().isActive())
                {
                    DialogMgr.getInstance().broadcastEvent("tut_enchant_clicked", null);
                }

                // Passing level minus one without a prefix names the bonus just gained. For
                // example, slot 0 raised from 0 to 1 reads "e_1_1", while the row now shows the
                // next bonus, "e_1_2".
                string msg = getItemDesc(enchantIndex, m_curLevels[enchantIndex] - 1, false);
                ScreenMessageMgr.getInstance().showMessage(msg);
                AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_GEAR_ENCHANT, false);
            }
            else
            {
                Global.getInstance().alert(seg[1]);
            }
        }, delegate(string error)
        {
            Global.getInstance().alert(error);
        });
    }

    /// <summary>
    /// Level 3 is the cap: clicking a capped row does nothing. A shortfall in coins opens the
    /// exchange dialog instead of sending a request.
    /// </summary>
    public void onClickEnchant()
    {
        if(m_enchantIndex >= 0 && m_enchantIndex < 5)
        {
            if(m_curLevels[m_enchantIndex] == 3)
            {
                return;
            }

            int coins = GameDataSerializer.L("Coins");
            if(coins < m_reqCoins)
            {
                Global.getInstance().openDiamonds2CoinsDialog();
                return;
            }

            // During the tutorial, once slot 0 has been enchanted, further clicks only advance the
            // tutorial and send no request.
            if(TutorialMgr.getInstance().isActive() && m_enchantIndex == 0 && m_curLevels[0] > 0)
            {
                DialogMgr.getInstance().broadcastEvent("tut_enchant_clicked", null);
                return;
            }

            if(TutorialMgr.getInstance().isActive())
            {
                onRequest();
            }
            else if(PlayerPrefs.GetInt("enchant_prompt", 1) == 1)
            {
                Global.getInstance().setConfirmDontShowAgainAction(delegate(bool dontShow)
                {
                    PlayerPrefs.SetInt("enchant_prompt", dontShow? 0 : 1);
                });
                Global.getInstance().confirm(0, m_reqCoins, delegate()
                {
                    onRequest();
                });
            }
            else
            {    
                onRequest();
            }
        }
    }
    
    public void onClickItem(GameObject item)
    {
        selectItem(item);
    }
    
    public override void onOpen(int param, object param2 = null)
    {
        base.onOpen(param);
        
        LABEL_TITLE.text = Locale.getString("TITLE_ENCHANTING");
        LABEL_COINS_NEEDED.text = Locale.getString("TITLE_COINS_NEEDED");
        LABEL_BUTTON_ENCHANT.text = Locale.getString("ENCHANT");
    }

    /// <summary>
    /// Clears every row's highlight, highlights the chosen row, then reprices for that slot.
    /// </summary>
    private void selectItem(GameObject item)
    {
        foreach(GameObject _item in m_items)
        {
            EnchantListItem listItemScript = _item.GetComponent<EnchantListItem>();
            listItemScript.SELECTED.SetActive(false);
        }
        
        item.GetComponent<EnchantListItem>().SELECTED.SetActive(true);
        
        m_enchantIndex = Convert.ToInt32(item.name);

        updateCoins();
    }

    /// <summary>
    /// The price is level × level × quality × e_c_p1 + e_c_p2. For example, level 2, quality 3, p1
    /// 10 and p2 50 give 4 × 3 × 10 + 50 = 170, and level 0 costs just p2. At level 3 the label
    /// shows "--" and m_reqCoins keeps its old value.
    /// </summary>
    private void updateCoins()
    {
        if(m_curLevels[m_enchantIndex] < 3)
        {
            int quality = (int)m_inst.m_data["qa"];
            m_reqCoins = m_curLevels[m_enchantIndex] * m_curLevels[m_enchantIndex] * quality * (int)GameDataCenter.D["e_c_p1"] + (int)GameDataCenter.D["e_c_p2"];
            LABEL_COINS.text = m_reqCoins.ToString();
        }
        else
        {
            LABEL_COINS.text = "--";
        }
    }

    /// <summary>
    /// Levels 0, 1 and 2 get a green, yellow or red tier prefix in NGUI colour tags, and the bonus
    /// is read from "e_{slot+1}_{level+1}". For example, slot 2 at level 1 reads "e_3_2" under the
    /// name "ENCHANT_NAME_3". Level 3 or above returns the max-level text instead.
    /// </summary>
    private string getItemDesc(int index, int lv, bool showNextPrefix = true)
    {
        string prefix = string.Empty;
        if(showNextPrefix)
        {
            if(lv == 0)
            {
                prefix = "[00ff00]" + Locale.getString("ENCHANT_LEVEL_LOW") + "[-]";
            }
            else if(lv == 1)
            {
                prefix = "[ffff00]" + Locale.getString("ENCHANT_LEVEL_MEDIUM") + "[-]";
            }
            else if(lv == 2)
            {
                prefix = "[ff0000]" + Locale.getString("ENCHANT_LEVEL_HIGH") + "[-]";
            }
        }

        if(lv >= 0 && lv <= 2)
        {
            // The table value is unboxed as long before it is widened to float.
            float v = (long)GameDataCenter.D["e_" + (index + 1) + "_" + (lv + 1)];

            return (showNextPrefix? prefix + " " : string.Empty) + Locale.getString("ENCHANT_NAME_" + (index + 1)) + " +" + v + "%";
        }

        return Locale.getString("ENCHANT_NAME_" + (index + 1)) + " " + Locale.getString("ENCHANT_MAX_LEVEL");
    }

    /// <summary>
    /// Shows the next-level description, with its tier prefix, in that slot's row.
    /// </summary>
    private void updateItemDesc(int index, int lv)
    {
        EnchantListItem script = m_items[index].GetComponent<EnchantListItem>();
        script.DESC.text = getItemDesc(index, lv, true);
    }
}
