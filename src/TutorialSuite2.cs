/// <summary>
/// Chapter 2: attributes, skills and putting on a gear.
/// </summary>
public class TutorialSuite2 : TutorialSuite
{
    /// <summary>
    /// Hands the index and the 15 stages of chapter 2 to TutorialSuite in the order written, 2_1 to
    /// 2_15.
    /// </summary>
    public TutorialSuite2(int index)
        : base(index,
            new TutorialStage_2_1(), new TutorialStage_2_2(), new TutorialStage_2_3(), new TutorialStage_2_4(),
            new TutorialStage_2_5(), new TutorialStage_2_6(), new TutorialStage_2_7(), new TutorialStage_2_8(),
            new TutorialStage_2_9(), new TutorialStage_2_10(), new TutorialStage_2_11(), new TutorialStage_2_12(),
            new TutorialStage_2_13(), new TutorialStage_2_14(), new TutorialStage_2_15())
    {
    }
}
