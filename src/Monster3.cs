/*
 * Handles one enemy that heads for the object named Soldier, attacks it when near, and is damaged
 * by its bullets and flamethrower. Trigger callbacks reduce HP and arm the burn and
 * damage-over-time timers. Each Update calls, in a fixed order, the alive check, Burn, HPManager,
 * MoveObject, Attack, Damaged and TimeProgress, which run those timers down and respond to them.
 * MoveSpeed and AttackDamage are scaled in place by difficulty and night factors and put back in
 * the same call, so the Inspector values stay the base. Once the Dead animation state plays, it
 * stops movement, attacks, hits and burning.
 */
using UnityEngine;

public class Monster3 : MonoBehaviour
{
    Transform Player;           //Player 위치
    Transform Monster;          //Monster 위치
    public Animator animator;
    public Soldier SoldierScript;
    public Rigidbody RigidBody;
    Collider BodyRange;
    /// <summary>
    /// Set in Start and recomputed only in Attack past its early returns; the hit handlers and
    /// Damaged read this cached value.
    /// </summary>
    float Dist;                 //Player - Monster 간 거리

    //Move
    public float MoveSpeed;     //이동속도
    public float MoveSpeedPercent;  //몬스터 피격시 이동속도 감소(%)
    /// <summary>
    /// Stores the unscaled MoveSpeed while MoveObject multiplies it for one frame.
    /// </summary>
    float MoveSpeedBackup;

    public float RotateSpeed;   //회전속도

    //Hit
    int SoldierAlive;
    public float HPMax;         //체력
    float HP;
    /// <summary>
    /// Used twice: below it the monster attacks, and at or beyond it hits also play the Hit
    /// animation.
    /// </summary>
    public float DistWith;      
    public float AttackDamage;  //공격력
    /// <summary>
    /// Stores the unscaled AttackDamage while Attack applies difficulty and night multipliers.
    /// </summary>
    float AttackDamageBackUp;
    /// <summary>
    /// Seconds since the last strike; the next strike needs at least 0.8.
    /// </summary>
    float AttackDelay;

    bool CheckDotDamage;        //몬스터의 플레이어 Flamethrower 피격 판단
    float DotDamageTimer;       //Dot 데미지량 조절
    /// <summary>
    /// Seconds since flamethrower contact last dealt damage; OnTriggerStay applies flame damage
    /// only above 0.5, so continuous contact hurts about twice a second.
    /// </summary>
    float FlamePerSecond;
    /// <summary>
    /// Seconds since the last damage-over-time tick, compared with 0.5 in Damaged.
    /// </summary>
    float DotPerSecond;

    public GameObject BurnEffect;           //화상 효과
    public Transform BurnZone;              //화상 범위
    private GameObject BurnEffectBackUp;    //화상 효과 변경을 위한 백업
    /// <summary>
    /// Reset to the soldier's DotDamageTime on each flame hit; the burn effect stays while it is
    /// positive.
    /// </summary>
    float BurnEffectTimer;
    /// <summary>
    /// True while a burn effect instance exists, so Burn makes one per burn rather than one per
    /// frame.
    /// </summary>
    bool CheckBurnEffect;

    public GameObject HitEffect;
    GameProgress GP;    
    SunScript Sun;

    //몬스터 사운드
    AudioSource Sound;
    public AudioClip DeadSound;
    public AudioClip NormalSound;

    /// <summary>
    /// Cleared at the end of the death branch in HPManager, so that work and the kill count happen
    /// once.
    /// </summary>
    bool CheckDeadAnimation = true;

