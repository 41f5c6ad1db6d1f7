using UnityEngine;
using UnityEngine.UI;

public struct Rank//등수 구조체
{
    public string Name;//이름
    public string PhoneNumber;//번호
    public int KillScore;//점수
}
public class UIScript : MonoBehaviour
{
    public Soldier Soldier;//병사 스크립트

    //HP바
    public Image HpBar;//HP바
    Image SubHpBar;//체력이 감소할 때 따라 감소하는 HP바
    float HpPercent;//체력 변경시 시각적 HP바 변화율

    //병사 무기 정보
    public Text ShootNumValue;//장탄 수
    public Text ShootTypeValue;//무기 종류

    //가스를 사용할 시 가스 바
    public GameObject GasBar;//가스 바

    //대시 가능 게이지
    public Image DashBar;//대시 바

    //미니맵
    public GameObject MiniMap;//미니맵 UI
    bool MiniMapEnabled;//미니맵 활성화 유무

    //적을 처치한 총 숫자 / 킬 스코어
    GameProgress GP;//게임 시스템 스크립트

    //보급상자 스크립트
    SupplyScript SupplyScript;

    //게임 경과시간
    public Text TimeUI;

    //낮과 밤을 구분
    SunScript Sun;//해의 스크립트
    /// <summary>
    /// Starts at 10 so the daytime message shows for the first 10 seconds after Start.
    /// </summary>
    float SunTimer;//낮과 밤이 바뀐 직후 타이머 / 10초지나면 메시지 사라짐
    /// <summary>
    /// True means the next daytime frame must reset the timer; false means the next night frame
    /// must. This makes each day or night switch reset SunTimer exactly once.
    /// </summary>
    bool CheckSunTimer;//타이머 초기화 체크용

    //분노 모드
    public GameObject RageModBar;//분노 모드 UI

    //해와 달 표시
    GameObject SunUI;//해
    GameObject MoonUI;//달

    private void Start()
    {
        //병사의 정보
        Soldier = GameObject.Find("Soldier").GetComponent("Soldier") as Soldier;
        SubHpBar = transform.Find("HP Background").Find("SubHPBar").GetComponent<Image>();
        ShootNumValue = GameObject.Find("ShootNum").GetComponent<Text>();
        ShootTypeValue = GameObject.Find("ShootType").GetComponent<Text>();

        //가스 바
        GasBar = transform.Find("GasBarBackground").gameObject;

        //대시 바
        DashBar = GameObject.Find("DashBar").GetComponent<Image>();

        //미니맵 정보
        MiniMap = transform.Find("MiniMap").gameObject;

        //게임 시스템 스크립트
        GP = GameObject.Find("GameProgress").GetComponent<GameProgress>();

        //보급상자 스크립트
        SupplyScript = GameObject.Find("Supply").GetComponent<SupplyScript>();

        //달 표시
        MoonUI = GameObject.Find("UI").transform.Find("MoonUI").gameObject;

        //미니맵 활성화 여부
        MiniMapEnabled = transform.Find("MiniMap").gameObject != null ? true : false;
        TimeUI = transform.Find("Time").GetComponent<Text>();

        //낮과 밤
        Sun = GameObject.Find("Sun").GetComponent<SunScript>();
        SunTimer = 10;
        CheckSunTimer = true;

        //분노 모드
        RageModBar = GameObject.Find("UI").transform.Find("RageModBackground").gameObject;

        //UI에 표시할 오브젝트 초기화
        SunUI = GameObject.Find("UI").transform.Find("SunUI").gameObject;
    }

    private void Update()
    {
        //체력바
        HPBar();

        //무기 탄약 표시
        ShootNum();

        //무기 종류 표시
        ShootType();

        //가스 바
        GasBarFuntion();

        //대시
        Dash();

        //미니맵 기능
        MiniMapFunction();

        //시간
        Time();

        //낮과 밤
        DayAndNight();

        //해와 달 표시
        DayAndNightUI();

        //분노 모드 게이지
        RageModUI();

        //킬 수를 UI에 표시함
        gameObject.transform.Find("KillScore").GetComponent<Text>().text = "<color=#FFFF00>킬 수 : " + GP.KillScore + "</color>";
        // The shown code only ever writes 3 as the total; SupplyCnt itself is not capped here.
        gameObject.transform.Find("NumOfSupply").GetComponent<Text>().text = "보급 : " + SupplyScript.SupplyCnt + " / 3";

        //게임 종료 대기 문구
        EndWait();
    }

