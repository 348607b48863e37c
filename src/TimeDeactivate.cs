/*
 * Returns its object to ObjectPools after timeDefaulDeactivate seconds of Play time. The timer
 * pauses outside Play and restarts from zero after each return.
 */
using UnityEngine;

public class TimeDeactivate : MonoBehaviour {
    [SerializeField]
    protected float timeDefaulDeactivate;
    protected float timeDeactivate;

	// Update is called once per frame
	void Update () {
        if (Singleton<GameManager>.Instance.gameState != GameState.Play) {
            return;
        }
        timeDeactivate += Time.deltaTime;
        if (timeDeactivate >= timeDefaulDeactivate) {
            timeDeactivate = 0;
            Singleton<ObjectPools>.Instance.Deactivate(gameObject);
        }
	}
}
