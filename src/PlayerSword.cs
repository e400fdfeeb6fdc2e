using UnityEngine;

/// <summary>
/// Player weapon trigger: deals a fixed 15 damage to each living enemy entered and triggers vampirism.
/// </summary>
public class PlayerSword : MonoBehaviour
{
    private Hoti1 playerScript;

    private void Start()
    {
        
        // Looked up in parent because the collider is a child of the player.
        playerScript = GetComponentInParent<Hoti1>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent<enemy>(out enemy enemyScript) && !enemyScript.IsDead())
        {
            enemyScript.GetAttacked(15);
            
            if (playerScript != null)
            {
                playerScript.TriggerVampirism();
            }
        }
    }
}
