// Stand-in for the Prime31 plugin base classes (third-party): DTOBase, the base of the Play Game
// Services data objects (GPGAchievementMetadata, ...), and MonoBehaviourGUI, the base of
// StoreKitGUIManager. The game uses them only as base classes.
using UnityEngine;

namespace Prime31
{
	public class DTOBase
	{
	}

	public class MonoBehaviourGUI : MonoBehaviour
	{
	}
}
