/*
 * Deactivate hands this object back to ObjectPools on demand.
 */
using UnityEngine;

public class TimeDeactivateEvent : MonoBehaviour {

	public void Deactivate() {
        Singleton<ObjectPools>.Instance.Deactivate(gameObject);
    }
}
