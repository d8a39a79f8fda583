/// <summary>
/// Power-up starting the power-star effect.
/// </summary>
public class BonusEntity_PowerStar : BonusEntity
{
	public override void onGetBonus()
	{
		SceneEngine_Play.getInstance().startEffect(SceneEngine_Play.EFFECT_POWER_STAR);
	}
}
