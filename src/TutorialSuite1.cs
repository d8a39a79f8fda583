/// <summary>
/// Chapter 1: character select, shop, the first two plays and the account.
/// </summary>
public class TutorialSuite1 : TutorialSuite
{
    /// <summary>
    /// Hands the index and the 24 stages of chapter 1 to TutorialSuite in the order written, 1_1 to
    /// 1_24. Adding or moving a stage here changes the order the base class receives.
    /// </summary>
    public TutorialSuite1(int index)
        : base(index,
            new TutorialStage_1_1(), new TutorialStage_1_2(), new TutorialStage_1_3(), new TutorialStage_1_4(),
            new TutorialStage_1_5(), new TutorialStage_1_6(), new TutorialStage_1_7(), new TutorialStage_1_8(),
            new TutorialStage_1_9(), new TutorialStage_1_10(), new TutorialStage_1_11(), new TutorialStage_1_12(),
            new TutorialStage_1_13(), new TutorialStage_1_14(), new TutorialStage_1_15(), new TutorialStage_1_16(),
            new TutorialStage_1_17(), new TutorialStage_1_18(), new TutorialStage_1_19(), new TutorialStage_1_20(),
            new TutorialStage_1_21(), new TutorialStage_1_22(), new TutorialStage_1_23(), new TutorialStage_1_24())
    {
    }
}
