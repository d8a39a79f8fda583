using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Shows a gear. In the gear data "h" holds the hole count (absent: 0), and the gems fill g0, g1, .. in order, none skipped.
/// </summary>
public class PopupDialog_GearCommon : PopupDialog
{
	public static string[] QualityColor = {"[ffffff]", "[00ff00]", "[0090ff]", "[c040ff]", "[ff8000]"};

	public UILabel SCORE;
	public UITexture ICON_GEAR;
	public UISprite ICON_QUALITY_FRAME;
	public GameObject ENCHANT_FRAME;
	public UILabel FUSE_LEVEL;
	public UILabel MAGIC_TIMES;
	public UILabel NAME;
	public GameObject WEAR_LOC;
	public UITexture GEM1;
	public UITexture GEM2;
	public UITexture GEM3;
	public UITexture GEM4;

	protected SpecialInstance m_inst;

	public SpecialInstance Gear {
		get { return m_inst; }
		set {
			m_inst = value;
			updateBaseData(m_inst.m_data, true);
		}
	}

	/// <summary>
	/// Draws the gear into the common widgets; withScore also fills SCORE. WEAR_LOC marks a worn gear.
	/// </summary>
	protected void updateBaseData(JsonData data, bool withScore, bool isWearing = false)
	{
		setupGear(m_keys, data, ICON_GEAR, ICON_QUALITY_FRAME, ENCHANT_FRAME, FUSE_LEVEL, MAGIC_TIMES, NAME, WEAR_LOC, null, null, GEM1, GEM2, GEM3, GEM4);
		if (WEAR_LOC != null) {
			WEAR_LOC.SetActive(isWearing);
		}
		if (withScore) {
			updateAttributes(data, SCORE, null);
		}
	}

	/// <summary>
	/// Any widget may be null. Textures retained here are added to keys for the caller to release.
	/// </summary>
	public static void setupGear(List<string> keys, JsonData data, UITexture icon, UISprite frame, GameObject enchantFrame,
	                             UILabel fuseLevel, UILabel magicTimes, UILabel name, GameObject wearLoc, UILabel level, UILabel exp,
	                             UITexture gem1, UITexture gem2, UITexture gem3, UITexture gem4)
	{
		int gid = (int)data["gid"];
		int qa = (int)data["qa"];
		if (icon != null) {
			string key = "Icons/gear/g" + gid;
			icon.mainTexture = AssetMgr.getInstance().retainTexture(key);
			if (icon.mainTexture == null) {
				key = "Icons/gear/unknown";
				icon.mainTexture = AssetMgr.getInstance().retainTexture(key);
			}
			keys.Add(key);
		}
		if (frame != null) {
			frame.spriteName = "gear_frame_" + qa;
		}
		int enchants = 0;
		for (int i = 0; i < 5; ++i) {
			enchants += has(data, "m" + i) ? (int)data["m" + i] : 0;
		}
		if (enchantFrame != null) {
			enchantFrame.SetActive(enchants > 0);
		}
		if (magicTimes != null) {
			magicTimes.text = "+" + enchants;
		}
		int fl = has(data, "fl") ? (int)data["fl"] : 0;
		if (fuseLevel != null) {
			fuseLevel.gameObject.SetActive(fl > 0);
			fuseLevel.text = "+" + fl;
		}
		if (name != null) {
			name.text = QualityColor[qa - 1] + Locale.getString("GEAR_" + gid) + "[-]";
		}
		if (wearLoc != null) {
			wearLoc.SetActive(false);
		}
		if (level != null) {
			level.text = "Lv." + (int)data["lv"];
		}
		if (exp != null) {
			exp.text = "" + (has(data, "exp") ? (int)data["exp"] : 0);
		}
		UITexture[] gems = {gem1, gem2, gem3, gem4};
		for (int i = 0; i < 4; ++i) {
			if (gems[i] == null) {
				continue;
			}
			gems[i].gameObject.SetActive(has(data, "g" + i));
			if (has(data, "g" + i)) {
				string key = "Icons/special/s" + (int)data["g" + i];
				gems[i].mainTexture = AssetMgr.getInstance().retainTexture(key);
				keys.Add(key);
			}
		}
	}

	/// <summary>
	/// Fills one label per attribute (a0/v0 .. a(qa-1)/v(qa-1)) and hides the rest; score shows the sum of the values.
	/// </summary>
	public static void updateAttributes(JsonData data, UILabel score, List<UILabel> labels)
	{
		int qa = (int)data["qa"];
		int sum = 0;
		for (int i = 0; i < qa; ++i) {
			int value = (int)(double)data["v" + i];
			sum += value;
			if (labels != null && i < labels.Count) {
				labels[i].gameObject.SetActive(true);
				labels[i].text = Locale.getString("ATTRIBUTE_NAME_" + ((int)data["a" + i] + 1)) + " +" + value;
			}
		}
		for (int i = qa; labels != null && i < labels.Count; ++i) {
			labels[i].gameObject.SetActive(false);
		}
		if (score != null) {
			score.text = "" + sum;
		}
	}

	public static int getGearHoleCount(JsonData data)
	{
		return has(data, "h") ? (int)data["h"] : 0;
	}

	public static int getGearGemCount(JsonData data)
	{
		int count = 0;
		while (count < 4 && has(data, "g" + count)) {
			++count;
		}
		return count;
	}

	private static bool has(JsonData data, string key)
	{
		return data.Keys.Contains(key);
	}
}
