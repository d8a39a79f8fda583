/// <summary>
/// Chapter 4: no stages, so it completes as soon as it starts.
/// </summary>
public class TutorialSuite4 : TutorialSuite
{
    public TutorialSuite4(int index)
        : base(index)
    {
    }
}
