/*
 * Reports each collider entering a pocket trigger to the match manager, which filters them by tag.
 */
using UnityEngine;

public class PocketScr : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    private void OnTriggerEnter(Collider col) {
        MatchManager.instance.SomeThingHitPocket(col.gameObject);
    }
}
