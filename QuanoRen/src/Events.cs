/// <summary>
/// Event names for EventManager; StageManager raises StageChanged.
/// </summary>
public enum Events
{
    StageChanged
}
