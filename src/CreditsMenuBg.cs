/*
 * Clicking the credits background advances its parent CreditsMenu to the next page.
 */
using UnityEngine;

public class CreditsMenuBg : MonoBehaviour
{
	void OnSortedMouseUpAsButton()
	{
		transform.parent.GetComponent<CreditsMenu>().ShowNextPage();
	}
}
