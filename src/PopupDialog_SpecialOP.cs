/*
 * Item-detail popup for a special item: setting Id fills name, frame, icon and description through
 * the static setupSpecial, then picks the sell price and action buttons from the id's range. Sell
 * and Use ask for confirmation through Global unless the player turned that prompt off, then post
 * the item id and bag slot to the server. The reply handlers split a pipe-separated response whose
 * first field is "S" on success. Index must hold the item's inventory index before Sell or Use,
 * because both the request and destroySpecial use it.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class PopupDialog_SpecialOP : PopupDialog
{
  public UILabel TITLE;
  public UISprite FRAME;
  public UITexture ICON;
  public UILabel NAME;
  public UILabel DESC;
  public UIButton BUTTON_COMPOSITE;
  public UIButton BUTTON_SELL;
  public UIButton BUTTON_USE;
  public UIButton BUTTON_SELL2;
  public UILabel SELL_COST;
  public GameObject ICON_COIN;

  public UILabel LABEL_SELL;
  public UILabel LABEL_COMPOSITE;
  public UILabel LABEL_USE;
  public UILabel LABEL_SELL2;

  public UIPanel TUTORIAL_PANEL_COMPOSITION;

  private int m_id;

  /// <summary>
  /// Inventory index of the shown item; it is converted to a bag slot for requests and passed to
  /// destroySpecial on success.
  /// </summary>
  public int Index { get; set; }

  public int Id
  {
    set
    {
      m_id = value;
      setupSpecial(m_keys, m_id, NAME, FRAME, ICON, DESC);

      // The sell price is shown only for ids 1 to 5 and 13 upward, read from GameDataCenter key
      // s_cost_<id>.
      if (value >= 1 && value <= 5 || value >= 13)
      {
        SELL_COST.gameObject.SetActive(true);
        ICON_COIN.SetActive(true);
        SELL_COST.text = string.Empty + (int) GameDataCenter.D["s_cost_" + value];
      }
      else
      {
        SELL_COST.gameObject.SetActive(false);
        ICON_COIN.SetActive(false);
      }

      // All four buttons are hidden first so only the chosen branch below is visible; id 7 shows
      // just Use, id 14 shows Composite and the second Sell.
      BUTTON_COMPOSITE.gameObject.SetActive(false);
      BUTTON_SELL.gameObject.SetActive(false);
      BUTTON_USE.gameObject.SetActive(false);
      BUTTON_SELL2.gameObject.SetActive(false);
      if (value >= 1 && value <= 5)
        BUTTON_SELL.gameObject.SetActive(true);
      else if (value >= 6 && value <= 12)
        BUTTON_USE.gameObject.SetActive(true);
      else if (value == 13)
        BUTTON_SELL.gameObject.SetActive(true);
      else
      {
        BUTTON_COMPOSITE.gameObject.SetActive(true);
        BUTTON_SELL2.gameObject.SetActive(true);
      }

      // While a tutorial runs, it is handed this popup's composition panel.
      if (TutorialMgr.getInstance().isActive())
      {
        TutorialMgr.getInstance().PANEL_BUTTON_COMP_ON_SPECIAL_OP = TUTORIAL_PANEL_COMPOSITION;
      }
    }
  }

  #region General

  /// <summary>
  /// Any widget passed as null is skipped. Quality comes from s_qa_&lt;id&gt; and must be at least
  /// 1, since it indexes QualityColor at quality - 1: quality 3 gives color entry 2, the text "Lv.3
  /// &lt;title&gt;" closed by the [-] color tag, and sprite gear_frame_3.
  /// </summary>
  public static void setupSpecial(List<string> keys, int id, UILabel NAME, UISprite FRAME, UITexture ICON, UILabel DESC = null)
  {
    var quality = string.Empty + (int) GameDataCenter.D["s_qa_" + id];
    var title = Locale.getString("SPECIAL_" + id);
    if (NAME != null)
      NAME.text = PopupDialog_GearCommon.QualityColor[Convert.ToInt32(quality) - 1] + "Lv." + quality + " " + title +
                  "[-]";
    if (FRAME != null)
      FRAME.spriteName = "gear_frame_" + quality;
    if (ICON != null)
    {
      // Each retained texture's path is appended to keys, so keys lists the textures this call
      // retained.
      var icon = "Icons/special/s" + id;
      ICON.mainTexture = AssetMgr.getInstance().retainTexture(icon);
      keys.Add(icon);
    }

    if (DESC != null)
    {
      if (ItemManager.getInstance().isGem(id))
      {
        DESC.text = PopupDialog_GemInlay.getGemDesc(id, false, true);
      }
      else if (ItemManager.getInstance().isEnergyBooster(id) || ItemManager.getInstance().isExpBooster(id))
      {
        DESC.text = string.Format(Locale.getString("SPECIAL_DESC_" + id),
          (int) GameDataCenter.D["i_u_" + id]);
      }
      else
        DESC.text = Locale.getString("SPECIAL_DESC_" + id);
    }
  }

  #endregion

  #region Utility

  public void onClickComposite()
  {
    // Closing every dialog first leaves GemComposite as the only one open; the tutorial event is
    // broadcast afterwards.
    DialogMgr.getInstance().popAllDialogs();
    DialogMgr.getInstance().pushDialog("GemComposite");

    DialogMgr.getInstance().broadcastEvent("tut_comp_on_special_op", null);
  }

  void onSellRequest()
  {
    // The server receives the bag slot, not the inventory index held in Index.
    var itemIndex = Inventory.getInstance().getIndexInBag(Index);

    var form = new WWWForm();
    form.AddField("userid", GameDataSerializer.getInstance().UserID);
    form.AddField("param", m_id);
    form.AddField("index", itemIndex);
    form.AddField("is_gear", 0);
    form.AddField("is_wearing", 0);
    WWWMgr.getInstance().baseRequest(
      "http://203.0.113.10/ff/api_sell_item.php",
      form, onSellComplete, onOPFailed, true);
  }

  public void onClickSell()
  {
    // The prompt setting defaults to 1 (ask); the checkbox handler saves 0 or 1, and the request
    // is sent only from the confirm callback.
    if (PlayerPrefs.GetInt("sell_special_prompt", 1) == 1)
    {
      Global.getInstance().setConfirmDontShowAgainAction(delegate(bool dontShow)
        {
          PlayerPrefs.SetInt("sell_special_prompt", dontShow ? 0 : 1);
        }
        );
      Global.getInstance().confirm(delegate { onSellRequest(); });
    }
    else
      onSellRequest();
  }

  void onUseRequest()
  {
    var itemIndex = Inventory.getInstance().getIndexInBag(Index);

    var form = new WWWForm();
    form.AddField("userid", GameDataSerializer.getInstance().UserID);
    form.AddField("param", m_id);
    form.AddField("index", itemIndex);
    form.AddField("fairy", GameDataCenter.getInstance().PlayerType);
    WWWMgr.getInstance().baseRequest(
      "http://203.0.113.10/ff/api_use_item.php",
      form, onUseComplete, onOPFailed, true);
  }

  public void onClickUse()
  {
    // Same flow as onClickSell, with its own use_special_prompt setting.
    if (PlayerPrefs.GetInt("use_special_prompt", 1) == 1)
    {
      Global.getInstance().setConfirmDontShowAgainAction(delegate(bool dontShow)
        {
          PlayerPrefs.SetInt("use_special_prompt", dontShow ? 0 : 1);
        }
        );
      Global.getInstance().confirm(delegate { onUseRequest(); });
    }
    else
      onUseRequest();
  }

  #endregion

  #region Protocol

  /// <summary>
  /// Only fixed labels are localized here; item-specific content comes from the Id setter.
  /// </summary>
  public override void onOpen(int param, object param2 = null)
  {
    base.onOpen(param);

    TITLE.text = Locale.getString("TITLE_ITEM_ATTRIBUTES");
    LABEL_SELL.text = Locale.getString("TITLE_SELL");
    LABEL_COMPOSITE.text = Locale.getString("COMPOSITE");
    LABEL_USE.text = Locale.getString("TITLE_USE");
    LABEL_SELL2.text = Locale.getString("TITLE_SELL");
  }

  #endregion

  #region Handlers

  void onUseComplete(string response)
  {
    var split = response.Split('|');
    // A reply like "S|20" means success with value 20; otherwise split[1] is shown as the error
    // text.
    if (split[0] == "S")
    {
      // The item is removed and the bag reloaded before the reward applies: an energy booster
      // returning 20 adds 20 to EnergyCount, an exp booster broadcasts "20" as exp_adding.
      Inventory.getInstance().destroySpecial(Index);
      DialogMgr.getInstance().broadcastEvent("bag_reload", null);
      DialogMgr.getInstance().popDialog();

      var value = Convert.ToInt32(split[1]);

      if (ItemManager.getInstance().isEnergyBooster(m_id))
      {
        Global.getInstance().EnergyManager.EnergyCount += value;

        ScreenMessageMgr.getInstance().showMessage(string.Format(Locale.getString("SPECIAL_ENERGY_BOOSTER_TIP"),
          value));
      }
      else if (ItemManager.getInstance().isExpBooster(m_id))
      {
        DialogMgr.getInstance().broadcastEvent("exp_adding", value.ToString());

        ScreenMessageMgr.getInstance().showMessage(string.Format(Locale.getString("SPECIAL_EXP_BOOSTER_TIP"),
          value));
      }

      AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_SKILL_UPGRADE);
    }
    else
    {
      Global.getInstance().alert(split[1], null);
    }
  }

  void onSellComplete(string response)
  {
    var split = response.Split('|');
    if (split[0] == "S")
    {
      // split[1] is stored as the Coins value in inventory data.
      var coins = Convert.ToInt32(split[1]);
      GameDataSerializer.getInstance().setDataInventory("Coins", coins);
      Inventory.getInstance().destroySpecial(Index);

      AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_SHOP_PAYMENT_SUCCEEDED);

      // Two pops close this popup and the dialog beneath it, then Bag is pushed fresh so it is
      // rebuilt without the sold item.
      DialogMgr.getInstance().popDialog();
      DialogMgr.getInstance().popDialog();
      DialogMgr.getInstance().pushDialog("Bag");
    }
    else
    {
      // Failure shows a fixed message instead of the server's split[1].
      Global.getInstance().alert("This item can't be sold.", null);
    }
  }

  void onOPFailed(string error)
  {
    Global.getInstance().alert(error, null);
  }

  #endregion
}
