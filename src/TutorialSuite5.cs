/// <summary>
/// Chapter 5: no stages, so it completes as soon as it starts.
/// </summary>
public class TutorialSuite5 : TutorialSuite
{
    public TutorialSuite5(int index)
        : base(index)
    {
    }
}
