/// <summary>
/// Power-up starting the double-coins effect.
/// </summary>
public class BonusEntity_DoubleCoins : BonusEntity
{
	public override void onGetBonus()
	{
		SceneEngine_Play.getInstance().startEffect(SceneEngine_Play.EFFECT_DOUBLE_COINS);
	}
}
