/// <summary>
/// Chapter 6: no stages, so it completes as soon as it starts.
/// </summary>
public class TutorialSuite6 : TutorialSuite
{
    public TutorialSuite6(int index)
        : base(index)
    {
    }
}
