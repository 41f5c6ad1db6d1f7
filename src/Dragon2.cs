/*
 * Controls one dragon enemy each frame. It turns and walks toward the object named Soldier, starts
 * an attack when in range and launches a fireball partway into the attack animation. Triggers
 * apply bullet and flame damage, and flame contact leaves it burning for a while. On death it
 * reports to GameProgress and removes itself. HP is the shared state: the trigger callbacks and
 * Damaged lower it, and HPManager, called later in the same Update, acts on it, while speed
 * multipliers, the 360-second cutoff and the night boost are read every frame from GameProgress
 * and SunScript.
 */
using UnityEngine;

public class Dragon2 : MonoBehaviour
{
    private GameObject Dragon;
    private GameObject Player;
    private Animator Animator;
    private Soldier SD;
    private GameProgress GP;
    private SunScript Sun;

    /// <summary>
    /// Current health, set to HPMax in Start; it may drop below zero, and HPManager treats any
    /// value at or below zero as dead.
    /// </summary>
    private float HP;
    public float HPMax;
    /// <summary>
    /// Stays true until the one-time death bookkeeping in HPManager has run.
    /// </summary>
    private bool CheckDeadAnimation;

    public float MoveSpeed;
    /// <summary>
    /// Keeps the configured MoveSpeed while Move scales it for one frame, so the multipliers do not
    /// compound from frame to frame.
    /// </summary>
    private float MoveSpeedBackUp;
    public float MoveSpeedPercent;
    public float Distance;
    public float RotateSpeed;

    /// <summary>
    /// Seconds until another attack may start; set to 1 after each start.
    /// </summary>
    private float AttackDelay;
    /// <summary>
    /// Seconds left in the current Attack state before the fireball launches; set back to 0.4 on
    /// every frame the state is not Attack.
    /// </summary>
    private float AttackAnimationDelay;
    private bool AttackOnce;
    public GameObject FireBall;
    public Transform FireBallSpawn;
    public float FireBallSpeed;
    public GameObject HitEffect;

    /// <summary>
    /// These three timers count down in Damaged and may sit far below zero, which simply means
    /// ready or expired.
    /// </summary>
    private float FlamePerSecond;
    private float DotDamageTimer;
    private float DotPerSecond;
    public Transform BurnZone;
    public GameObject BurnEffect;
    /// <summary>
    /// The live burn effect instance, kept so it can follow BurnZone and be destroyed when burning
    /// ends.
    /// </summary>
    private GameObject BurnEffectBackUp;
    private bool BurnEffectOnce = true;

    private AudioSource Sound;
    public AudioClip DragonSfx;
    public AudioClip DragonAttackSfx;
    public AudioClip DragonDeadSfx;
    
    /// <summary>
    /// Needs scene objects named Soldier, GameProgress and Sun and a child named DragonSfx; if one
    /// is missing, Start throws when GetComponent is called on the null result.
    /// </summary>
    void Start()
    {
        Dragon = this.gameObject;
        Animator = this.gameObject.GetComponent<Animator>();
        Player = GameObject.Find("Soldier");
        SD = GameObject.Find("Soldier").GetComponent<Soldier>();
        HP = HPMax;
        CheckDeadAnimation = true;
        GP = GameObject.Find("GameProgress").GetComponent<GameProgress>();
        Sun = GameObject.Find("Sun").GetComponent<SunScript>();
        Sound = this.gameObject.GetComponent<AudioSource>();
        this.gameObject.transform.Find("DragonSfx").GetComponent<AudioSource>().clip = DragonSfx;
    }

    void OnTriggerEnter(Collider Col)
    {
        // Hits are ignored once the animator is in the Dead state.
        if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
            return;

        // Projectiles are recognised by the name Unity gives to an instantiated prefab, and the
        // damage amounts come from the Soldier component.
        if (Col.gameObject.name == "Bullet(Clone)")
        {
            HP -= SD.BulletNormalDamage;
            Animator.Play("Hit");
            this.gameObject.transform.Find("BulletHitSfx").GetComponent<AudioSource>().Play();
            Instantiate(HitEffect, Col.gameObject.transform.position, this.gameObject.transform.rotation);
        }
        if (Col.gameObject.name == "AutoBullet(Clone)")
        {
            HP -= SD.AutoShootDamage;
            Animator.Play("Hit");
            this.gameObject.transform.Find("BulletHitSfx").GetComponent<AudioSource>().Play();
            Instantiate(HitEffect, Col.gameObject.transform.position, this.gameObject.transform.rotation);
        }
    }
    void OnTriggerStay(Collider Col)
    {
        if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
            return;

        // Runs on every physics step inside the flame. FlamePerSecond limits direct damage to one
        // hit per 0.5 s. Refreshing DotDamageTimer on each step keeps the burn going for
        // DotDamageTime seconds after contact ends; with DotDamageTime 3, for example, that is
        // about six more burn ticks.
        if (Col.gameObject.name == "FlameThrowerEffect(Clone)")
        {
            Animator.Play("Hit");
            if(FlamePerSecond < 0)
            {
                HP -= SD.FlameThrowerDamage;
                FlamePerSecond = 0.5f;
            }
            DotDamageTimer = SD.DotDamageTime;
        }
    }

    void Update()
    {
        // Order matters: Damaged applies burn damage before HPManager checks for death in the same
        // frame.
        isSoldierAlive();
        Move();
        Attack();
        Damaged();
        HPManager();
        TimeProgress();
    }

