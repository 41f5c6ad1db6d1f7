/*
 * Drives the player character each frame: reads keys and axes, moves the body inside fixed map
 * bounds, turns it toward its movement, fires one of three weapon modes, applies and reverts a
 * timed rage boost, and takes damage from fireball triggers. Update fixes the order: key state,
 * rage, a position snapshot, movement with dash, rotation from that snapshot, shooting, then the
 * death check. Fireball damage reads the attack scale from GameProgress and night from SunScript.
 * When HP runs out the object is deactivated, so other scripts that look it up by name stop.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

public class Soldier : MonoBehaviour
{
    public Animator animator;
    public Rigidbody RigidBody;

    public float HPMax;
    public float HP;

    public float MoveSpeed;
    /// <summary>
    /// Holds MoveSpeed across one MoveObject call so that a dash boost lasts only for that frame.
    /// </summary>
    private float MoveSpeedBackUp;
    /// <summary>
    /// Percent applied to MoveSpeed while dashing, so 150 moves at 1.5 times normal speed.
    /// </summary>
    public float DashMovePercent;
    public float DashMaxAmount;
    /// <summary>
    /// Dash stamina, drained and refilled by a fixed 1.2 per frame rather than per second.
    /// </summary>
    public float DashAmount;
    /// <summary>
    /// True when the dash sound may start; it stays false from the first boosted frame until the
    /// dash ends, so the clip starts once per dash.
    /// </summary>
    private bool DashSoundOnce;
    public float RotateSpeed;

    private bool CheckRotate = false;

    private float Vertical;
    private float Horizon;
    /// <summary>
    /// 1 when an arrow or WASD key is held this frame, else 0; Rotate uses it to ignore leftover
    /// axis values after the keys are released.
    /// </summary>
    private int keyCheck;
    /// <summary>
    /// Position before and after this frame's move; their difference gives the direction to face.
    /// </summary>
    private Vector3 pre;
    private Vector3 vec;

    /// <summary>
    /// SPRAY is the flamethrower mode.
    /// </summary>
    public enum SHOOTTYPE { SINGLE, AUTO, SPRAY }
    public SHOOTTYPE ShootType;
    //Bullet
    public Transform BulletSpawn_1;
    public Transform BulletSpawn_2;
    public Transform BulletSpawn_3;
    public Transform BulletSpawn_4;
    public float BulletSpeed;

    public float BulletNormalDamage;
    public GameObject BulletNormalPrefab;
    private float BulletNormalTimer;
    public float BulletNormalDelay;

    public GameObject AutoBulletPrefab;
    public float AutoShootDamage;
    private float AutoShootTimer;
    public float AutoShootDelay;
    public int AutoShootMaxNum;
    public int AutoShootNum;

    /// <summary>
    /// Spawn point index from 1 to 4, rolled on every AutoShoot frame.
    /// </summary>
    private int Random;

    public GameObject FlameThrowerPrefab;
    /// <summary>
    /// The live flame instance while the trigger is held in SPRAY mode; null or destroyed
    /// otherwise.
    /// </summary>
    private GameObject FlameThrowerBackup;

    public Transform FireZone;
    public GameObject FireZoneEffect;
    private float FireZoneEffectTimer;

    /// <summary>
    /// True while a flame instance exists for the current trigger hold, so that only one is spawned
    /// per hold.
    /// </summary>
    private bool CheckFlameStatus;
    public GameObject ShootEffect;
    public float FlameThrowerDamage;
    public float DotDamage;
    public float DotDamageTime;
    public float GasMaxAmount;
    public float GasAmount;
    /// <summary>
    /// Gas removed on each frame the trigger is held, regardless of frame time.
    /// </summary>
    public float GasPerFrame;

    public GameObject DustEffect;

    public float FireBall1Damage;
    public float FireBall2Damage;
    public float FireBall3Damage;
    /// <summary>
    /// Keep the inspector values while a hit temporarily scales the damage fields.
    /// </summary>
    private float FireBall1DamageBackUp;
    private float FireBall2DamageBackUp;
    private float FireBall3DamageBackUp;

    /// <summary>
    /// Counts down every frame; any positive value starts rage, which ends when the value reaches
    /// zero.
    /// </summary>
    public float RageModTimer;
    public float RageModAttackPercent;
    public float RageModMovePercent;
    public GameObject RageModEffect;
    private GameObject RageModEffectBackUp;
    /// <summary>
    /// True while rage is off; guards the boost and the revert so each is applied once per rage
    /// period.
    /// </summary>
    private bool CheckRageModAttackPercent = true;

    public GameObject BurnEffect;

    private GameProgress GP;
    private SunScript Sun;
    /// <summary>
    /// Finds scene objects by name, fills HP, ammo, gas and dash stamina, and starts in SINGLE
    /// mode. Prefab scales are set to the same normal sizes that RageMod restores when rage ends.
    /// </summary>
    void Start()
    {
        animator = GameObject.Find("Soldier").GetComponent<Animator>();
        RigidBody = GameObject.Find("Soldier").GetComponent<Rigidbody>();
        BulletSpawn_1 = GameObject.Find("BulletSpawn_1").GetComponent<Transform>();
        BulletSpawn_2 = GameObject.Find("BulletSpawn_2").GetComponent<Transform>();
        BulletSpawn_3 = GameObject.Find("BulletSpawn_3").GetComponent<Transform>();
        BulletSpawn_4 = GameObject.Find("BulletSpawn_4").GetComponent<Transform>();
        FireZone = GameObject.Find("FireZone").GetComponent<Transform>();
        HP = HPMax;
        ShootType = SHOOTTYPE.SINGLE;
        AutoShootNum = AutoShootMaxNum;
        BulletNormalTimer = 0;
        AutoShootTimer = 0;
        GasAmount = GasMaxAmount;
        DashAmount = DashMaxAmount;
        FlameThrowerPrefab.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
        BulletNormalPrefab.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        AutoBulletPrefab.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);

        GP = GameObject.Find("GameProgress").GetComponent<GameProgress>();
        Sun = GameObject.Find("Sun").GetComponent<SunScript>();
    }

    /// <summary>
    /// Each fireball hit follows the same steps. The damage field is scaled by GP.AttackPercent,
    /// and by 1.5 at night, then half of it is taken from HP. The fireball is destroyed, a burn
    /// effect spawns at EffectZone, and the field is restored. Example: damage 20 with
    /// AttackPercent 1.2 at night gives 20 × 1.2 × 1.5 = 36, so HP drops by 18. Objects are matched
    /// by their clone name, so only instantiated copies count.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "FireBall1(Clone)")
        {
            FireBall1DamageBackUp = FireBall1Damage;
            FireBall1Damage *= GP.AttackPercent;
            if (!Sun.DayAndNight)
            {
                FireBall1Damage *= 1.5f;
            }
            HP = HP - FireBall1Damage / 2;
            gameObject.GetComponent<AudioSource>().Play();
            Destroy(col.gameObject);
            Instantiate(BurnEffect, this.gameObject.transform.Find("EffectZone").position, this.gameObject.transform.Find("EffectZone").rotation);
            FireBall1Damage = FireBall1DamageBackUp;
        }
        if (col.gameObject.name == "FireBall2(Clone)")
        {
            FireBall2DamageBackUp = FireBall2Damage;
            FireBall2Damage *= GP.AttackPercent;
            if (!Sun.DayAndNight)
            {
                FireBall2Damage *= 1.5f;
            }
            HP = HP - FireBall2Damage / 2;
            gameObject.GetComponent<AudioSource>().Play();
            Destroy(col.gameObject);
            Instantiate(BurnEffect, this.gameObject.transform.Find("EffectZone").position, this.gameObject.transform.Find("EffectZone").rotation);
            FireBall2Damage = FireBall2DamageBackUp;
        }
        if (col.gameObject.name == "FireBall3(Clone)")
        {
            FireBall3DamageBackUp = FireBall3Damage;
            FireBall3Damage *= GP.AttackPercent;
            if (!Sun.DayAndNight)
            {
                FireBall3Damage *= 1.5f;
            }
            HP = HP - FireBall3Damage / 2;
            gameObject.GetComponent<AudioSource>().Play();
            Destroy(col.gameObject);
            Instantiate(BurnEffect, this.gameObject.transform.Find("EffectZone").position, this.gameObject.transform.Find("EffectZone").rotation);
            FireBall3Damage = FireBall3DamageBackUp;
        }
    }
    void Update()
    {
        KeyCheckFunction();
        RageMod();
        // The snapshot is taken before moving: MoveObject rolls back to it at the map edge, and
        // Rotate turns along the move.
        pre = gameObject.transform.position;
        MoveObject();
        vec = gameObject.transform.position;
        Rotate(pre,vec, keyCheck);
        Shoot();
        HPManager();

        // Past 360 on the game clock, HP is refilled every frame, so hits no longer lower it.
        if(GP.TimeProgress > 360)
        {
            HP = HPMax;
        }
    }
    /// <summary>
    /// Moves by the raw axes times MoveSpeed and frame time, with no physics. Dash may raise
    /// MoveSpeed first; it is set back from the backup afterward so the boost does not compound
    /// across frames. Rage changes MoveSpeed outside this method, so that change is kept.
    /// </summary>
    void MoveObject()
    {
        Vertical = Input.GetAxis("Vertical");
        Horizon = Input.GetAxis("Horizontal");
        MoveSpeedBackUp = MoveSpeed;
        Dash();
        

        transform.position = gameObject.transform.position + new Vector3(Horizon * Time.deltaTime * MoveSpeed, 0, Vertical * Time.deltaTime * MoveSpeed);
        // The limits are x from -34 to 33 and z from -32 to 33. Crossing one rolls back only that
        // axis and zeroes both input values, so the animator shows no walking.
        if (transform.position.x < -34)
        {
            transform.position = new Vector3(pre.x, transform.position.y, transform.position.z);
            Vertical = Horizon = 0;
        }
        if (transform.position.x > 33)
        {
            transform.position = new Vector3(pre.x, transform.position.y, transform.position.z);
            Vertical = Horizon = 0;
        }
        if (transform.position.z > 33)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, pre.z);
            Vertical = Horizon = 0;
        }
        if (transform.position.z < -32)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, pre.z);
            Vertical = Horizon = 0;
        }
        MoveSpeed = MoveSpeedBackUp;
        animator.SetFloat("Vertical", Vertical);
        animator.SetFloat("Horizon", Horizon);
    }
    /// <summary>
    /// Holding C or N spends 1.2 stamina per frame while stamina is above zero. The speed boost,
    /// sound and dust only happen while the remaining stamina stays above 3. Example: starting at
    /// 10, frames leave 8.8, 7.6, 6.4, 5.2 and 4.0 with the boost, then 2.8 without it. When the
    /// key is released, or once stamina is spent, it refills by 1.2 per frame while it is below
    /// DashMaxAmount.
    /// </summary>
    void Dash()
    {
        if (Input.GetKey(KeyCode.C) || Input.GetKey(KeyCode.N))
        {
            if (DashAmount > 0)
            {
                DashAmount -= 1.2f;

                if (DashAmount > 3)
                {
                    MoveSpeed *= DashMovePercent / 100;
                    if (DashSoundOnce)
                    {
                        this.gameObject.transform.Find("DashSfx").GetComponent<AudioSource>().Play();
                        DashSoundOnce = false;
                    }
                    Instantiate(DustEffect, this.gameObject.transform.position, this.gameObject.transform.rotation);
                }
                    // The animation speeds up whenever dash is held with stamina left, including
                    // the frames without the boost.
                    animator.speed = 1.75f;
            }
            else
            {
                if (DashAmount < DashMaxAmount)
                {
                    DashAmount += 1.2f;
                }
                if (!DashSoundOnce)
                {
                    this.gameObject.transform.Find("DashSfx").GetComponent<AudioSource>().Stop();
                    DashSoundOnce = true;
                }
                    animator.speed = 1;
            }
        }
        else
        {
            if (DashAmount < DashMaxAmount)
            {
                DashAmount += 1.2f;
            }
            if (!DashSoundOnce)
            {
                this.gameObject.transform.Find("DashSfx").GetComponent<AudioSource>().Stop();
                DashSoundOnce = true;
            }
            animator.speed = 1;
        }
    }
    /// <summary>
    /// Does nothing when no movement key is held or both axes are zero. Otherwise it slerps toward
    /// the direction actually travelled. It uses RotateSpeed when either axis passes 0.4 and
    /// RotateSpeed / 3.5 for light input; for example, 7 becomes 2.
    /// </summary>
    void Rotate(Vector3 pre, Vector3 vec, int KeyCheck)
    {
        if ((Horizon == 0 && Vertical == 0) || KeyCheck == 0)
        {
            return;
        }
        if (Horizon > 0.4 || Horizon < -0.4 || Vertical > 0.4 || Vertical < -0.4)
        {
            RigidBody.rotation = Quaternion.Slerp(RigidBody.rotation, Quaternion.LookRotation(vec - pre), RotateSpeed * Time.deltaTime);
        }
        else
        {
            RigidBody.rotation = Quaternion.Slerp(RigidBody.rotation, Quaternion.LookRotation(vec - pre), (RotateSpeed / 3.5f) * Time.deltaTime);
        }
    }

    void KeyCheckFunction()
    {
        if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow) || 
            Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D))
        {
            keyCheck = 1;
        }
        else
        {
            keyCheck = 0;
        }
    }
    /// <summary>
    /// Z or B cycles SINGLE → AUTO → SPRAY → SINGLE with a click sound. Leaving SPRAY destroys the
    /// flame and clears its flag, so the next SPRAY hold spawns a new one. Then the current mode's
    /// fire method runs, and only that mode's timer advances.
    /// </summary>
    void Shoot()
    {
        if(Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.B))
        {
            if(ShootType == SHOOTTYPE.SINGLE)
            {
                ShootType = SHOOTTYPE.AUTO;
            }
            else if(ShootType == SHOOTTYPE.AUTO)
            {
                ShootType = SHOOTTYPE.SPRAY;
            }
            else
            {
                if (FlameThrowerBackup != null)
                {
                    Destroy(FlameThrowerBackup);
                }
                CheckFlameStatus = false;
                ShootType = SHOOTTYPE.SINGLE;
            }
            this.gameObject.transform.Find("FireModSfx").GetComponent<AudioSource>().Play();
        }
        if (ShootType == SHOOTTYPE.SINGLE)
        {
            //Bullet
            BulletNormal();
        }
        else if (ShootType == SHOOTTYPE.AUTO)
        {
            //Automatic
            AutoShoot();
        }
        else
        {
            //FireThrower
            FlameThrower();
        }
    }
    /// <summary>
    /// Fires only on a fresh press of X or Space once more than BulletNormalDelay has passed since
    /// the last shot; holding the key down does not repeat the shot. Bullets fly straight from
    /// spawn point 1 and are destroyed after 4 seconds.
    /// </summary>
    void BulletNormal()
    {
        BulletNormalTimer += Time.deltaTime;
        if (BulletNormalTimer > BulletNormalDelay)
        {
            if (Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.Space))
            {
                GameObject Bullet = Instantiate(BulletNormalPrefab, BulletSpawn_1.position, BulletSpawn_1.rotation);
                Bullet.GetComponent<Rigidbody>().velocity = Bullet.transform.forward * BulletSpeed;
                Instantiate(ShootEffect, BulletSpawn_1.position, BulletSpawn_1.rotation);
                animator.Play("Shoot");
                Destroy(Bullet, 4.0f);
                BulletNormalTimer = 0;
            }
        }
    }
    /// <summary>
    /// Fires while X or Space is held, one bullet per AutoShootDelay, and each shot costs one from
    /// AutoShootNum. With no ammo left, the next trigger frame switches the mode back to SINGLE.
    /// </summary>
    void AutoShoot()
    {
        AutoShootTimer += Time.deltaTime;
        // The integer Range excludes its upper bound, so the roll is 1 to 4, one value per spawn
        // point.
        Random = UnityEngine.Random.Range(1,5);
        if (AutoShootTimer > AutoShootDelay)
        {
            if (Input.GetKey(KeyCode.X) || Input.GetKey(KeyCode.Space))
            {
                if (AutoShootNum <= 0)
                {
                    ShootType = SHOOTTYPE.SINGLE;
                    return;
                }
                GameObject Bullet;
                // A shot that comes after a gap of more than 0.25 seconds always uses spawn point
                // 1; the other points are used only when the timer is at most 0.25.
                if (Random == 1 || AutoShootTimer > 0.25f)
                {
                    Bullet = Instantiate(AutoBulletPrefab, BulletSpawn_1.position, BulletSpawn_1.rotation);
                }
                else if (Random == 2)
                {
                    Bullet = Instantiate(AutoBulletPrefab, BulletSpawn_2.position, BulletSpawn_2.rotation);
                }
                else if (Random == 3)
                {
                    Bullet = Instantiate(AutoBulletPrefab, BulletSpawn_3.position, BulletSpawn_3.rotation);
                }
                else
                {
                    Bullet = Instantiate(AutoBulletPrefab, BulletSpawn_4.position, BulletSpawn_4.rotation);
                }

                Bullet.GetComponent<Rigidbody>().velocity = Bullet.transform.forward * BulletSpeed;
                // The muzzle effect always appears at spawn point 1, whichever point the bullet
                // used.
                Instantiate(ShootEffect, BulletSpawn_1.position, BulletSpawn_1.rotation);
                if (AutoShootNum > 0)
                {
                    AutoShootNum -= 1;
                }
                animator.Play("AutoShoot");
                Destroy(Bullet, 4.0f);
                AutoShootTimer = 0;
            }
        }
    }
    /// <summary>
    /// While X or Space is held, gas drops by GasPerFrame each frame and one flame object is
    /// spawned per hold. The flame is moved to spawn point 1 every frame so it follows the aim. A
    /// fire-zone effect spawns at most every 0.3 seconds. Releasing the key destroys the flame.
    /// Once gas is below zero, a trigger frame switches the mode to SINGLE; gas at exactly zero
    /// still allows one more frame.
    /// </summary>
    void FlameThrower()
    {
        FireZoneEffectTimer += Time.deltaTime;
        if (Input.GetKey(KeyCode.X) || Input.GetKey(KeyCode.Space))
        {
            if (GasAmount < 0)
            {
                ShootType = SHOOTTYPE.SINGLE;
                if (FlameThrowerBackup != null)
                {
                    Destroy(FlameThrowerBackup);
                }
                return;
            }
            else
            {
                GasAmount = GasAmount - GasPerFrame;
                if (!CheckFlameStatus)
                {
                    FlameThrowerBackup = Instantiate(FlameThrowerPrefab, BulletSpawn_1.position, BulletSpawn_1.rotation);
                    CheckFlameStatus = true;
                }
                if (FireZoneEffectTimer > 0.3f)
                {
                    Instantiate(FireZoneEffect, FireZone.transform.position, FireZone.transform.rotation);
                    FireZoneEffectTimer = 0;
                }
                if (gameObject != null && FlameThrowerBackup != null)
                {
                    FlameThrowerBackup.transform.position = BulletSpawn_1.transform.position;
                    FlameThrowerBackup.transform.rotation = BulletSpawn_1.transform.rotation;
                }
            }
        }
        else
        {
            if (FlameThrowerBackup != null)
            {
                Destroy(FlameThrowerBackup);
            }
            CheckFlameStatus = false;
        }
    }
    /// <summary>
    /// The boost is applied on the first frame RageModTimer is positive and undone once when it
    /// reaches zero, by multiplying by the inverse percent. Example: RageModAttackPercent 200
    /// doubles BulletNormalDamage from 10 to 20, and 100 / 200 brings it back to 10. The percents
    /// must stay unchanged during rage, or the revert will not cancel the boost. Prefab scales are
    /// shared assets, so bullets and flames spawned during rage come out larger.
    /// </summary>
    void RageMod()
    {
        RageModTimer -= Time.deltaTime;
        if (RageModTimer > 0 && CheckRageModAttackPercent)
        {
            RageModEffectBackUp = Instantiate(RageModEffect, this.gameObject.transform.Find("EffectZone").position, this.gameObject.transform.Find("EffectZone").rotation);
            MoveSpeed *= RageModMovePercent / 100;
            BulletNormalDamage *= RageModAttackPercent / 100;
            AutoShootDamage *= RageModAttackPercent / 100;
            FlameThrowerDamage *= RageModAttackPercent / 100;
            DotDamage *= RageModAttackPercent / 100;
            FlameThrowerPrefab.transform.localScale = new Vector3(5f, 5f, 5f);
            BulletNormalPrefab.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            AutoBulletPrefab.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            this.gameObject.transform.Find("RageModSfx").GetComponent<AudioSource>().Play();
            CheckRageModAttackPercent = false;
        }
        else if (RageModTimer <= 0 && !CheckRageModAttackPercent)
        {
            if (RageModEffectBackUp != null)
            {
                Destroy(RageModEffectBackUp);
            }
            MoveSpeed *= 100f / RageModMovePercent;
            BulletNormalDamage *= 100f / RageModAttackPercent;
            AutoShootDamage *= 100f / RageModAttackPercent;
            FlameThrowerDamage *= 100f / RageModAttackPercent;
            DotDamage *= 100f / RageModAttackPercent;
            FlameThrowerPrefab.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
            BulletNormalPrefab.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            AutoBulletPrefab.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            this.gameObject.transform.Find("RageModSfx").GetComponent<AudioSource>().Stop();
            CheckRageModAttackPercent = true;
        }
    }

    /// <summary>
    /// At zero HP, removes the flame and rage effects this object spawned and plays the hit clip
    /// through a temporary source that outlives the deactivation. Then it deactivates the soldier.
    /// GameObject.Find skips inactive objects, so scripts that find "Soldier" by name treat it as
    /// gone.
    /// </summary>
    void HPManager()
    {
        if(HP <= 0)
        {
            if(RageModEffectBackUp != null)
            {
                Destroy(RageModEffectBackUp);
            }
            if(FlameThrowerBackup != null)
            {
                Destroy(FlameThrowerBackup);
            }
            AudioSource.PlayClipAtPoint(gameObject.GetComponent<AudioSource>().clip, gameObject.transform.position);
            gameObject.SetActive(false);
        }
    }
}
