/*
 * Drives the player character: buffered dash and attack input, cursor-facing rotation,
 * camera-relative movement through the CharacterController, stamina, mana, shield charges, and a
 * three-hit combo read from Animator layer 2. Update runs these in a fixed order: record press
 * times, aim, read movement, stamina and mana upkeep, teleport, dash start, combo, shield,
 * rotation, then movement. The dash flag gates the rest: starting a dash cancels an attack, and
 * while dashing, walking, rotation, combo input, stamina regen and incoming damage are suspended.
 * Other components call GetAttacked, TriggerVampirism and the stat methods, which clamp values and
 * refresh the bars.
 */
using UnityEngine;

public class Hoti1 : MonoBehaviour
{
    [Header("Movement")]
    [SerializeField] private CharacterController hotiController;
    [SerializeField] private float speed = 4f;
    private Vector3 moveInput;

    /// <summary>
    /// Overwritten every Update with 4 while sprinting and 1 otherwise, so the serialized value has
    /// no lasting effect.
    /// </summary>
    [SerializeField] private float speed_mult = 1f;

    private Plane groundPlane;
    private Vector3 lookDir;
    /// <summary>
    /// Dash speed is distance over duration: 10 / 0.15 gives about 66.7 units per second.
    /// </summary>
    [SerializeField] private float dash_distance = 10f;
    [SerializeField] private float dash_duration = 0.15f;
    
    // --- НАСТРОЙКИ ОТЗЫВЧИВОСТИ (БУФЕРЫ ВВОДА) ---
    [Header("Responsiveness Settings (Отзывчивость)")]
    [SerializeField] private float rotationSpeed = 15f; // Скорость поворота (плавного разворота)
    [SerializeField] private float dashBufferTime = 0.2f; // Окно, в течение которого даш запомнится при нажатии во время удара
    /// <summary>
    /// Starting at -10 makes the buffer check fail at launch, since Time.time minus -10 is at least
    /// 10, far beyond the 0.2 s window.
    /// </summary>
    private float lastDashInputTime = -10f; // Время последнего нажатия даша

    [SerializeField] private float attackBufferTime = 0.2f; // Окно, в течение которого удар запомнится
    private float lastAttackInputTime = -10f; // Время последнего нажатия атаки
    
    private bool is_dashing; 
    private Vector3 dashDirection; 
    private float dashTime; 
    public bool IsDashing => is_dashing;


    [Header("Attack")]

    [SerializeField] private Animator anim;
    [SerializeField] private GameObject atackCol;
    [SerializeField] private ParticleSystem sword_particl;
    [SerializeField] private ParticleSystem dash_particl;
    [SerializeField] private float attackDashSpeed = 5f;
    [Header("Dash")]
    [SerializeField] private float dash_cooldown = 2f; 
    public float cooldown = 2f;

    private bool isAttacking;
    private float NexttimeAt;
    private float nextDashTime;
    private float macCombDelay = 1f;

    /// <summary>
    /// Static, so every instance shares it; a dash that cancels an attack resets it to 0.
    /// </summary>
    public static int noOfclicks = 0;
    private float LastClickedT = 0f;

    // Флаг окончания атаки
    private bool atack_end = false;
    
    [Header("Health")]
    [SerializeField] private int HP;
    [SerializeField] private int MaxHP;
    private bool is_dead;
    public healthBar Healthbar;
    
    [Header("Stamina")]
    [SerializeField] private float maxStamina = 100f;
    [SerializeField] private float dashStaminaCost = 25f;
    [SerializeField] private float sprintStaminaCost = 15f;
    [SerializeField] private float staminaRegen = 20f;
    private float currentStamina;
    public StaminaBar staminaBar; 
    
    /// <summary>
    /// Delay before stamina regenerates. Sprinting or starting a dash sets it to 1 s, and it only
    /// counts down while neither is happening.
    /// </summary>
    private float regenTimer;

