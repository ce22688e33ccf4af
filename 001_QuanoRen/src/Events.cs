public enum Events
{
    StageChanged
}
