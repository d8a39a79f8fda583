/// <summary>
/// Power-up starting the rush effect.
/// </summary>
public class BonusEntity_Rush : BonusEntity
{
	public override void onGetBonus()
	{
		SceneEngine_Play.getInstance().startEffect(SceneEngine_Play.EFFECT_RUSH);
	}
}
