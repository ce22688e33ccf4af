/// <summary>
/// The app's logger; scripts alias Debug to it.
/// </summary>
public static class Debugger
{
}
