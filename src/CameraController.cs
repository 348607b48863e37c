/*
 * Shakes the camera while timeDeShake is positive, then snaps it back to the position captured in
 * Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraController : Singleton<CameraController>
{
    [HideInInspector]
    public float timeDeShake;
    private Vector3 positionDefault;

    private void Start()
    {
        positionDefault = this.transform.position;
    }

    private void Update()
    {
        if (timeDeShake > 0)
        {
            timeDeShake -= Time.deltaTime;
            // The jitter adds to the current position, so the camera random-walks by up to 0.02
            // per frame. Casting to Vector2 drops z, which is why the next line restores z to −10.
            this.transform.position = (Vector2)this.transform.position + Random.insideUnitCircle * 0.02f;
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -10);
        }
        else if (timeDeShake <= 0)
        {
            this.transform.position = positionDefault;
        }

    }
}