    void Start()
    {
        // Relies on scene objects named Soldier, GameProgress and Sun, plus a Collider, Animator,
        // Rigidbody and AudioSource on this object.
        Player = GameObject.Find("Soldier").GetComponent<Transform>();
        SoldierScript = GameObject.Find("Soldier").GetComponent<Soldier>();
        BodyRange = gameObject.GetComponent<Collider>();        //콜라이더 연동
        Monster = gameObject.transform;
        animator = gameObject.GetComponent<Animator>();    //Animator
        RigidBody = gameObject.GetComponent<Rigidbody>();

        HP = HPMax;
        // Gives Dist a value before Attack first recomputes it.
        Dist = Vector3.Distance(Player.position, Monster.position);
        GP = GameObject.Find("GameProgress").GetComponent<GameProgress>();
        Sun = GameObject.Find("Sun").GetComponent<SunScript>();

        //몬스터 사운드 - (Enemy 오브젝트)
        Sound = gameObject.GetComponent<AudioSource>();
        Sound.clip = NormalSound;
    }
    void OnTriggerEnter(Collider col)       //맞은 판정
    {
        // When layer 0 is in the Dead state, projectiles neither deal damage nor spawn effects.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))         
        {
            return;            
        }

        // Projectiles are matched by the name Unity gives a spawned copy, so the prefab name must
        // match exactly.
        if (col.gameObject.name == "Bullet(Clone)")             //HP 감소
        {
            if (Dist >= DistWith)       //가까이에서 맞을 시 피격 애니메이션 미재생, 다만 데미지는 입음
            {
                animator.Play("Hit");
            }

            gameObject.transform.Find("BulletHitSfx").GetComponent<AudioSource>().Play();
            HP -= SoldierScript.BulletNormalDamage;
            // The hit effect spawns at the projectile's position and rotation, not at the
            // monster's.
            Instantiate(HitEffect, col.transform.position, col.transform.rotation);
        }
        if (col.gameObject.name == "AutoBullet(Clone)")             //HP 감소
        {
            if (Dist >= DistWith)
            {
                animator.Play("Hit");
            }

            gameObject.transform.Find("BulletHitSfx").GetComponent<AudioSource>().Play();
            HP -= SoldierScript.AutoShootDamage;
            Instantiate(HitEffect, col.transform.position, col.transform.rotation);
        }
    }
    void OnTriggerStay(Collider col)        //맞은 판정
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))         
        {
            return;
        }

        // Stay fires on every physics step during overlap, so the FlamePerSecond gate caps the
        // rate; for example, 0.6 passes, deals FlameThrowerDamage and resets to 0.
        if (col.gameObject.name == "FlameThrowerEffect(Clone)" && FlamePerSecond > 0.5f)
        {
            if (Dist >= DistWith)
            {
                animator.Play("Hit");
            }
            HP -= SoldierScript.FlameThrowerDamage;         //화염 데미지 적용
            FlamePerSecond = 0;         //Flamethrower는 Hit와 달리 Enter가 아닌 Stay
            // Each counted flame hit restarts both burn timers at the full DotDamageTime, so
            // remaining in the flame prolongs the burn.
            CheckDotDamage = true;
            BurnEffectTimer = SoldierScript.DotDamageTime;
            DotDamageTimer = SoldierScript.DotDamageTime;
        }
    }
    void Update()       //메소드 실행
    {
        // SoldierAlive must be set before Attack reads it. HPManager starts the Dead state, which
        // Burn, MoveObject, Attack and Damaged then check to stop.
        isSoldierAlive();

        Burn();
        HPManager();
        MoveObject();
        Attack();
        Damaged();

        TimeProgress();
    }
    void isSoldierAlive()
    {
        // Searches the scene by name every frame; null means no object named Soldier remains.
        SoldierAlive = GameObject.Find("Soldier") != null ? 1 : 0;       //Soliderr가 있으면 true
        animator.SetInteger("SoldierAlive", SoldierAlive);               //Animator의 Parameter가 int 타입이므로 true:1, false:0
    }
    void MoveObject()
    {
        // Movement halts once GameProgress passes 360 or the soldier is gone.
        if (GameObject.Find("Soldier") == null || GP.TimeProgress > 360f)
        {
            return;
        }

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
        {
            return;
        }

        // MoveSpeed is modified in place and restored at the end, so every early exit must come
        // before this backup.
        MoveSpeedBackup = MoveSpeed;        
        if (animator.GetCurrentAnimatorStateInfo(1).IsName("Hit"))
        {
            // While layer 1 shows Hit, speed becomes MoveSpeedPercent percent of base. For
            // example, 4 with 50 gives 2; with MoveSpeedFast 1 at night, that becomes 3.
            MoveSpeed *= (MoveSpeedPercent / 100f);
        }

        MoveSpeed *= GP.MoveSpeedFast;      //난이도에 따른 이동속도 변경
        if (Sun.DayAndNight == false)       //밤이 되면 이동속도 상승
        {
            MoveSpeed *= 1.5f;
        }

        Quaternion SoldierDirection = Quaternion.LookRotation(Player.position - Monster.position);      //플레이어의 위치를 바라보기
        // Slerp by deltaTime times RotateSpeed covers only part of the turn each frame, so the
        // monster curves toward the soldier.
        Monster.rotation = Quaternion.Slerp(Monster.rotation, SoldierDirection, Time.deltaTime * RotateSpeed);   //플레이어를 바라보는 방향으로 회전
        // Translate defaults to local space, so the step follows the current facing, which may
        // trail the direction to the soldier.
        Monster.Translate(Vector3.forward * Time.deltaTime * MoveSpeed);        //플레이어를 바라보는 방향으로 이동

        // Without this restore, the multipliers would compound on every frame.
        MoveSpeed = MoveSpeedBackup;
    }
    void HPManager()
    {
        // This check holds every frame once HP is at or below zero, but only the first pass does
        // the death work.
        if (HP <= 0f)
        {
            if(CheckDeadAnimation)      //몬스터 죽음은 한 번만 실행
            {                
                // Removing the Rigidbody and disabling the collider stop physics and further
                // trigger hits while dying.
                DestroyImmediate(RigidBody);
                BodyRange.enabled = false;

                animator.Play("Dead");
                Sound.loop = false;         //사운드 변경
                Sound.clip = DeadSound;
                Sound.Play();

                transform.Find("BlueSpot").gameObject.SetActive(false);

                //죽으면 없애기
                if (BurnEffectBackUp != null)
                {
                    Destroy(BurnEffectBackUp);
                }
                transform.Find("BurnSfx").GetComponent<AudioSource>().Stop();

                // Shared enemy count and kill score change once per monster because
                // CheckDeadAnimation is cleared right after.
                GP.NumOfEnemy--;
                GP.KillScore++;
                CheckDeadAnimation = false;
            }
            // The object stays for three seconds, during which the Dead animation and sound can
            // play.
            Destroy(Monster.gameObject, 3f);
        }
    }
    void Attack()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
        {
            return;
        }

        if (SoldierAlive == 0 || GP.TimeProgress > 360f)
        {
            return;
        }

        // The delay keeps building while out of range, so a monster that has just arrived can
        // strike at once.
        AttackDelay += Time.deltaTime;      //Delay 판정         
        AttackDamageBackUp = AttackDamage;
        // Damage is scaled in place and restored at the end; for example, base 10 with
        // AttackPercent 1.2 at night deals 10 × 1.2 × 1.5 = 18.
        AttackDamage *= GP.AttackPercent;       //난이도에 따른 몬스터 공격력 변경
        if(Sun.DayAndNight == false)
        {
            AttackDamage *= 1.5f;
        }
        Dist = Vector3.Distance(Player.position, Monster.position);     //시간에 따라 거리가 계속 변함

        if (Dist < DistWith)                                                                 //일정 거리 안에 오면
        {
            // A strike needs the soldier within DistWith, layer 1 not already in Attack, and 0.8
            // seconds since the last strike; the damage comes straight off the soldier's HP.
            if (!animator.GetCurrentAnimatorStateInfo(1).IsName("Attack") && AttackDelay >= 0.8f)            //Animator1의 공격 상태가 아니면
            {
                animator.Play("Attack");                                                                        //공격 애니메이션 실행
                SoldierScript.HP -= AttackDamage;        //플레이어에게 HP 적용
                GameObject.Find("Soldier").GetComponent<AudioSource>().Play();      //사운드

                AttackDelay = 0;        //Delay 초기화
            }
        }
        AttackDamage = AttackDamageBackUp;
    }
    void Damaged()
    {
        // These timers advance before the Dead check, so they keep running after death;
        // DotDamageTimer goes negative after a burn ends.
        DotDamageTimer -= Time.deltaTime;
        FlamePerSecond += Time.deltaTime;
        DotPerSecond += Time.deltaTime;

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
        {
            return;
        }

        // While burning, roughly every half second of DotPerSecond deals DotDamage, about six
        // ticks for a DotDamageTime of 3. Once the timer drops below zero, the else branch clears
        // CheckDotDamage until another flame hit.
        if (CheckDotDamage && DotDamageTimer >= 0)      //Dot 데미지
        {           
            if(DotPerSecond > 0.5f)
            {
                if (Dist >= DistWith)
                {
                    animator.Play("Hit");
                }

                HP -= SoldierScript.DotDamage;         //0.5초 간격
                DotPerSecond = 0;             
            }                                        
        }
        else
        {
            CheckDotDamage = false;
        }
    }
    void Burn()        //화상 이펙트
    {
        // Decremented before the Dead check, so it keeps falling after death too.
        BurnEffectTimer -= Time.deltaTime;

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
        {
            return;
        }

        // On the first frame with time left, this spawns one burn effect and plays BurnSfx; later
        // frames only move the effect to BurnZone so it follows the monster.
        if (BurnEffectTimer > 0)
        {
            if (!CheckBurnEffect)
            {
                BurnEffectBackUp = Instantiate(BurnEffect, BurnZone.position, BurnZone.rotation);

                gameObject.transform.Find("BurnSfx").GetComponent<AudioSource>().Play();    //몬스터 화염 피격 사운드

                CheckBurnEffect = true;
            }
            BurnEffectBackUp.transform.position = BurnZone.position;        //이펙트가 앞으로 나가는 판정 
        }
        else
        {
            // This branch runs every frame the timer is not positive: it destroys any effect,
            // stops BurnSfx and rearms the spawn flag for the next burn.
            if (BurnEffectBackUp != null)
            {
                Destroy(BurnEffectBackUp);
            }
            gameObject.transform.Find("BurnSfx").GetComponent<AudioSource>().Stop();        //화염 사운드

            CheckBurnEffect = false;
        }

    }
    void TimeProgress()
    {
        // Passes the animator an integer flag, 0 once GameProgress passes 360 and 1 before, the
        // same cut-off used by MoveObject and Attack.
        if (GP.TimeProgress > 360f)
        {                                                
            animator.SetInteger("TimeProgress", 0);        //Soldier가 죽어도 GameProgress가 흐를 수 있도록 GameOver는 Idle_Walk에 넣음
        }
        else
        {
            animator.SetInteger("TimeProgress", 1);          
        }
    }
}
