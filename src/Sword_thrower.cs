/*
 * Add-on for a ranged enemy. Each frame it passes Rigidbody speed to its Animator and, while the
 * sibling enemy component reports an attack, fires the attack trigger at most once per
 * attackCooldown. ThrowKnife spawns and launches a knife, and LateUpdate pins the model's local
 * rotation after animation has run.
 */
using UnityEngine;
using UnityEngine.AI;

public class Sword_thrower : MonoBehaviour
{
    [SerializeField] private Animator SWanim;
    [SerializeField] private Rigidbody Rb;

    private enemy enemy;

    public GameObject knifePrefab;
    public Transform throwPoint;
    public float attackCooldown = 1f;

    private float cooldown;
    private bool isAttacking;

    void Awake()
    {
        if (enemy == null)
            enemy = GetComponent<enemy>();
    }

    void Update()
    {
        // The cooldown keeps going below zero while idle, so the first attack after a pause fires
        // at once.
        cooldown -= Time.deltaTime;

        if (SWanim != null)
        {
            SWanim.SetFloat("speed", Rb != null ? Rb.linearVelocity.magnitude : 0f);
        }

        if (enemy.IsAttacking() && cooldown <= 0)
        {
            atack();
            cooldown = attackCooldown;
        }
    }

    void LateUpdate()
    {
        enemy.model.localRotation = Quaternion.Euler(-90f, 0f, 90f);
    }

    private void atack()
    {
        if (enemy != null && enemy.IsDead())
            return;

        SWanim.SetTrigger("attack");
    }

    public void ThrowKnife()
    {
        // The knife is rotated 90° about Y relative to the throw point, while its impulse of 20
        // goes along throwPoint.forward. The prefab must carry a Rigidbody.
        Quaternion rotation = throwPoint.rotation * Quaternion.Euler(0, 90f , 0);
        GameObject knife = Instantiate(knifePrefab, throwPoint.position, rotation);

        Rigidbody rb = knife.GetComponent<Rigidbody>();
        rb.AddForce(throwPoint.forward * 20f, ForceMode.Impulse);
    }

    public void EndAttack()
    {
        isAttacking = false;
    }
}
