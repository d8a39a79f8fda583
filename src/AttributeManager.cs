using System.Collections.Generic;
using LitJson;

/// <summary>
/// The fairies' levels, attributes, gear enchants, worn gears and skills from sign-in, and the monster and boss stats of the game table.
/// </summary>
public class AttributeManager
{
	public const int ATTR_ELEMENT_DAMAGE = 10;	// kinds 10..13: damage addition (%) against ELEMENT_TYPE 0..3

	// Spawns per monster name in the current run; an unseen name counts 0
	public class SpawnCounter : Dictionary<string, int>
	{
		public new int this[string name] {
			get { int n; TryGetValue(name, out n); return n; }
			set { base[name] = value; }
		}
	}

	private static AttributeManager s_singleton = null;
	private JsonData m_data = new JsonData();

	public JsonData Skills { get; set; }
	public SpawnCounter MonsterSpawnCounter = new SpawnCounter();
	public int BossSpawnCounter { get; set; }
	public int ExpEaten { get; set; }

	public static AttributeManager getInstance()
	{
		if (s_singleton == null)
			s_singleton = new AttributeManager();
		return s_singleton;
	}

	// {"lv":[..],"fa":[[..],..],"en":[[..],..],"wr":[[..],..]} by fairy
	public void deserializeData(string data)
	{
		m_data = JsonMapper.ToObject(data);
	}

	// Fairy attribute of the current fairy: table base plus the bonus from levels and gears
	public static float FA(int kind)
	{
		AttributeManager am = getInstance();
		return (float)(toNumber(get(GameDataCenter.D, "fa_" + kind)) + at(am.fairyValue("fa", GameDataCenter.getInstance().PlayerType), kind));
	}

	public int getLevel()
	{
		JsonData lv = fairyValue("lv", GameDataCenter.getInstance().PlayerType);
		return lv == null ? 1 : (int)toNumber(lv);
	}

	public int getSkillLevel(int playerType, int skill)
	{
		return (int)at(get(Skills, playerType.ToString()), skill);
	}

	// Bag index of the gear the fairy wears in the slot, -1 for none
	public int getWornGear(int playerType, int slot)
	{
		JsonData wr = fairyValue("wr", playerType);
		return wr != null && wr.IsArray && slot >= 0 && slot < wr.Count ? (int)toNumber(wr[slot]) : -1;
	}

	// Enchant kind (0..4) -> summed level on the fairy's worn gears
	public Dictionary<int, int> getGearEnchant(int playerType)
	{
		Dictionary<int, int> ret = new Dictionary<int, int>();
		JsonData en = fairyValue("en", playerType);
		for (int i = 0; en != null && en.IsArray && i < en.Count; i++)
			ret[i] = (int)toNumber(en[i]);
		return ret;
	}

	public float getElementDamageAddition(int element)
	{
		return FA(ATTR_ELEMENT_DAMAGE + element);
	}

	public float getMonsterHP(int lv) { return byLevel("m_hp", lv); }
	public int getMonsterExp(int lv) { return (int)byLevel("m_exp", lv); }
	public float getBossHP(int lv) { return byLevel("b_hp", lv); }
	public int getBossExp(int lv) { return (int)byLevel("b_exp", lv); }

	float byLevel(string key, int lv)
	{
		return (float)(toNumber(get(GameDataCenter.D, key + "_b")) + toNumber(get(GameDataCenter.D, key + "_i")) * lv);
	}

	JsonData fairyValue(string key, int fairy)
	{
		JsonData values = get(m_data, key);
		return values != null && values.IsArray && fairy >= 0 && fairy < values.Count ? values[fairy] : null;
	}

	static JsonData get(JsonData obj, string key)
	{
		return obj != null && obj.IsObject && obj.ContainsKey(key) ? obj[key] : null;
	}

	// i-th number of a JSON array, 0 when absent
	static double at(JsonData array, int i)
	{
		return array != null && array.IsArray && i >= 0 && i < array.Count ? toNumber(array[i]) : 0;
	}

	static double toNumber(JsonData v)
	{
		return v == null ? 0 : v.IsDouble ? (double)v : v.IsLong ? (long)v : v.IsInt ? (int)v : 0;
	}
}
