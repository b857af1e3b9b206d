/// <summary>
/// Serializable struct holding one flag that turns cross-promotion debug mode on.
/// </summary>
[System.Serializable]
public struct CrossPromotionDebugSettings
{
    public bool debugMode;
}
