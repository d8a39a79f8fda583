/// <summary>
/// Power-up starting the double-score effect.
/// </summary>
public class BonusEntity_DoubleScore : BonusEntity
{
	public override void onGetBonus()
	{
		SceneEngine_Play.getInstance().startEffect(SceneEngine_Play.EFFECT_DOUBLE_SCORE);
	}
}
