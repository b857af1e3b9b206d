/*
 * Swaps scene art. Awake hides the alternate background and every path mud object, and
 * PerformM02Switch hides the main background and shows the alternate one together with all the
 * muds.
 */
using UnityEngine;

public class Special_M02Controller : MonoBehaviour 
{
    public GameObject m_Background;
    public GameObject m_BackgroundB;
    public GameObject[] m_PathMuds;
    
	private void Awake() 
    {
        m_BackgroundB.SetActive(false);
        foreach (GameObject pathMud in m_PathMuds)
        {
            pathMud.SetActive(false);
        }
	}
	
    public void PerformM02Switch()
    {
        m_Background.SetActive(false);
        m_BackgroundB.SetActive(true);
        foreach (GameObject pathMud in m_PathMuds)
        {
            pathMud.SetActive(true);
        }
    }
}
