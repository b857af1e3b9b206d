/// <summary>
/// Three outcomes of a cross-promotion attempt: presented, not presented, or failed.
/// </summary>
public enum CrossPromotionResult
{
    Presented,
    NotPresented,
    Failed
}
