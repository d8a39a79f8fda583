/// <summary>
/// Power-up starting the fireball effect.
/// </summary>
public class BonusEntity_Fireball : BonusEntity
{
	public override void onGetBonus()
	{
		SceneEngine_Play.getInstance().startEffect(SceneEngine_Play.EFFECT_FIREBALL);
	}
}
