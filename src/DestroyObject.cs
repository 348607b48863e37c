/*
 * Returns any object tagged Bullet to the pool, whether it hits a solid collider or a trigger.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour
{
    //Destroy Bullet when collision with Object
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Bullet")
        {
            Singleton<ObjectPools>.Instance.Deactivate(other.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Bullet")
        {
            Singleton<ObjectPools>.Instance.Deactivate(other.gameObject);
        }
    }
}
