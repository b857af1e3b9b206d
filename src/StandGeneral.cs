/*
 * Runs a general stand that holds one instance of each of the four resource types and shows
 * whichever resource the player has least of. Start creates the four instances hidden at the
 * placeholder's position, gives each its level-one subtype and registers it with this stand. It
 * then replaces the placeholder with the tool instance before base Start runs. Every respawn makes
 * the choice again before the base respawn.
 */
using UnityEngine;

public class StandGeneral : Stand
{
    public GameObject m_ToolResPrefab;
    public GameObject m_SeedResPrefab;
    public GameObject m_WoodResPrefab;
    public GameObject m_RockResPrefab;

    private ObjectBase m_ToolGenResObject;
    private ObjectBase m_SeedGenResObject;
    private ObjectBase m_WoodGenResObject;
    private ObjectBase m_RockGenResObject;

    protected override void Start()
    {
        m_ToolGenResObject = (Instantiate(m_ToolResPrefab, m_GeneratedResource.transform.position, Quaternion.identity) as GameObject).GetComponent<ObjectBase>();
        m_SeedGenResObject = (Instantiate(m_SeedResPrefab, m_GeneratedResource.transform.position, Quaternion.identity) as GameObject).GetComponent<ObjectBase>();
        m_WoodGenResObject = (Instantiate(m_WoodResPrefab, m_GeneratedResource.transform.position, Quaternion.identity) as GameObject).GetComponent<ObjectBase>();
        m_RockGenResObject = (Instantiate(m_RockResPrefab, m_GeneratedResource.transform.position, Quaternion.identity) as GameObject).GetComponent<ObjectBase>();

        m_ToolGenResObject.gameObject.SetActive(false);
        m_SeedGenResObject.gameObject.SetActive(false);
        m_WoodGenResObject.gameObject.SetActive(false);
        m_RockGenResObject.gameObject.SetActive(false);

        m_ToolGenResObject.switchSubType("toolResStandOne", false, true);
        m_SeedGenResObject.switchSubType("seedResStandOne", false, true);
        m_WoodGenResObject.switchSubType("woodResStandOne", false, true);
        m_RockGenResObject.switchSubType("rockResStandOne", false, true);

        m_ToolGenResObject.setOwnedByStand(this);
        m_SeedGenResObject.setOwnedByStand(this);
        m_WoodGenResObject.setOwnedByStand(this);
        m_RockGenResObject.setOwnedByStand(this);

        // The placeholder is destroyed and m_GeneratedResource points at the tool instance, so
        // base Start, which reads m_GeneratedResource, uses an instance created here.
        Destroy(m_GeneratedResource);
        m_GeneratedResource = m_ToolGenResObject.gameObject;

        base.Start();
    }

    protected override void switchGeneratedResource()
    {
        ResourceManager resourceManager = ResourceManager.Instance;

        // Find the minimum resource value. When two values are identical the smaller ResourceType value should be used.
        // NOTE: The smaller value is used because of a requirement specification. It is easy to change this behaviour!
        int tempGenResValue;
        int minGenResValue = -1;
        int minGenRes = -1;
        // Strict less-than keeps the earliest index on ties. Amounts of 5, 3, 3 and 7 for
        // ResourceType 0 to 3 pick index 1, which is the seed instance.
        for (int i = 0; i < 4; ++i)
        {
            tempGenResValue = resourceManager.GetResource((ResourceType)i);
            if (minGenRes == -1 || tempGenResValue < minGenResValue)
            {
                minGenRes = i;
                minGenResValue = tempGenResValue;
            }
        }

        // All four instances are hidden first, so only the chosen one is active afterwards.
        m_ToolGenResObject.gameObject.SetActive(false);
        m_SeedGenResObject.gameObject.SetActive(false);
        m_WoodGenResObject.gameObject.SetActive(false);
        m_RockGenResObject.gameObject.SetActive(false);

        if (minGenRes == 0)
            m_GenResObject = m_ToolGenResObject;
        else if (minGenRes == 1)
            m_GenResObject = m_SeedGenResObject;
        else if (minGenRes == 2)
            m_GenResObject = m_WoodGenResObject;
        else if (minGenRes == 3)
            m_GenResObject = m_RockGenResObject;

        m_GenResObject.gameObject.SetActive(true);
    }
    
    protected override void respawnResource()
    {
        // The choice is made first, so the base respawn and its sound, which depends on the
        // balance ID, use the newly chosen object.
        switchGeneratedResource();
        base.respawnResource();
    }
}
