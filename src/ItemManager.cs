using LitJson;

/// <summary>
/// Special item ids: 6..8 energy boosters, 9..12 exp boosters, 14..33 gems (kind (id-14)%4, quality (id-14)/4+1).
/// </summary>
public class ItemManager
{
	private static ItemManager s_singleton = null;

	public static ItemManager getInstance()
	{
		if (s_singleton == null) {
			s_singleton = new ItemManager();
		}
		return s_singleton;
	}

	public SpecialInstance factory(int id)
	{
		JsonData data = new JsonData();
		data["type"] = 1;
		data["gid"] = id;
		return new SpecialInstance(data);
	}

	public bool isGem(int id)
	{
		return id >= 14 && id <= 33;
	}

	public bool isEnergyBooster(int id)
	{
		return id >= 6 && id <= 8;
	}

	public bool isExpBooster(int id)
	{
		return id >= 9 && id <= 12;
	}
}