    //체력바
    private void HPBar()
    {
        // Integer division here would snap the bar to 0 or 1, so HP and HPMax must not both be
        // ints. HPMax of zero gives NaN or infinity, which fillAmount clamps unpredictably.
        HpBar.fillAmount = Soldier.HP / Soldier.HPMax; //호출할 때마다 현재 체력바 표시
        if (SubHpBar.fillAmount > HpBar.fillAmount) //서브 체력바가 현재 체력바보다 길 경우
        {
            // The lag speed is proportional to the gap: a gap of 0.3 gives a rate of 1.5, clamped
            // to 1, so the sub bar drops 0.01 per frame. A gap of 0.01 gives 0.05, raised to 0.1,
            // so it still closes at 0.001 per frame instead of crawling forever.
            HpPercent = (SubHpBar.fillAmount - HpBar.fillAmount) * 5; //두 체력바 차이에 비례한 감소비율
            if (HpPercent < 0.1f) //체력바 감소비율이 0.1보다 작은 경우
                HpPercent = 0.1f; //비율을 최소값인 0.1로 변경

            if (HpPercent > 1) //체력바 감소비율이 1을 초과한 경우
                HpPercent = 1; //비율을 최대값인 1로 변경

            // The step is per frame, not scaled by delta time, so the drain speed depends on frame
            // rate.
            SubHpBar.fillAmount -= 0.01f * HpPercent; //감소비율에 0.01을 곱한 것만큼 서브 체력바 감소
        }
        // This also snaps the sub bar upward when health rises, because only decreases are
        // animated.
        if (SubHpBar.fillAmount <= HpBar.fillAmount) //서브 체력바가 현재 체력보다 작아질 경우
        {
            SubHpBar.fillAmount = HpBar.fillAmount; //서브 체력바를 현재 체력과 동일하게 만듦
        }
    }

    //무기 탄약 표시
    private void ShootNum()
    {
        //단발 무기 탄약량 표시
        if (Soldier.ShootType == Soldier.SHOOTTYPE.SINGLE)
        {
            // Re-enabled here because the spray branch may have disabled this text.
            ShootNumValue.enabled = true;
            ShootNumValue.fontSize = 45;
            ShootNumValue.text = "<color=#FFFF00>∞</color>";
        }
        else if (Soldier.ShootType == Soldier.SHOOTTYPE.AUTO)//연사 무기 탄약량 표시
        {
            ShootNumValue.enabled = true;
            ShootNumValue.fontSize = 20;
            if (Soldier.AutoShootNum <= 0)
                ShootNumValue.text =
                    "<color=#FF0000>" + Soldier.AutoShootNum + "</color>" +
                    " / " + Soldier.AutoShootMaxNum;
            else if (Soldier.AutoShootNum == Soldier.AutoShootMaxNum)
                ShootNumValue.text =
                    "<color=#FFFF00>" + Soldier.AutoShootNum + "</color>"
                    + " / " + Soldier.AutoShootMaxNum;
            else
                ShootNumValue.text =
                    "<color=#DBDBDB>" + Soldier.AutoShootNum + "</color>"
                    + " / " + Soldier.AutoShootMaxNum;
        }
        else
        {
            ShootNumValue.fontSize = 20;
            if (Soldier.GasAmount <= 0)
            {
                ShootNumValue.enabled = true;
                ShootNumValue.text = "<color=#FF0000>가스 없음</color>";
            }
            else
            {
                // Hidden while gas remains, because the gas bar shows the amount instead.
                ShootNumValue.enabled = false;
            }
        }
    }

    //무기 종류 표시
    private void ShootType()
    {
        if (Soldier.ShootType == Soldier.SHOOTTYPE.SINGLE)
        {
            ShootTypeValue.text = "단발";
        }
        else if (Soldier.ShootType == Soldier.SHOOTTYPE.AUTO)
        {
            ShootTypeValue.text = "연사";
        }
        else
        {
            ShootTypeValue.text = "화염";
        }
    }

    //가스를 사용할 시 가스 바
    private void GasBarFuntion()
    {
        // With gas at zero the bar is neither shown nor refreshed, so it keeps its last state. The
        // "no gas" text in ShootNum covers that case.
        if (Soldier.ShootType == Soldier.SHOOTTYPE.SPRAY)
        {
            if(Soldier.GasAmount > 0)
            {
                GasBar.SetActive(true);
                GasBar.transform.Find("GasBar").gameObject.GetComponent<Image>().fillAmount
                    = Soldier.GasAmount / Soldier.GasMaxAmount;
            }
        }
        else
        {
            GasBar.SetActive(false);
        }
    }

