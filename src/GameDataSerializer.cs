using LitJson;

/// <summary>
/// The signed-in player's account data: ids, the inventory JSON (coins, diamonds, consumable counts) and achievements.
/// </summary>
public class GameDataSerializer
{
	private static GameDataSerializer s_singleton = null;

	public string UserID { get; set; }
	public string Nickname { get; set; }
	public string UserBindingName { get; set; }
	public JsonData Inventory { get; set; }
	public JsonData Achievement { get; set; }

	public static GameDataSerializer getInstance()
	{
		if (s_singleton == null)
			s_singleton = new GameDataSerializer();
		return s_singleton;
	}

	// A missing key reads 0
	public int loadDataInventory(string key)
	{
		if (Inventory == null || !Inventory.IsObject || !Inventory.ContainsKey(key))
			return 0;
		return (int)Inventory[key];
	}

	// Coins and diamonds are shown on the HUD too
	public void setDataInventory(string key, int value)
	{
		if (Inventory == null)
			Inventory = new JsonData();
		Inventory[key] = value;
		ResidentPrefabs pref = ResidentPrefabs.getInstance();
		if (pref != null && key == "Coins")
			pref.HUD_COIN_NUMBER.text = value.ToString();
		else if (pref != null && key == "Diamonds")
			pref.HUD_DIAMOND_NUMBER.text = value.ToString();
	}

	// Load
	public static int L(string key)
	{
		return getInstance().loadDataInventory(key);
	}

	// Add to coins
	public static void UC(int delta)
	{
		getInstance().setDataInventory("Coins", L("Coins") + delta);
	}

	// Add to diamonds
	public static void UD(int delta)
	{
		getInstance().setDataInventory("Diamonds", L("Diamonds") + delta);
	}
}
