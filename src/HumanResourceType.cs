/// <summary>
/// Kinds of human units; Count ends the list, so it equals 8, including None.
/// </summary>
public enum HumanResourceType
{
    None,
    Worker,
    Waterguy,
    Animalhunter,
    Ghosthunter,
    Securityguard,
    Burglar,
    Demoguy,

    Count
}
