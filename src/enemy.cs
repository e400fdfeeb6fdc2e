/*
 * Enemy AI and health on a NavMeshAgent. Update picks a behavior from the player's distance and
 * layer-mask sphere checks. Long-range enemies retreat, hold and attack, chase, or patrol by
 * distance band. Melee enemies patrol, chase once they have seen the player, and attack in range.
 * A hit stuns until Stun_exit; death stops the agent, counts the kill, rolls loot, hides the
 * object after 3 s, then restores it at its spawn pose after respawnDelay more.
 */
using UnityEngine;
using UnityEngine.AI;

public class enemy : MonoBehaviour
{
    [Header("Stats")]
    [SerializeField] private int HP;
    [SerializeField] private int MaxHP;
    public healthBar Healthbar;
    [SerializeField] private ParticleSystem DeathPartivalePF;

    [Header("Respawn")]
    [SerializeField] private float respawnDelay = 10f;

    [Header("Enemy Type")]
    public bool Enemylong_range;

    [Header("AI Setup")]
    public NavMeshAgent agent;
    public Transform player;
    public LayerMask whatIsGround;
    public LayerMask WhatIsPlayer;

    [Header("Patrol")]
    public Vector3 walkPoint;
    bool WalkPointSet;
    public float walkPointRange;

    [Header("States")]
    public float sightRange;
    [Header("States")]
    public float attackRange;
    /// <summary>
    /// Long-range distance bands with the defaults: closer than 6 retreats, up to 10 attacks, up to
    /// 20 chases, and beyond that patrols. Example: 8 units away attacks.
    /// </summary>
    public float stopDistance = 10f;
    public float retreatDistance = 6f;
    public float maxChaseDistance = 20f;

    public bool plyerInSightRange;
    public bool playerInAttcakRange;
    /// <summary>
    /// Set on first sighting and cleared only on respawn, so a melee enemy keeps chasing even after
    /// the player leaves sight range.
    /// </summary>
    public bool FindPleyer;

    private bool is_dead;
    private bool is_attacking;
    private bool get_hit;

    [Header("Components")]
    [SerializeField] private Animator EnemyAnim;
    public Transform model;

    public bool IsDead() => is_dead;
    public bool IsAttacking() => is_attacking;

    private float stuckTimer;
    private Vector3 lastPosition;

    /// <summary>
    /// Spawn pose is captured in Awake, before any movement, and reused by Respawn.
    /// </summary>
    private Vector3 spawnPosition;
    private Quaternion spawnRotation;

    void Awake()
    {
        spawnPosition = transform.position;
        spawnRotation = transform.rotation;

        // The player is found by the "Player" tag, and Update uses player without a null check.
        GameObject p = GameObject.FindGameObjectWithTag("Player");
        if (p != null)
            player = p.transform;

        agent = GetComponent<NavMeshAgent>();
        EnemyAnim = GetComponent<Animator>();

        FindPleyer = false;
        // Healthbar and DeathPartivalePF are used unchecked here, so both must be assigned.
        Healthbar.SetMaxHealth(MaxHP);
        DeathPartivalePF.Stop();
    }

    void Start()
    {
        lastPosition = transform.position;
    }

    void Update()
    {
        // Stunned or dead enemies run no AI. get_hit clears only in Stun_exit or Respawn.
        if (get_hit || is_dead) return;
        if (!agent.isActiveAndEnabled || !agent.isOnNavMesh) return;

        EnemyAnim.SetFloat("speed", agent.velocity.magnitude);

        float distanceToPlayer = Vector3.Distance(transform.position, player.position);

        plyerInSightRange = Physics.CheckSphere(transform.position, sightRange, WhatIsPlayer);
        playerInAttcakRange = Physics.CheckSphere(transform.position, attackRange, WhatIsPlayer);

        if (Enemylong_range)
        {
            if (plyerInSightRange)
                FindPleyer = true;

            if (distanceToPlayer <= retreatDistance)
                Take_distance();
            else if (distanceToPlayer <= stopDistance)
                attacking();
            else if (distanceToPlayer <= maxChaseDistance)
            {
                agent.isStopped = false;
                agent.SetDestination(player.position);
            }
            else
                patroling();

            // lastPosition updates after HandleAntiStuck, so the next frame compares against this
            // frame's position.
            HandleAntiStuck();
            lastPosition = transform.position;
            return;
        }

        // These checks are not exclusive. Seen but out of attack range sets FindPleyer and then
        // chases in the same frame.
        if (!plyerInSightRange && !playerInAttcakRange)
            patroling();

        if (plyerInSightRange && !playerInAttcakRange)
            FindPleyer = true;

        if (FindPleyer && !playerInAttcakRange)
            chase();

        // Attack range wins: attacking stops the agent after any chase order from this frame.
        if (playerInAttcakRange)
            attacking();

        HandleAntiStuck();
        lastPosition = transform.position;
    }

