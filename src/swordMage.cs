/*
 * Add-on for a melee enemy. While the enemy component reports an attack, it starts one swing: it
 * enables the hitbox, fires the trigger and jumps to the attack clip. It starts no other swing
 * until EndAttack disables the hitbox and clears the flag.
 */
using UnityEngine;
using UnityEngine.AI;

public class swordMage : MonoBehaviour
{
    [SerializeField] private Animator SWanim;
    [SerializeField] private Rigidbody Rb;

    private enemy enemy;

    [SerializeField] private float moveSpeed;
    [SerializeField] private GameObject atackCol;

    private bool isAttacking;

    void Awake()
    {
        if (enemy == null)
            enemy = GetComponent<enemy>();
    }

    void Update()
    {
        if (SWanim != null)
        {
            SWanim.SetFloat("speed", Rb != null ? Rb.linearVelocity.magnitude : 0f);
        }

        if (enemy.IsAttacking())
        {
            atack();
        }
    }

    void LateUpdate()
    {
        // Runs after animation each frame, so this fixed local rotation overrides whatever the
        // Animator wrote to the model.
        enemy.model.localRotation = Quaternion.Euler(-90f, 0f, 90f);
    }

    private void atack()
    {
        if (enemy != null && enemy.IsDead())
            return;

        if (!isAttacking) 
        {
            atackCol.SetActive(true);
            isAttacking = true;

            SWanim.SetTrigger("attack");

            // A zero-length CrossFade jumps straight into the attack clip without blending.
            SWanim.CrossFade("Armature|smg_atc", 0f);
        }
    }

    public void EndAttack()
    {
        if (atackCol != null)
            atackCol.SetActive(false);

        isAttacking = false;
    }
}
