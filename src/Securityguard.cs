/// <summary>
/// Worker whose resource type is set to Securityguard after base Awake.
/// </summary>
public class Securityguard : Worker
{
    protected override void Awake()
    {
        base.Awake();

        m_HumanResourceType = HumanResourceType.Securityguard;
    }
}