    //대시
    private void Dash()
    {
        DashBar.fillAmount = Soldier.DashAmount / Soldier.DashMaxAmount;
    }

    //미니맵 표시
    private void MiniMapFunction()
    {
        // GetKeyDown fires only on the press frame, so one press toggles the minimap once.
        if (Input.GetKeyDown(KeyCode.M))
        {
            if (MiniMapEnabled)
            {
                MiniMap.SetActive(false);
                MiniMapEnabled = false;
            }
            else
            {
                MiniMap.SetActive(true);
                MiniMapEnabled = true;
            }
        }
    }

    //게임 경과시간
    private void Time()
    {
        // Casting truncates the fractions: 125.7 seconds gives 02 : 05. D2 pads each part to two
        // digits; minutes above 99 show in full.
        int GameMin = (int)GP.TimeProgress / 60;
        int GameSec = (int)GP.TimeProgress % 60;
        TimeUI.text = string.Format("{0:D2} : {1:D2}", GameMin, GameSec);
    }

    //낮과 밤을 구분
    private void DayAndNight()
    {
        // Counts down with GP.TimeDeltaTime rather than Unity's frame delta, so the message timing
        // follows GP's clock.
        SunTimer -= GP.TimeDeltaTime;

        //낮일 시 문장 표시
        if (Sun.DayAndNight)
        {
            // Only the first daytime frame after night resets the timer, so the message stays up
            // for 10 seconds and is then hidden.
            if (CheckSunTimer == true)//타이머 초기화부터
            {
                SunTimer = 10;
                CheckSunTimer = false;
            }

            if (SunTimer > 0)
            {
                gameObject.transform.Find("InformationDayAndNight").GetComponent<Text>().enabled = true;
                gameObject.transform.Find("InformationDayAndNight").GetComponent<Text>().text = "<color=#FFC846>낮이 되었습니다</color>";
            }
            else
            {
                gameObject.transform.Find("InformationDayAndNight").GetComponent<Text>().enabled = false;
            }
        }
        //밤일 시 문장 표시
        else
        {
            // The mirror of the daytime branch: the first night frame resets the timer and re-arms
            // the daytime reset.
            if (CheckSunTimer == false)
            {
                SunTimer = 10;
                CheckSunTimer = true;
            }

            if (SunTimer > 0)
            {
                gameObject.transform.Find("InformationDayAndNight").GetComponent<Text>().enabled = true;
                gameObject.transform.Find("InformationDayAndNight").GetComponent<Text>().text = "<color=#E16A9D>밤이 되어 적의 능력치가 대폭 상승합니다</color>";
            }
            else
            {
                gameObject.transform.Find("InformationDayAndNight").GetComponent<Text>().enabled = false;
            }
        }
    }

    //분노 모드 UI
    private void RageModUI()
    {
        // The bar assumes a full rage timer of 10. Larger values overfill, and fillAmount clamps
        // them to 1.
        RageModBar.transform.Find("RageModBar").GetComponent<Image>().fillAmount
            = Soldier.RageModTimer / 10;

        // Reads Soldier.RageModTimer before checking that the Soldier object still exists, so the
        // Find checks do not guard that read.
        if (Soldier.RageModTimer > 0 && GameObject.Find("Soldier") != null)
        {
            RageModBar.SetActive(true);
        }
        else if (Soldier.RageModTimer <= 0 || GameObject.Find("Soldier") == null)
        {
            RageModBar.SetActive(false);
        }
    }

    //낮/밤 표시 UI
    private void DayAndNightUI()
    {
        if (Sun.DayAndNight)
        {
            SunUI.SetActive(true);
            MoonUI.SetActive(false);
        }
        else
        {
            SunUI.SetActive(false);
            MoonUI.SetActive(true);
        }
    }

    //게임 종료 대기 문구
    private void EndWait()
    {
        //사망으로 인한 게임 종료
        if (Soldier.HP <= 0)
        {
            // Both end checks run every frame. If the soldier dies after 360 seconds, the survival
            // text is written last and wins.
            GameObject.Find("UI").transform.Find("EndWait").GetComponent<Text>().text = "패배했습니다. 잠시 뒤 결과 화면으로 이동합니다.";
            GameObject.Find("UI").transform.Find("EndWait").gameObject.SetActive(true);
        }

        //생존으로 인한 게임 종료
        if (GP.TimeProgress > 360)
        {
            GameObject.Find("UI").transform.Find("EndWait").GetComponent<Text>().text = "생존했습니다. 잠시 뒤 결과 화면으로 이동합니다.";
            GameObject.Find("UI").transform.Find("EndWait").gameObject.SetActive(true);
        }
    }
}
