/// <summary>
/// Progression flags. Level1's bridge trigger sets TutorialFinished, and its blocker is keyed to
/// that flag.
/// </summary>
public enum EProgressionFlags
{
    TutorialFinished
}
