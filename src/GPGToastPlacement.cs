/// <summary>
/// Where a toast appears on screen: top, bottom or center.
/// </summary>
public enum GPGToastPlacement
{
    Top,
    Bottom,
    Center
}
