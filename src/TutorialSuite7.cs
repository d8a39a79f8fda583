/// <summary>
/// Chapter 7: no stages, so it completes as soon as it starts.
/// </summary>
public class TutorialSuite7 : TutorialSuite
{
    public TutorialSuite7(int index)
        : base(index)
    {
    }
}
