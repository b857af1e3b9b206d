using UnityEngine;

public class standWorkerDummy : MonoBehaviour {
	public GameObject standWorkerPrefab;
	
	// This is a dummy scipt so dummy that it takes care of also the instantiation
	void Awake ()
	{
		// Replaces itself with the prefab instance under the same parent and scale, hands it to
		// the parent's Stand, then destroys itself.
		if (standWorkerPrefab != null)
		{
			GameObject obj = Instantiate (standWorkerPrefab, transform.position, Quaternion.identity) as GameObject;
			obj.transform.parent = transform.parent;
			obj.transform.localScale = transform.localScale;
			
			Stand stand = transform.parent.GetComponent<Stand>();
			stand.ConnectStandWorker( obj );
			Destroy(gameObject);
		}
	}
}
