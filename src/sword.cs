/*
 * Enemy melee hitbox: deals damage to the player on every trigger entry.
 */
using UnityEngine;

public class sword : MonoBehaviour
{
    public int damage = 80;
    void OnTriggerEnter(Collider other)
    {
        if(other.TryGetComponent<Hoti1>(out Hoti1 player))
        {
            player.GetAttacked(damage);
        }
    }
}
