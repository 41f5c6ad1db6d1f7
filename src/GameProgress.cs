/*
 * Runs one round of play. Elapsed time counts only while a Soldier object exists, and global
 * difficulty multipliers read by enemies rise as time passes. Enemies spawn at three zones with a
 * shrinking delay and a growing pool of types, and the background music alternates on a 120-second
 * cycle. Escape and H are handled every frame. When the soldier's HP reaches zero or 360 seconds
 * pass, it stores the kill score and time in DontDestroy and loads an end scene after a short
 * wait.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameProgress : MonoBehaviour
{
    /// <summary>
    /// Seconds survived; it stops increasing while no Soldier object exists.
    /// </summary>
    public float TimeProgress;
    public float TimeDeltaTime;

    private Transform SpawnZone1;
    private Transform SpawnZone2;
    private Transform SpawnZone3;
    public GameObject Monster1;
    public GameObject Monster2;
    public GameObject Monster3;
    public GameObject Dragon1;
    public GameObject Dragon2;
    public GameObject Dragon3;
    /// <summary>
    /// Exclusive upper bound for the enemy roll, so starting at 2 allows only type 1; it grows by
    /// one every 45 s up to 7.
    /// </summary>
    private int EnemyType = 2;
    private int Random;
    public float EnemySpawnDelay;
    private float EnemySpawnDelayTimer;
    private float EnemyTypeTimer = 45;
    public int NumOfEnemy;

    public Transform AutoBulletPrefab;
    public Transform BulletNormalPrefab;
    public Transform FlameThrowerPrefab;
    /// <summary>
    /// Enemy speed multiplier, read by the dragons in Move.
    /// </summary>
    public float MoveSpeedFast;

    public float AttackPercent;

    private bool CheckMusicOnce = true;
    private SunScript Sun;
    public int KillScore;
    private AudioSource DaySfx, NightSfx;

    private Soldier SD;
    private bool EndKillOnce = true;
    private float EndTimer;
    
    void Start()
    {
        // Clears the carried-over results at the start of each round.
        DontDestroy.Time = 0;
        DontDestroy.KillScore = 0;

        SpawnZone1 = this.transform.Find("SpawnZone1").gameObject.GetComponent<Transform>();
        SpawnZone2 = this.transform.Find("SpawnZone2").gameObject.GetComponent<Transform>();
        SpawnZone3 = this.transform.Find("SpawnZone3").gameObject.GetComponent<Transform>();

        EnemySpawnDelayTimer = EnemySpawnDelay;
        MoveSpeedFast = 1;
        AttackPercent = 1;

        Sun = GameObject.Find("Sun").GetComponent<SunScript>();
        DaySfx = this.gameObject.transform.Find("DaySfx").GetComponent<AudioSource>();
        NightSfx = this.gameObject.transform.Find("NightSfx").GetComponent<AudioSource>();

        SD = GameObject.Find("Soldier").GetComponent<Soldier>();
    }

    void Update()
    {
        TimeDeltaTime = Time.deltaTime;
        if(GameObject.Find("Soldier") != null)
            TimeProgress += Time.deltaTime;

        // Both multipliers grow with real time whether or not the soldier lives: MoveSpeedFast
        // goes from 1 to its 1.5 cap in about 0.5 × 660 = 330 s, and AttackPercent from 1 to 3 in
        // about 2 × 165 = 330 s.
        if(MoveSpeedFast < 1.5)
            MoveSpeedFast += Time.deltaTime / 660;
        if(AttackPercent < 3)
            AttackPercent += Time.deltaTime / 165;

        Spawn();
        PrefabRestore();
        BackgroundMusic();
        GameRule();
        EndScene();
    }

    void Spawn()
    {
        if(GameObject.Find("Soldier") == null || TimeProgress > 360)
            return;

        // The spawn delay shrinks by 1 second per minute and stops once it is below 1.
        if (EnemySpawnDelay >= 1)
            EnemySpawnDelay -= Time.deltaTime / 60;

        // When Sun.DayAndNight is false the countdown runs twice as fast, which halves the time
        // between spawns.
        if(Sun.DayAndNight)
            EnemySpawnDelayTimer -= Time.deltaTime;
        else
            EnemySpawnDelayTimer -= Time.deltaTime * 2;

        EnemyTypeTimer -= Time.deltaTime;
        // EnemyType reaches 7 after five steps, i.e. at 225 s, when all six prefabs can be chosen.
        if (EnemyTypeTimer < 0)
        {
            if(EnemyType != 7)
                EnemyType++;
            EnemyTypeTimer = 45;
        }

        // Range with int arguments excludes the upper bound, so this picks zone 1 to 3 and the
        // enemy roll picks 1 to EnemyType − 1.
        Random = UnityEngine.Random.Range(1, 4);
        // A spawn is allowed while the count is 15 or less, so up to 16 counted enemies can exist;
        // dragons lower the count when they die.
        if (EnemySpawnDelayTimer < 0 && NumOfEnemy <= 15)
        {
            if(Random == 1)
                Instantiate(Enemy(UnityEngine.Random.Range(1, EnemyType)), SpawnZone1.position, SpawnZone1.rotation);
            else if(Random == 2)
                Instantiate(Enemy(UnityEngine.Random.Range(1, EnemyType)), SpawnZone2.position, SpawnZone2.rotation);
            else
                Instantiate(Enemy(UnityEngine.Random.Range(1, EnemyType)), SpawnZone3.position, SpawnZone3.rotation);

            NumOfEnemy++;
            EnemySpawnDelayTimer = EnemySpawnDelay;
        }
    }

    /// <summary>
    /// The numbering sets the unlock order: Dragon1 (3) can appear from 90 s, Dragon2 (4) from 135
    /// s, Monster3 (5) from 180 s and Dragon3 (any other number) from 225 s.
    /// </summary>
    GameObject Enemy(int Num)
    {
        if (Num == 1)
            return Monster1;
        else if (Num == 2)
            return Monster2;
        else if (Num == 3)
            return Dragon1;
        else if (Num == 4)
            return Dragon2;
        else if (Num == 5)
            return Monster3;
        else
            return Dragon3;
    }

    void PrefabRestore()
    {
        // Runs on every frame while no Soldier object exists, setting the three referenced prefab
        // transforms back to fixed scales.
        if(GameObject.Find("Soldier") == null)
        {
            AutoBulletPrefab.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            BulletNormalPrefab.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            FlameThrowerPrefab.localScale = new Vector3(2f, 2f, 2f);
        }
    }

    void BackgroundMusic()
    {
        // Within each 120-second cycle, 0 to 88 s plays DaySfx and the rest plays NightSfx;
        // CheckMusicOnce flips on each change so each clip starts once per phase. Example:
        // TimeProgress 130 gives 10, day; 100 gives 100, night.
        if(TimeProgress % 120 > 0 && TimeProgress % 120 < 88)
        {
            if (CheckMusicOnce)
            {
                DaySfx.Play();
                CheckMusicOnce = false;
            }
        }
        else
        {
            if (!CheckMusicOnce)
            {
                NightSfx.Play();
                CheckMusicOnce = true;
            }
        }
    }

    void GameRule()
    {
        //게임 시작 후 'ESC'를 입력 시 메인화면으로 복귀
        if(Input.GetKey(KeyCode.Escape))
            SceneManager.LoadScene(0);
        
        // The rule panel stays visible only while H is held.
        if(Input.GetKey(KeyCode.H))
            GameObject.Find("UI").transform.Find("GameRule").gameObject.SetActive(true);
        else
            GameObject.Find("UI").transform.Find("GameRule").gameObject.SetActive(false);
    }

    void EndScene()
    {
        //패배 시 씬 전환
        if(SD.HP <= 0)
        {
            // EndTimer accumulates from the soldier's death, and the results are written on every
            // frame until the scene changes 5 seconds later.
            EndTimer += Time.deltaTime;
            DontDestroy.KillScore = KillScore;
            DontDestroy.Time = (int)TimeProgress;
            if (EndTimer > 5)
                SceneManager.LoadScene(3);
        }
        
        //생존 성공 시 씬 전환
        if(TimeProgress > 360)
        {
            // After 360 s the kill score is captured once, so later kills do not count, and the
            // time is fixed at 360; scene 2 loads after 8 seconds.
            if (EndKillOnce)
            {
                DontDestroy.KillScore = KillScore;
                EndKillOnce = false;
            }
            DontDestroy.Time = 360;
            EndTimer += Time.deltaTime;
            if (EndTimer > 8)
                SceneManager.LoadScene(2);
        }
    }
}
