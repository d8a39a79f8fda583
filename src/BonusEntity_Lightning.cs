/// <summary>
/// Power-up starting the lightning effect.
/// </summary>
public class BonusEntity_Lightning : BonusEntity
{
	public override void onGetBonus()
	{
		SceneEngine_Play.getInstance().startEffect(SceneEngine_Play.EFFECT_LIGHTNING);
	}
}
