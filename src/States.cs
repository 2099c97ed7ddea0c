/// <summary>
/// Enums naming quality levels, page types, social manager states and tray animation states.
/// </summary>
public enum QualityLevel
{
    Low,
    High
}

public enum PageTypes
{
    LoadingPage,
    GamePage
}

public enum SocialManagerStates
{
    Idle
}

public enum TrayStates
{
    Idle,
    Appearing,
    Delay,
    Counting,
    Showing,
    Disappearing
}