    [Header("Mana & Teleport (Мана и Телепорт)")]
    public ManaBar manaBar;
    [SerializeField] private float maxMana = 100f;
    [SerializeField] private float manaRegen = 8f;
    [SerializeField] private float teleportManaCost = 30f;
    [SerializeField] private KeyCode teleportKey = KeyCode.G;
    [SerializeField] private float maxTeleportDistance = 15f;
    private float currentMana;

    [Header("Perks")]
    public bool isVampirismActive = false;
    public int vampirismHealAmount = 1;
    [Header("Shield Ability (Щит неуязвимости)")]
    public bool isShieldAbilityUnlocked = false;
    [SerializeField] private float shieldDuration = 3f;
    [SerializeField] private KeyCode shieldKey = KeyCode.E;
    [SerializeField] private int currentShieldCharges = 3;
    /// <summary>
    /// A charge is ready once its timer reaches 300. The ready count is the number of full timers,
    /// so each entry recharges on its own from 0.
    /// </summary>
    [SerializeField] private float[] chargeTimers = new float[] { 300f, 300f, 300f }; // 300 секунд = 5 минут

    private bool isInvulnerable = false;

    /// <summary>
    /// Adds only positive amounts, each capped at its maximum, and refreshes the matching bar, so
    /// this never lowers a stat. Example: HP 90, MaxHP 100, hpAmount 25 gives HP 100.
    /// </summary>
    public void RestoreStats(int hpAmount, float manaAmount, float staminaAmount)
    {
        if (hpAmount > 0)
        {
            HP = Mathf.Min(HP + hpAmount, MaxHP);
            if (Healthbar != null) Healthbar.SetHealth(HP);
            Debug.Log($"<color=cyan>[Hoti1]</color> Лечение сработало! Текущее ХП: {HP}");
        }

        if (manaAmount > 0)
        {
            currentMana = Mathf.Min(currentMana + manaAmount, maxMana);
            if (manaBar != null) manaBar.UpdateMana(currentMana, maxMana);
        }
        
        if (staminaAmount > 0)
        {
            currentStamina = Mathf.Min(currentStamina + staminaAmount, maxStamina);
            if (staminaBar != null) staminaBar.UpdateStamina(currentStamina, maxStamina);
        }
    }

    /// <summary>
    /// Raises only the maximums; current values are unchanged. Only the health bar is refreshed
    /// here, while the mana and stamina bars pick up the new maximums on the next Update.
    /// </summary>
    public void AddMaxStats(int hpBonus, float manaBonus, float staminaBonus)
    {
        MaxHP += hpBonus;
        if (Healthbar != null)
        {
            Healthbar.SetMaxHealth(MaxHP);
            Healthbar.SetHealth(HP);
        }

        maxMana += manaBonus;
        maxStamina += staminaBonus;
        Debug.Log($"[Hoti1] Получен бафф от экипировки! MaxHP: {MaxHP}");
    }

    /// <summary>
    /// Reverses AddMaxStats and clamps current values to the lowered maximums. Example: HP 120 with
    /// MaxHP dropping from 130 to 100 becomes 100.
    /// </summary>
    public void RemoveMaxStats(int hpBonus, float manaBonus, float staminaBonus)
    {
        MaxHP -= hpBonus;
        HP = Mathf.Min(HP, MaxHP);
        if (Healthbar != null)
        {
            Healthbar.SetMaxHealth(MaxHP);
            Healthbar.SetHealth(HP);
        }

        maxMana -= manaBonus;
        currentMana = Mathf.Min(currentMana, maxMana);

        maxStamina -= staminaBonus;
        currentStamina = Mathf.Min(currentStamina, maxStamina);
        
        Debug.Log($"[Hoti1] Экипировка снята. MaxHP: {MaxHP}");
    }

    /// <summary>
    /// Healthbar is used without a null check, so it must be assigned before Awake runs.
    /// hotiController and anim are replaced by this GameObject's own components.
    /// </summary>
    void Awake()
    {
        hotiController = GetComponent<CharacterController>();
        groundPlane = new Plane(Vector3.up, Vector3.zero);

        anim = GetComponent<Animator>();
        Healthbar.SetMaxHealth(MaxHP);
        
        currentMana = maxMana;
        currentStamina = maxStamina; 
    }

