using System.Collections.Generic;
using LitJson;

/// <summary>
/// The bag (Specials, in bag order: a bag index is a position in it; Gears and Others are its gears and
/// its special items) and the drops generated for the level being played.
/// </summary>
public class Inventory
{
	private static Inventory s_singleton = null;

	private List<SpecialInstance> m_specials = new List<SpecialInstance>();
	private List<SpecialInstance> m_generated = new List<SpecialInstance>();
	private List<bool> m_picked = new List<bool>();
	private HashSet<int> m_dropped = new HashSet<int>();

	public static Inventory getInstance()
	{
		if (s_singleton == null) {
			s_singleton = new Inventory();
		}
		return s_singleton;
	}

	public int CellCount { get; set; }

	public bool TutorialCastGear { get; set; }

	public List<SpecialInstance> Specials {
		get { return m_specials; }
	}

	public List<SpecialInstance> Gears {
		get { return m_specials.FindAll(s => (int)s.m_data["type"] != 1); }
	}

	public List<SpecialInstance> Others {
		get { return m_specials.FindAll(s => (int)s.m_data["type"] == 1); }
	}

	public int getIndexInBag(int index)
	{
		return m_specials.FindIndex(s => s.m_index == index);
	}

	public void addSpecial(SpecialInstance inst)
	{
		m_specials.Add(inst);
	}

	public void destroySpecial(int index)
	{
		m_specials.RemoveAll(s => s.m_index == index);
	}

	public void setSpecial(JsonData data, int index)
	{
		setData(m_specials, data, index);
	}

	public void setOther(JsonData data, int index)
	{
		setData(Others, data, index);
	}

	/// <summary>
	/// api_bag reply: S|cellCount|[item data, ...] in bag order.
	/// </summary>
	public void deserializeBag(string response)
	{
		string[] parts = response.Split(new char[] {'|'}, 3);
		if (parts[0] != "S") {
			return;
		}
		CellCount = System.Convert.ToInt32(parts[1]);
		m_specials.Clear();
		JsonData items = JsonMapper.ToObject(parts[2]);
		for (int i = 0; i < items.Count; ++i) {
			m_specials.Add(new SpecialInstance(items[i]));
		}
	}

	/// <summary>
	/// Both are JSON arrays of item data; "bd":1 marks a boss drop.
	/// </summary>
	public void deserializeGeneratedSpecials(string specials, string gears)
	{
		m_generated.Clear();
		m_picked.Clear();
		m_dropped.Clear();
		foreach (string list in new string[] {specials, gears}) {
			JsonData items = JsonMapper.ToObject(list);
			for (int i = 0; i < items.Count; ++i) {
				m_generated.Add(new SpecialInstance(items[i]));
				m_picked.Add(false);
			}
		}
	}

	/// <summary>
	/// A dropped item (IndexInGeneratedList) was picked up: it goes into the bag, once.
	/// </summary>
	public void pickUpGenerated(int index)
	{
		SpecialInstance inst = m_generated[index];
		if (!m_picked[index]) {
			m_picked[index] = true;
			addSpecial(inst);
			if ((int)inst.m_data["type"] != 1) {
				TutorialCastGear = false;
			}
		}
	}

	public int MonsterSpecialDrop {
		get { return nextDrop(false, false); }
	}

	public int MonsterGearDrop {
		get { return nextDrop(true, false); }
	}

	public int BossSpecialDrop {
		get { return nextDrop(false, true); }
	}

	public int BossGearDrop {
		get { return nextDrop(true, true); }
	}

	/// <summary>
	/// Index in the generated list of the next drop of that kind not dropped yet, or -1.
	/// While TutorialCastGear is set any monster may drop a boss's gear too.
	/// </summary>
	private int nextDrop(bool gear, bool boss)
	{
		for (int i = 0; i < m_generated.Count; ++i) {
			JsonData d = m_generated[i].m_data;
			bool isBoss = d.Keys.Contains("bd") && (int)d["bd"] == 1;
			if (!m_picked[i] && !m_dropped.Contains(i) && ((int)d["type"] != 1) == gear && (isBoss == boss || (gear && TutorialCastGear))) {
				m_dropped.Add(i);
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Fills the list with gems of one kind up to the count a composite takes (g_c_a).
	/// </summary>
	public void tutorialGetReadyForGemComposition(List<SpecialInstance> list)
	{
		int gid = 14;
		SpecialInstance first = list.Find(s => ItemManager.getInstance().isGem((int)s.m_data["gid"]) && (int)GameDataCenter.D["s_qa_" + (int)s.m_data["gid"]] < 5);
		if (first != null) {
			gid = (int)first.m_data["gid"];
		}
		int count = list.FindAll(s => (int)s.m_data["gid"] == gid).Count;
		for (int i = count; i < (int)GameDataCenter.D["g_c_a"]; ++i) {
			list.Add(ItemManager.getInstance().factory(gid));
		}
	}

	private void setData(List<SpecialInstance> list, JsonData data, int index)
	{
		SpecialInstance inst = list.Find(s => s.m_index == index);
		if (inst != null) {
			inst.m_data = data;
		}
	}
}