    public void GetAttacked(int damage)
    {
        if (is_dead) return;

        // Every hit on a living enemy stuns it before damage is applied, including the killing
        // blow.
        if (HP > 0)
        {
            get_hit = true;
            EnemyAnim.CrossFade("getHit", 0.1f);
            agent.isStopped = true;
        }

        // HP may go negative; death is detected with <= 0.
        HP -= damage;
        if (Healthbar != null)
            Healthbar.SetHealth(HP);

        if (HP <= 0)
        {
            agent.isStopped = true;
            agent.ResetPath();
            DeathPartivalePF.Play();
            is_dead = true;

            // ПОДСЧЕТ УБИЙСТВА
            KillCounter.Instance?.AddKill(); // Вызываем UI при смерти

            EnemyLoot loot = GetComponent<EnemyLoot>();
            if (loot != null)
            {
                loot.RollLoot();
            }

            EnemyAnim.SetBool("dead", true);
            EnemyAnim.CrossFade("dead", 0.2f);

            // Both timers start from death: with the default delay, the enemy hides at 3 s and
            // respawns at 13 s.
            Invoke(nameof(HideEnemy), 3f);
            Invoke(nameof(Respawn), 3f + respawnDelay);
        }
    }

    void HideEnemy()
    {
        agent.enabled = false;
        gameObject.SetActive(false);
    }

    void Respawn()
    {
        gameObject.SetActive(true);

        transform.position = spawnPosition;
        transform.rotation = spawnRotation;

        // The agent is re-enabled only after the transform is back at spawn, so it resumes from
        // there.
        agent.enabled = true;

        HP = MaxHP;
        is_dead = false;
        is_attacking = false;
        get_hit = false;

        FindPleyer = false;
        WalkPointSet = false;

        stuckTimer = 0;
        lastPosition = spawnPosition;

        EnemyAnim.SetBool("dead", false);
        // Restarts Idle from time 0 on layer 0, replacing the dead pose.
        EnemyAnim.Play("Idle", 0, 0f);

        if (Healthbar != null)
            Healthbar.SetHealth(HP);

        DeathPartivalePF.Stop();
    }

    void Stun_exit()
    {
        get_hit = false;
        agent.isStopped = false;
    }

    void Death_particle_End()
    {
        DeathPartivalePF.Stop();
    }

    /// <summary>
    /// Aims for a point stopDistance beyond the player, directly away from it, then snaps it to the
    /// NavMesh within 3 units. Example: player at the origin, enemy at (3, 0, 0), target (10, 0,
    /// 0). If no NavMesh is nearby, no new destination is set.
    /// </summary>
    void Take_distance()
    {
        Vector3 awayDir = (transform.position - player.position).normalized;

        if (NavMesh.SamplePosition(
            player.position + awayDir * stopDistance,
            out NavMeshHit hit,
            3f,
            NavMesh.AllAreas))
        {
            agent.isStopped = false;
            agent.SetDestination(hit.position);
        }
    }

    void patroling()
    {
        if (!WalkPointSet)
            SearchWalkPoint();

        if (WalkPointSet)
            agent.SetDestination(walkPoint);

        // Arriving within 1 unit clears the point, so a new one is searched next frame.
        if ((transform.position - walkPoint).magnitude < 1f)
            WalkPointSet = false;
    }

    /// <summary>
    /// Offsets range over ±walkPointRange in x and z. The candidate must have ground within 2 units
    /// below the enemy's current height; otherwise the search is retried on later frames.
    /// </summary>
    void SearchWalkPoint()
    {
        float randomX = Random.Range(-walkPointRange, walkPointRange);
        float randomZ = Random.Range(-walkPointRange, walkPointRange);

        walkPoint = new Vector3(
            transform.position.x + randomZ,
            transform.position.y,
            transform.position.z + randomX);

        if (Physics.Raycast(walkPoint, -transform.up, 2f, whatIsGround))
            WalkPointSet = true;
    }

    void chase()
    {
        agent.isStopped = false;
        agent.SetDestination(player.position);
    }

    /// <summary>
    /// Stops the agent and eases toward the player at factor 5 × deltaTime. The trigger fires once
    /// and does not fire again until AttackFinish clears is_attacking.
    /// </summary>
    void attacking()
    {
        agent.isStopped = true;

        Vector3 dir = player.position - transform.position;
        dir.y = 0;

        if (dir.sqrMagnitude > 0.1f)
        {
            transform.rotation = Quaternion.Slerp(
                transform.rotation,
                Quaternion.LookRotation(dir),
                5f * Time.deltaTime);
        }

        if (!is_attacking)
        {
            is_attacking = true;
            EnemyAnim.SetTrigger("attack");
        }
    }

    public void AttackFinish()
    {
        is_attacking = false;
    }

    /// <summary>
    /// Skipped while attacking, because the agent is stopped on purpose then.
    /// </summary>
    void HandleAntiStuck()
    {
        if (is_attacking) return;
        if (!agent.isActiveAndEnabled || !agent.isOnNavMesh) return;

        // Moving less than 0.02 units per frame for over 0.5 s counts as stuck, and the path is
        // then re-issued.
        if ((transform.position - lastPosition).magnitude < 0.02f)
            stuckTimer += Time.deltaTime;
        else
            stuckTimer = 0;

        if (stuckTimer > 0.5f)
        {
            agent.ResetPath();

            // A seen player takes priority; otherwise the current walk point is reused if one is
            // set.
            if (FindPleyer)
                agent.SetDestination(player.position);

            if (!FindPleyer && WalkPointSet)
                agent.SetDestination(walkPoint);

            stuckTimer = 0;
        }
    }
}