    /// <summary>
    /// atackCol and both particle systems must be assigned, since they are used unchecked.
    /// </summary>
    void Start()
    {
        atackCol.SetActive(false);
        sword_particl.Stop();
        dash_particl.Stop();
    }
    
    void Update()
    { 
        // Если Хоти мертв — он не может ввести ни одну команду!
        if (is_dead) return; 
        
        // While paused, no input is read and no timers advance.
        if (Time.timeScale == 0f)
        {
            return;
        }

        // --- 0. ЛОГИКА БУФЕРА ВВОДА ---
        // Запоминаем моменты нажатия кнопок в реальном времени
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Stores the press time instead of acting on it, so a press made during an attack or
            // cooldown still fires the dash if it becomes possible within dashBufferTime.
            lastDashInputTime = Time.time;
        }
        if (Input.GetMouseButtonDown(0))
        {
            lastAttackInputTime = Time.time;
        }

        // 1. Логика поворота (Курсором)
        Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Casts against the horizontal plane at y = 0. If the cursor ray never meets it, lookDir
        // keeps its previous value.
        if (groundPlane.Raycast(cameraRay, out float rayLength))
        {
            Vector3 pointTolook = cameraRay.GetPoint(rayLength);
            lookDir = pointTolook - transform.position;
            lookDir.y = 0; 
        }

        // 2. Логика движения (WASD) относительно камеры
        float horizontalInput = Input.GetAxisRaw("Horizontal");
        float verticalInput = Input.GetAxisRaw("Vertical");

        Vector3 camForward = Camera.main.transform.forward;
        Vector3 camRight = Camera.main.transform.right;

        // Flattening the camera axes keeps a tilted camera from shortening forward movement;
        // normalizing afterwards restores unit length.
        camForward.y = 0;
        camRight.y = 0;

        camForward.Normalize();
        camRight.Normalize();

        if (!is_dashing)
        {
            // Normalized so diagonal input is not faster: (1, 1) gives length 1, not about 1.41.
            moveInput = (camForward * verticalInput + camRight * horizontalInput).normalized;
        }
        else
        {
            moveInput = Vector3.zero;
        }
        
        // Sprint needs Shift, actual movement and some stamina left. At 15 per second and 60 fps,
        // this drains about 0.25 per frame.
        bool isActuallySprinting = Input.GetKey(KeyCode.LeftShift) && moveInput.sqrMagnitude > 0.01f && currentStamina > 0;

        if (isActuallySprinting)
        {
            currentStamina -= sprintStaminaCost * Time.deltaTime;
            regenTimer = 1.0f;
            if (currentStamina < 0) currentStamina = 0;
        }
        else if (!is_dashing)
        {
            // After sprinting or dashing stops, stamina waits 1 s, then regains 20 per second up
            // to maxStamina.
            if (regenTimer > 0) regenTimer -= Time.deltaTime;
            else if (currentStamina < maxStamina)
            {
                currentStamina += staminaRegen * Time.deltaTime;
                if (currentStamina > maxStamina) currentStamina = maxStamina;
            }
        }

        if (currentMana < maxMana)
        {
            currentMana += manaRegen * Time.deltaTime;
            if (currentMana > maxMana) currentMana = maxMana;
        }
        if (manaBar != null) manaBar.UpdateMana(currentMana, maxMana);

        // This only checks that enough mana exists; mana is deducted inside the teleport call, and
        // only if an enemy is found.
        if (Input.GetKeyDown(teleportKey) && currentMana >= teleportManaCost && !is_dead && !is_dashing)
        {
            TryTeleportToNearestEnemy();
        }

        if (staminaBar != null)
        {
            staminaBar.UpdateStamina(currentStamina, maxStamina);
        }

        anim.SetBool("is_Walking", moveInput.sqrMagnitude > 0.01f);
        anim.SetBool("is_Running", isActuallySprinting);

