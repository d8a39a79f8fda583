/// <summary>
/// Power-up starting the magnet effect.
/// </summary>
public class BonusEntity_Magnet : BonusEntity
{
	public override void onGetBonus()
	{
		SceneEngine_Play.getInstance().startEffect(SceneEngine_Play.EFFECT_MAGNET);
	}
}
