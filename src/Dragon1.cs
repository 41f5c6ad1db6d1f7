/*
 * Enemy behaviour that turns toward and walks to the object named "Soldier" and launches a
 * fireball when it is within range. Trigger contacts with bullets and flames reduce HP, and flames
 * also start a burn that deals damage over time and shows a following effect. Damage values are
 * read from the Soldier component. Global speed, elapsed time and the enemy and kill counters live
 * on GameProgress. Move and Attack stop while the animator is in "Dead", when Soldier is gone, or
 * once GameProgress.TimeProgress passes 360. When HP reaches zero, the death step updates the
 * counters once and removes the object after about three seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class Dragon1 : MonoBehaviour
{
    private GameObject Dragon;
    private GameObject Player;  
    private Animator Animator;

    private Soldier SD;
    private GameProgress GP;
    private SunScript Sun;

    private float HP;
    public float HPMax;
    private bool CheckDeadAnimation;

    public float MoveSpeed;
    /// <summary>
    /// Holds the configured speed so Move can scale MoveSpeed for one frame and restore it; without
    /// it, the multipliers would compound every frame.
    /// </summary>
    private float MoveSpeedBackUp;
    /// <summary>
    /// Percentage of speed kept while the Hit state plays; 50 halves it.
    /// </summary>
    public float MoveSpeedPercent;
    public float Distance;
    public float RotateSpeed;

    /// <summary>
    /// Cooldown before another attack can start, reset to one second per attack.
    /// </summary>
    private float AttackDelay;
    /// <summary>
    /// Countdown of 0.4 seconds inside the Attack state before the fireball spawns. AttackOnce
    /// limits each Attack state to one fireball.
    /// </summary>
    private float AttackAnimationDelay;
    private bool AttackOnce;
    public GameObject FireBall;
    public Transform FireBallSpawn;
    public float FireBallSpeed;
    public GameObject HitEffect;

    /// <summary>
    /// Cooldown between direct flame hits, 0.5 seconds. DotDamageTimer is the remaining burn time
    /// and DotPerSecond is the 0.5-second interval between burn ticks.
    /// </summary>
    private float FlamePerSecond;
    private float DotDamageTimer;
    private float DotPerSecond;
    public Transform BurnZone;
    public GameObject BurnEffect;
    private GameObject BurnEffectBackUp;
    /// <summary>
    /// True while no burn effect instance exists for the current burn.
    /// </summary>
    private bool BurnEffectOnce = true;

    private AudioSource Sound;
    public AudioClip DragonSfx;
    public AudioClip DragonAttackSfx;
    public AudioClip DragonDeadSfx;

    void Start()
    {
        Dragon = gameObject;
        Animator = gameObject.GetComponent<Animator>();

        Player = GameObject.Find("Soldier");
        SD = GameObject.Find("Soldier").GetComponent<Soldier>();

        HP = HPMax;
        CheckDeadAnimation = true;

        GP = GameObject.Find("GameProgress").GetComponent<GameProgress>();
        Sun = GameObject.Find("Sun").GetComponent<SunScript>();

        Sound = gameObject.GetComponent<AudioSource>();
        gameObject.transform.Find("DragonSfx").GetComponent<AudioSource>().clip = DragonSfx;
    }
    void OnTriggerEnter(Collider Col)
    {
        if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
        {
            return;
        }
        // Instantiate appends "(Clone)" to object names, so only spawned Bullet and AutoBullet
        // prefab instances match here.
        if (Col.gameObject.name == "Bullet(Clone)")
        {
            HP -= SD.BulletNormalDamage;
            Animator.Play("Hit");
            gameObject.transform.Find("BulletHitSfx").GetComponent<AudioSource>().Play();
            Instantiate(HitEffect, Col.gameObject.transform.position, gameObject.transform.rotation);
        }
        if (Col.gameObject.name == "AutoBullet(Clone)")
        {
            HP -= SD.AutoShootDamage;
            Animator.Play("Hit");
            gameObject.transform.Find("BulletHitSfx").GetComponent<AudioSource>().Play();
            Instantiate(HitEffect, Col.gameObject.transform.position, gameObject.transform.rotation);
        }
    }
    void OnTriggerStay(Collider Col)
    {
        if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
        {
            return;
        }
        if (Col.gameObject.name == "FlameThrowerEffect(Clone)")
        {
            Animator.Play("Hit");

            // Damaged keeps decrementing FlamePerSecond, so the first contact hits at once and
            // staying inside the flame hits at most every 0.5 seconds.
            if (FlamePerSecond < 0f)
            {
                HP -= SD.FlameThrowerDamage;
                FlamePerSecond = 0.5f;
            }
            // Refreshed on every frame of contact, so the burn lasts DotDamageTime after the
            // dragon leaves the flame.
            DotDamageTimer = SD.DotDamageTime;
        }
    }
    void Update()
    {
        isSoldierAlive();
        Move();
        Attack();
        // Damaged runs before HPManager, so a burn tick that drops HP to zero triggers death in
        // the same frame.
        Damaged();
        HPManager();
        TimeProgress();
    }

    private void Move()
    {
        if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
        {
            return;
        }
        if (GameObject.Find("Soldier") == null || GP.TimeProgress > 360f)
        {
            return;
        }

        MoveSpeedBackUp = MoveSpeed;

        if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Hit"))
        {
            MoveSpeed *= MoveSpeedPercent / 100f;
        }

        MoveSpeed *= GP.MoveSpeedFast;

        if (!Sun.DayAndNight)
        {
            MoveSpeed *= 1.5f;
        }

        Quaternion Rotation = Quaternion.LookRotation(Player.transform.position - Dragon.transform.position);
        // Slerp by deltaTime × RotateSpeed turns only part of the way each frame.
        Dragon.transform.rotation = Quaternion.Slerp(Dragon.transform.rotation, Rotation, Time.deltaTime * RotateSpeed);
        // During Attack the dragon keeps turning but does not advance.
        if (!Animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
        {
            Dragon.transform.Translate(Vector3.forward * Time.deltaTime * MoveSpeed);
        }
        Animator.SetFloat("MoveSpeed", MoveSpeed);
        MoveSpeed = MoveSpeedBackUp;
    }

    private void isSoldierAlive()
    {
        // Passes 1 or 0 to the animator. This runs even after death.
        Animator.SetInteger("SoldierAlive", GameObject.Find("Soldier") != null ? 1 : 0);
    }

    private void Attack()
    {
        if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
        {
            return;
        }
        if (GameObject.Find("Soldier") == null || GP.TimeProgress > 360f)
        {
            return;
        }

        AttackDelay -= Time.deltaTime;
        // A new attack needs the Soldier closer than Distance and the one-second cooldown expired.
        if (Vector3.Distance(Player.transform.position,Dragon.transform.position) < Distance && AttackDelay < 0f)
        {
            Animator.Play("Attack");
            Sound.clip = DragonAttackSfx;
            Sound.Play();
            AttackDelay = 1f;
        }
        // Leaving the Attack state re-arms the 0.4-second delay and the single-fireball flag.
        if(Animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
        {
            AttackAnimationDelay -= Time.deltaTime;
            if(AttackAnimationDelay < 0f && AttackOnce)
            {
                GameObject FireBall_ = Instantiate(FireBall,FireBallSpawn.position,FireBallSpawn.rotation);
                // The fireball flies along its own forward axis and is removed after four seconds.
                FireBall_.GetComponent<Rigidbody>().velocity = (FireBall_.transform.forward * FireBallSpeed);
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
    private void Damaged()
    {
        if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
        {
            return;
        }

        FlamePerSecond -= Time.deltaTime;

        DotDamageTimer -= Time.deltaTime;
        DotPerSecond -= Time.deltaTime;

        // While the burn timer is positive, DotDamage is applied every 0.5 seconds. For example, a
        // DotDamageTime of 2 gives about four ticks after the dragon leaves the flame.
        if (DotDamageTimer > 0f && DotPerSecond < 0f)
        {
            HP -= SD.DotDamage;
            DotPerSecond = 0.5f;
        }
        
        if (DotDamageTimer > 0f)
        {
            // One effect instance is created per burn and moved to BurnZone every frame.
            if (BurnEffectOnce)
            {
                BurnEffectBackUp = Instantiate(BurnEffect ,BurnZone.position, BurnZone.rotation);
                gameObject.transform.Find("BurnSfx").GetComponent<AudioSource>().Play();
                BurnEffectOnce = false;
            }
            BurnEffectBackUp.transform.position = BurnZone.position;
        }
        else
        {
            // When the burn ends, the effect and its sound stop and the flag re-arms for the next
            // burn.
            if (BurnEffectBackUp != null)
            {
                Destroy(BurnEffectBackUp);
            }
            gameObject.transform.Find("BurnSfx").GetComponent<AudioSource>().Stop();
            BurnEffectOnce = true;
        }
    }
    private void HPManager()
    {
        if (HP > 0)
        {
            return;
        }
        // CheckDeadAnimation keeps the animation, sound and counter changes to a single time,
        // while the rest of this method repeats every frame until removal.
        if (CheckDeadAnimation)
        {
            Animator.Play("Dead");
            gameObject.transform.Find("DragonSfx").GetComponent<AudioSource>().Stop();
            Sound.clip = DragonDeadSfx;
            Sound.Play();
            GP.NumOfEnemy--;
            GP.KillScore++;
            CheckDeadAnimation = false;
        }
        // Removing the Rigidbody and disabling the collider stop further trigger hits on the
        // corpse.
        DestroyImmediate(gameObject.GetComponent<Rigidbody>());
        gameObject.GetComponent<Collider>().enabled = false;
        if (BurnEffectBackUp != null)
        {
            Destroy(BurnEffectBackUp);
        }
        gameObject.transform.Find("BurnSfx").GetComponent<AudioSource>().Stop();
        transform.Find("BlueSpot").gameObject.SetActive(false);

        Destroy(gameObject,3f);
    }
    private void TimeProgress()
    {
        // The animator receives 1 up to 360 and 0 after, the same threshold at which Move and
        // Attack stop.
        if (GP.TimeProgress > 360f)
        {
            Animator.SetInteger("TimeProgress", 0);
        }
        else
        {
            Animator.SetInteger("TimeProgress", 1);
        }
    }
}