        speed_mult = isActuallySprinting ? 4f : 1f;


        // 3. ЛОГИКА DASH (С БУФЕРИЗАЦИЕЙ И cancel ПРИ АТАКЕ!)
        // Если нажали Space (или буфер не истек) и мы не в даше, и кулдаун прошел, и есть стамина:
        if (Time.time - lastDashInputTime <= dashBufferTime && !is_dashing && Time.time >= nextDashTime && currentStamina >= dashStaminaCost)
        {
            // Если даш нажат во время атаки, сначала принудительно сбрасываем удар
            if (isAttacking)
            {
                EndAttack(); // Выключаем коллайдер и частицы удара
                
                // Сбрасываем флаги ударов в Animator
                anim.SetBool("at_1", false);
                anim.SetBool("at_2", false);
                anim.SetBool("at_3", false);
                noOfclicks = 0;
            }

            // The gate above requires currentStamina >= dashStaminaCost, so this subtraction
            // cannot go negative.
            currentStamina -= dashStaminaCost;
            regenTimer = 1.0f;
            
            // Сбрасываем буфер Dash до моментального запуска
            lastDashInputTime = -10f;
            
            // Dash uses transform.forward, which is the cursor-facing rotation built up over
            // previous frames.
            Dash();
            // Cooldown is measured from the dash start, so the 2 s default includes the 0.15 s
            // dash itself.
            nextDashTime = Time.time + dash_cooldown; 
        }

        // 4. ЛОГИКА АТАКИ (С БУФЕРИЗАЦИЕЙ)
        
        // Проверяем наличие нажатия в пределах буферного окна (на лету!)
        bool hasAttackBuffer = (Time.time - lastAttackInputTime <= attackBufferTime);
        
        // Layer 2 holds the arm attacks. Its state is read once and used both for isAttacking and
        // for the combo decisions below.
        AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(2);
        
        // Мы атакуем, пока слой 2 не находится в состоянии Empty_Arms.
        // Если слой перешел в любую анимацию атаки — состояние Empty_Arms становится false, и isAttacking тут же становится true.
        isAttacking = !stateInfo.IsName("Empty_Arms");
        
        if (atackCol != null)
        {
            // The hitbox follows the animator each frame: it is on while layer 2 plays anything
            // other than Empty_Arms.
            atackCol.SetActive(isAttacking);
        }

        // Динамически включаем/выключаем сам слой:
        anim.SetLayerWeight(2, isAttacking ? 1f : 0f);

        // --- ЛОГИКА КОМБО-УДАРОВ ---
        
        // Мы просто смотрим: если в инпуте есть буфер (последний клик был менее 0.2 сек назад) 
        // и состояние меняется с одной фазы на следующую ->
        if (hasAttackBuffer && !is_dashing)
        {
            // A press is consumed by resetting its time to -10, so one click advances the combo
            // once.
            if (stateInfo.IsName("Empty_Arms"))
            {
                // Первый удар
                anim.CrossFade("Hoti_arm_attack_light_1", 0.1f, 2);
                lastAttackInputTime = -10f; 
            }
            else if (stateInfo.IsName("Hoti_arm_attack_light_1") && stateInfo.normalizedTime > 0.4f)
            {
                // Второй удар
                anim.CrossFade("Hoti_arm_attack_light_2", 0.1f, 2);
                lastAttackInputTime = -10f; 
            }
            else if (stateInfo.IsName("Hoti_arm_attack_light_2") && stateInfo.normalizedTime > 0.4f)
            {
                // Третий удар
                anim.CrossFade("Hoti_arm_attack_light_3", 0.1f, 2);
                lastAttackInputTime = -10f; 
            }
        }
        
