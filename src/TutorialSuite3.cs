/// <summary>
/// Chapter 3: a dialog, then back to the gear screen.
/// </summary>
public class TutorialSuite3 : TutorialSuite
{
    public TutorialSuite3(int index)
        : base(index, new TutorialStage_3_1())
    {
    }
}
