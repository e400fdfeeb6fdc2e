/*
 * Enemy projectile: it damages the player on trigger contact and is destroyed on any trigger hit,
 * or after lifeTime seconds if it hits nothing.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public float lifeTime = 3f;
    public int damage = 50;

    void Start()
    {
        Destroy(gameObject, lifeTime);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent<Hoti1>(out Hoti1 hoti))
        {
            hoti.GetAttacked(damage);
        }

        Destroy(gameObject);
    }
}
