/*
 * A flying coin that reparents itself to target and eases toward it each frame. Within 5 units, it
 * plays the coin sound, credits indexCoin (10) through GameManager, and destroys itself.
 */
using UnityEngine;

public class ImageCoin : MonoBehaviour {
    public GameObject target;
    [SerializeField]
    private float speed;
    private int indexCoin = 10;

    void Update() {
        transform.SetParent(target.transform);
        transform.position = Vector3.Lerp(transform.position, target.transform.position, speed * Time.deltaTime);

        if ((transform.position - target.transform.position).magnitude < 5) {
            Singleton<AudioManager>.Instance.Play("Coin");

            Singleton<GameManager>.Instance.OnCoin(indexCoin);
            
            Destroy(gameObject);
        }
    }
}