        // --- ЛОГИКА ЗАРЯДОВ ЩИТА НЕУЯЗВИМОСТИ ---
        if (isShieldAbilityUnlocked)
        {
            // Ready charges are recounted from the timers every frame, so currentShieldCharges is
            // derived and never decremented directly.
            int activeCharges = 0;
            for (int i = 0; i < chargeTimers.Length; i++)
            {
                if (chargeTimers[i] < 300f)
                {
                    chargeTimers[i] += Time.deltaTime;
                    if (chargeTimers[i] > 300f) chargeTimers[i] = 300f;
                }
                if (chargeTimers[i] >= 300f) activeCharges++;
            }
            currentShieldCharges = activeCharges;

            if (Input.GetKeyDown(shieldKey) && !is_dead && !isInvulnerable)
            {
                // One press spends the first ready charge and starts one shield. The
                // !isInvulnerable guard keeps presses from spending charges while a shield is
                // running.
                for (int i = 0; i < chargeTimers.Length; i++)
                {
                    if (chargeTimers[i] >= 300f)
                    {
                        chargeTimers[i] = 0f;
                        StartCoroutine(ActivateInvulnerability());
                        break;
                    }
                }
            }
        }

        // 5. Вращение объекта к курсору
        if (lookDir.sqrMagnitude > 0.1f && !is_dashing) 
        {
            Quaternion lookRot = Quaternion.LookRotation(lookDir);
            // Moves a fraction rotationSpeed × deltaTime of the remaining angle each frame: 15 ×
            // 1/60 is 0.25, giving eased turning.
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, rotationSpeed * Time.deltaTime);
        }

        // 6. Финальное применение перемещения через CharacterController
        if (!is_dashing && moveInput.sqrMagnitude > 0.01f)
        {
            float currentSpeed = speed * speed_mult;
            
            // ЗАМЕДЛЕНИЕ ВО ВРЕМЯ АТАКИ
            if (isAttacking)
            {
                // Во время атаки скорость равна 0.6 от базовой
                currentSpeed = speed * 0.6f; 
            }

            hotiController.Move(moveInput * currentSpeed * Time.deltaTime); 
        }
        
        // Логика затухания дэша и финальное перемещение во время дэша
        if (is_dashing)
        {
            // Time is compared after moving, so a 0.15 s dash at 60 fps takes about 9 frames of
            // roughly 1.1 units each, covering about dash_distance.
            dashTime += Time.deltaTime;
            
            // Скорость в Юнити-единицах: пройти дистанцию (dash_distance) за время (dash_duration)
            float currentDashSpeed = dash_distance / dash_duration;
            
            // Двигаем персонажа вручную в рывок (CharacterController обработает коллизии со стенами автоматически!)
            hotiController.Move(dashDirection * currentDashSpeed * Time.deltaTime);

            if (dashTime >= dash_duration)
            {
                DashEnd();
            }
        }
        
    }
    /// <summary>
    /// Sword particles only play when the cursor is more than 1 unit away, since squared length 1
    /// equals length 1.
    /// </summary>
    void Attacking()
    {
        isAttacking = true;
        atackCol.SetActive(true);
        if(lookDir.sqrMagnitude > 1f)
        {
            sword_particl.Play();
        }
        
    }
    void AttackToIdle()
    {
        atack_end = true;
    }
    void attackidledone()
    {
        atack_end = false;
    }

    // Принудительный сброс удара
    void EndAttack()
    {
        isAttacking = false;
        atackCol.SetActive(false);
        // Stopping the particles is needed here because the animator-driven hitbox toggle in
        // Update never touches them.
        sword_particl.Stop();
    }
    /// <summary>
    /// Hits are ignored while dead, dashing or shielded, so a dash also grants invulnerability. HP
    /// can drop below zero. is_dead latches, and after that both this method and Update return at
    /// once.
    /// </summary>
    public void GetAttacked(int damage)
    {
        // НЕУЯЗВИМОСТЬ: проверяем щит
        if (is_dead || is_dashing || isInvulnerable) return;
        
        HP -= damage;
        // Healthbar is used unchecked here, unlike the other health updates.
        Healthbar.SetHealth(HP);

        if ( HP <= 0)
        {
            is_dead = true;
            Debug.Log(HP);
            anim.SetTrigger("is_dead");
            // A zero-length CrossFade jumps straight into the dead state.
            anim.CrossFade("dead",  0.0f);
        }
    }
    
    /// <summary>
    /// Heals only a living, injured player and clamps at MaxHP. Example: HP 99, MaxHP 100, heal 5
    /// gives 100.
    /// </summary>
    public void TriggerVampirism()
    {
        if (isVampirismActive && !is_dead && HP < MaxHP)
        {
            HP += vampirismHealAmount;
            if (HP > MaxHP)
            {
                HP = MaxHP;
            }
            if (Healthbar != null)
            {
                Healthbar.SetHealth(HP);
            }
            Debug.Log($"Вампиризм сработал! Восстановлено {vampirismHealAmount} HP. Текущее здоровье: {HP}");
        }
    }
    
    /// <summary>
    /// WaitForSeconds uses scaled time, so the shield does not run down while the game is paused.
    /// </summary>
    private System.Collections.IEnumerator ActivateInvulnerability()
    {
        isInvulnerable = true;
        Debug.Log("Хоти активировал временную неуязвимость!");
        yield return new WaitForSeconds(shieldDuration);
        isInvulnerable = false;
        Debug.Log("Неуязвимость закончилась.");
    }

    /// <summary>
    /// The dash follows current facing, which points at the cursor, not the WASD direction.
    /// </summary>
    void Dash()
    {
        is_dashing = true;
        dashTime = 0f;
        
        dashDirection = transform.forward; 
        dashDirection.Normalize();
        
        anim.SetBool("is_dashing", true);

        // Переключаем на анимацию даша в слое 1 (CrossFade 0.1f),
        // даже если анимация удара еще не завершилась.
        if (!anim.GetBool("is_Running"))
        {
            anim.CrossFade("Hoti_arm_walk_to_dash1", 0.1f, 1);
        }
        else
        {
            anim.CrossFade("Hoti_arm_run_to_dash1", 0.1f, 1);
        }
        
        dash_particl.Play();
    }
    
    public void DashEnd()
    {
        is_dashing = false;
        anim.SetBool("is_dashing", false);
        dash_particl.Stop();
    }
    
    /// <summary>
    /// Picks the closest "Enemy"-tagged object within maxTeleportDistance. It lands 1.5 units from
    /// it on the player's side and faces it. Example: player at the origin, enemy at (10, 0, 0),
    /// landing at (8.5, 0, 0).
    /// </summary>
    private void TryTeleportToNearestEnemy()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        GameObject nearestEnemy = null;
        float minDistance = Mathf.Infinity;

        foreach (GameObject enemy in enemies)
        {
            float distance = Vector3.Distance(transform.position, enemy.transform.position);
            if (distance < minDistance)
            {
                if (distance <= maxTeleportDistance)
                {
                    minDistance = distance;
                    nearestEnemy = enemy;
                }
            }
        }

        if (nearestEnemy != null)
        {
            currentMana -= teleportManaCost;
            
            Vector3 directionToPlayer = (transform.position - nearestEnemy.transform.position).normalized;
            // If both positions coincide, normalizing gives zero, so the enemy's forward is used
            // to avoid landing on top of it.
            if (directionToPlayer == Vector3.zero) directionToPlayer = nearestEnemy.transform.forward;

            Vector3 targetPos = nearestEnemy.transform.position + (directionToPlayer * 1.5f);

            // The controller is switched off around the direct position write so the write takes
            // effect.
            if (hotiController != null) hotiController.enabled = false;
            transform.position = targetPos;
            if (hotiController != null) hotiController.enabled = true;

            // This local variable hides the field, so cursor aim is untouched; the next Update
            // recomputes aim from the cursor.
            Vector3 lookDir = nearestEnemy.transform.position - transform.position;
            lookDir.y = 0;
            if (lookDir.sqrMagnitude > 0.1f) transform.rotation = Quaternion.LookRotation(lookDir);

            Debug.Log($"Успешный телепорт к {nearestEnemy.name}!");
        }
        else
        {
            Debug.Log("Нет врагов поблизости для телепортации.");
        }
    }
}
