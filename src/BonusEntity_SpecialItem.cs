/// <summary>
/// Item or gear dropped from the level's generated list; picking it up puts it in the bag.
/// </summary>
public class BonusEntity_SpecialItem : BonusEntity
{
	public int IndexInGeneratedList { get; set; }

	public override void onGetBonus()
	{
		Inventory.getInstance().pickUpGenerated(IndexInGeneratedList);
	}
}