    void Move()
    {
        if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
            return;

        if(GameObject.Find("Soldier") == null || GP.TimeProgress > 360)
            return;
        
        // Example: with MoveSpeed 4, MoveSpeedPercent 50 while in Hit, MoveSpeedFast 1.2 and
        // Sun.DayAndNight false, the speed for this frame is 4 × 0.5 × 1.2 × 1.5 = 3.6, and the
        // restore at the end puts back 4.
        MoveSpeedBackUp = MoveSpeed;
        if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Hit"))
            MoveSpeed = MoveSpeed * (MoveSpeedPercent / 100);
        MoveSpeed *= GP.MoveSpeedFast;
        if(!Sun.DayAndNight)
            MoveSpeed *= 1.5f;
        
        var Rotation = Quaternion.LookRotation(Player.transform.position - Dragon.transform.position);
        // Slerp by deltaTime × RotateSpeed covers a fraction of the remaining angle each frame, so
        // turning slows as the dragon lines up with the soldier.
        Dragon.transform.rotation = Quaternion.Slerp(Dragon.transform.rotation, Rotation, Time.deltaTime * RotateSpeed);
        if (!Animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
            Dragon.transform.Translate(Vector3.forward * Time.deltaTime * MoveSpeed);

        // The animator receives the scaled speed, not the configured one.
        Animator.SetFloat("MoveSpeed", MoveSpeed);
        MoveSpeed = MoveSpeedBackUp;
    }

    void isSoldierAlive()
    {
        // Gives the animator 1 or 0 so its transitions can react once no Soldier object exists.
        if (GameObject.Find("Soldier") != null)
            Animator.SetInteger("SoldierAlive", 1);
        else
            Animator.SetInteger("SoldierAlive", 0);
    }

    void Attack()
    {
        if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
            return;

        if (GameObject.Find("Soldier") == null || GP.TimeProgress > 360)
            return;
        
        // The cooldown keeps running out of range, so an attack can start on the first frame the
        // soldier comes within Distance.
        AttackDelay -= Time.deltaTime;
        if (Vector3.Distance(Player.transform.position, Dragon.transform.position) < Distance)
        {
            if (AttackDelay < 0)
            {
                Animator.Play("Attack");
                Sound.clip = DragonAttackSfx;
                Sound.Play();
                AttackDelay = 1f;
            }
        }

        // The fireball leaves 0.4 s into the Attack state, and AttackOnce allows one per stay in
        // that state; both reset only on a frame spent in another state.
        if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
        {
            AttackAnimationDelay -= Time.deltaTime;
            if (AttackAnimationDelay < 0 && AttackOnce)
            {
                var FireBall_ = Instantiate(FireBall, FireBallSpawn.position, FireBallSpawn.rotation);
                FireBall_.GetComponent<Rigidbody>().velocity = FireBall_.transform.forward * FireBallSpeed;
                // A fireball is removed after 4 seconds if nothing else removes it first.
                Destroy(FireBall_, 4f);
                AttackOnce = false;
            }
        }
        else
        {
            AttackAnimationDelay = 0.4f;
            AttackOnce = true;
        }
    }

    void Damaged()
    {
        if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
            return;
        
        FlamePerSecond -= Time.deltaTime;
        DotDamageTimer -= Time.deltaTime;
        DotPerSecond -= Time.deltaTime;

        // While DotDamageTimer is positive, DotDamage is applied every 0.5 s.
        if(DotDamageTimer > 0 && DotPerSecond < 0)
        {
            HP -= SD.DotDamage;
            DotPerSecond = 0.5f;
        }
        if(DotDamageTimer > 0)
        {
            // The burn effect and its sound start once per burn; after that the instance is only
            // moved to follow BurnZone.
            if(BurnEffectOnce)
            {
                BurnEffectBackUp = Instantiate(BurnEffect, BurnZone.position, BurnZone.rotation);
                this.gameObject.transform.Find("BurnSfx").GetComponent<AudioSource>().Play();
                BurnEffectOnce = false;
            }
            BurnEffectBackUp.transform.position = BurnZone.position;
        }
        else
        {
            // When the burn expires, the effect is removed, the sound stopped and BurnEffectOnce
            // re-armed, so the next burn spawns a fresh effect.
            if (BurnEffectBackUp != null)
                Destroy(BurnEffectBackUp);
            this.gameObject.transform.Find("BurnSfx").GetComponent<AudioSource>().Stop();
            BurnEffectOnce = true;
        }
    }

    void HPManager()
    {
        if (HP <= 0)
        {
            // The score and enemy count change only once; lowering NumOfEnemy frees a slot under
            // the spawn limit in GameProgress.
            if (CheckDeadAnimation)
            {
                Animator.Play("Dead");
                this.gameObject.transform.Find("DragonSfx").GetComponent<AudioSource>().Stop();
                Sound.clip = DragonDeadSfx;
                Sound.Play();
                GP.NumOfEnemy--;
                GP.KillScore++;
                CheckDeadAnimation = false;
            }
            
            // This part repeats every frame until the delayed Destroy removes the object 3 seconds
            // later, which leaves time for the Dead animation; removing the Rigidbody and
            // disabling the collider stop further physics and triggers.
            DestroyImmediate(this.gameObject.GetComponent<Rigidbody>());
            this.gameObject.GetComponent<Collider>().enabled = false;
            if(BurnEffectBackUp != null)
                Destroy(BurnEffectBackUp);
            this.gameObject.transform.Find("BurnSfx").GetComponent<AudioSource>().Stop();
            this.transform.Find("BlueSpot").gameObject.SetActive(false);

            Destroy(this.gameObject, 3);
        }
    }

    void TimeProgress()
    {
        // Tells the animator whether the 360-second period has passed, the same cutoff that stops
        // Move and Attack.
        if(GP.TimeProgress > 360)
            Animator.SetInteger("TimeProgress", 0);
        else
            Animator.SetInteger("TimeProgress", 1);
    }
}
