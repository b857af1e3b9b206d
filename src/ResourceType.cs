/// <summary>
/// Resource, carried-icon and special-resource kinds, each ending in a Count member where one
/// exists.
/// </summary>
public enum ResourceType
{
    Tool = 0,
    Seed = 1,
    Wood = 2,
    Rock = 3,
    Cash = 4,

    Count // == 5
}

/// <summary>
/// First four icons share ResourceType values, but Cash is 7 here, not 4.
/// </summary>
public enum CarryIconId
{
    Tool = ResourceType.Tool,
    Seed = ResourceType.Seed,
    Wood = ResourceType.Wood,
    Rock = ResourceType.Rock,

	Water = 4,
	Water2 = 5,
	Water3 = 6,

    Cash = 7,
	Time = 8,

	TNT = 10
}

public enum SpecialResourceType
{
    Water = 0,
    Time = 1,
    CashBack = 2,
    ScoreExtra = 3,
    Tnt = 4,

    Count = 5
}
