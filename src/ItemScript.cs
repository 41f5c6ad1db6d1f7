/*
 * Handles a supply item the soldier picks up. On contact with the soldier's collider it rolls one
 * of five rewards, adjusts the roll using the soldier's current stats and elapsed time, and
 * applies the reward to the Soldier component. It then shows a message in the InformationItem text
 * for 2.5 seconds through SupplyScript, lowers the supply count and destroys itself. Update only
 * shows the icon once the item has dropped below height 20.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemScript : MonoBehaviour
{
    private Soldier Soldier;
    private int RandomItem;
    private float RandomPercent;
    private float OutputDelay;
    private Text ItemInformation;
    private GameProgress GP;
    private SupplyScript SC;

    void Start()
    {
        if(GameObject.Find("Soldier") != null)
            this.Soldier = GameObject.Find("Soldier").GetComponent<Soldier>();

        ItemInformation = GameObject.Find("InformationItem").GetComponent<Text>();
        GP = GameObject.Find("GameProgress").GetComponent<GameProgress>();
        SC = GameObject.Find("Supply").GetComponent<SupplyScript>();
    }

    void Update()
    {
        // Once shown, the icon is not hidden again here.
        if (this.gameObject.transform.position.y < 20)
            this.transform.Find("SupplyIcon").gameObject.SetActive(true);
    }

    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.name == "SoldierCollider")
        {
            // Get runs before Destroy so the reward and message are applied while the object still
            // exists.
            Get();
            GameObject.Find("Supply").transform.Find("GetSupplySfx").GetComponent<AudioSource>().Play();
            // Keeps SupplyScript's count of items in the world current.
            SC.SupplyCnt--;
            Destroy(this.gameObject);
        }
    }

    void Get()
    {
        // 0~4의 무작위 숫자를 생성
        // 0 = 체력 회복
        // 1 = 연사 최대 장전량 증가
        // 2 = 화염 최대 연료량 증가
        // 3 = 올 충전
        // 4 = 레이지 모드(이동속도 증가, 감마 처리)
        RandomItem = UnityEngine.Random.Range(0, 5);


        //체력 회복은 최대 체력의 80% 이상일경우 체력회복 타입을 제외한 타입을 숫자를 생성
        //연사 탄창 증가는 탄창이 500발 이상일경우 제외한 타입을 숫자를 생성
        //화염 연료 증가는 연료가 500ℓ 이상일 경우 화염 연료 증가를 제외한 숫자를 생성함
        //올 충전은 게임 진행도가 240초 이상일경우 제외한 타입 숫자를 생성
        if (RandomItem == 0 && this.Soldier.HP > this.Soldier.HPMax * 80 / 100 || RandomItem == 3 && GP.TimeProgress >= 240)
            RandomItem = UnityEngine.Random.Range(1, 5);
        // These redirects also catch a reroll that landed on 1, 2 or 3 while that type is
        // excluded, turning it into type 4.
        if (RandomItem == 1 && this.Soldier.AutoShootMaxNum > 500)
            RandomItem = 4;
        if (RandomItem == 2 && this.Soldier.GasMaxAmount > 500)
            RandomItem = 4;
        if (RandomItem == 3 && GP.TimeProgress >= 240)
            RandomItem = 4;
        

        //증가 비율을 50~100%사이의 무작위 숫자로 결정
        RandomPercent = UnityEngine.Random.Range(50f, 100f);
        if (RandomItem == 0)
        {
            // Healing is capped at HPMax: with HPMax 100, HP 40 and 75%, 40 + 75 = 115 exceeds
            // 100, so HP becomes 100.
            if (this.Soldier.HP + this.Soldier.HPMax * (RandomPercent / 100) <= this.Soldier.HPMax)
                this.Soldier.HP += this.Soldier.HPMax * (RandomPercent / 100);
            else
                this.Soldier.HP = this.Soldier.HPMax;
        }
        else if (RandomItem == 1)
        {
            // The increase is truncated to whole rounds: 300 at 62.7% adds 188, giving 488, and
            // the magazine is then filled.
            this.Soldier.AutoShootMaxNum += (int)(this.Soldier.AutoShootMaxNum * (RandomPercent / 100));
            this.Soldier.AutoShootNum = this.Soldier.AutoShootMaxNum;
        }
        else if (RandomItem == 2)
        {
            // Fuel stays a float, so no truncation here; the tank is then filled.
            this.Soldier.GasMaxAmount += this.Soldier.GasMaxAmount * (RandomPercent / 100);
            this.Soldier.GasAmount = this.Soldier.GasMaxAmount;
        }
        else if (RandomItem == 3)
        {
            this.Soldier.HP = this.Soldier.HPMax;
            this.Soldier.AutoShootNum = this.Soldier.AutoShootMaxNum;
            this.Soldier.GasAmount = this.Soldier.GasMaxAmount;
        }
        else
        {
            // Same refill as type 3, plus a 10-second rage timer on the soldier.
            this.Soldier.HP = this.Soldier.HPMax;
            this.Soldier.AutoShootNum = this.Soldier.AutoShootMaxNum;
            this.Soldier.GasAmount = this.Soldier.GasMaxAmount;
            this.Soldier.RageModTimer = 10f;
        }
        

        Output(RandomItem, RandomPercent);
    }

    void Output(int Type, float Percent)
    {
        // The percentage is truncated to an integer for display, and types 3 and 4 use rich-text
        // color tags.
        if (Type == 0)
            ItemInformation.text = "체력이 " + (int)Percent + "% 회복되었습니다";
        else if (Type == 1)
            ItemInformation.text = "연사 모드 최대 탄창이 " + (int)Percent + "% 증가되었습니다 (+ 탄창 보급)";
        else if (Type == 2)
            ItemInformation.text = "화염방사기 최대 연료가 " + (int)Percent + "% 증가되었습니다 (+ 연료 보급)";
        else if (Type == 3)
            ItemInformation.text = "<color=#FFFF00>모든 게이지가 충전되었습니다</color>";
        else
            ItemInformation.text = "<color=#00FFFB>10초간 레이지 모드가 발동됩니다</color>";
        // SupplyScript uses OutputTimer, set to 2.5 s here, to time how long the message stays.
        GameObject.Find("Supply").GetComponent<SupplyScript>().OutputTimer = 2.5f;
    }
}
