/*
 * Builds in code the scene contents the game scripts expect. Register sets animator state lengths,
 * fills the static prefab fields once and records four scene builders, which the engine runs only
 * when a load takes effect. Each builder creates named objects, adds components and copies tuning
 * values and prefabs into the scripts' fields. Buttons carry a ClickHandler holding one Button
 * method, which Click runs by object name, and Type writes into the Text child of an input field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the Unity editor would hold: the build list, the prefabs and each scene's objects with the
/// names, components and inspector values that the scripts look up (shared/SCENES.md).
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Three rule pages: the menu shows one per GameRule page, and Battle joins them with spaces
    /// into its hidden GameRule label.
    /// </summary>
    static readonly string[] RuleLines =
    {
        "W, A, S, D 또는 방향키로 이동하고 C 또는 N으로 대시합니다",
        "Space 또는 X로 발사하고 Z 또는 B로 단발, 연사, 화염을 바꿉니다",
        "6분 동안 살아남으세요. 보급 상자를 얻으면 보상을 받습니다",
    };

    /// <summary>
    /// One clip of length 1 fills every sound field, so a one-shot played through
    /// AudioSource.PlayClipAtPoint lasts one second of game time.
    /// </summary>
    static AudioClip Silence;
    static Material InvisibleWall;
    /// <summary>
    /// Made once by MakePrefabs and shared by every later load of Battle, since prefabs stay
    /// outside the scenes.
    /// </summary>
    static GameObject Bullet, AutoBullet, FlameThrowerEffect, ShootEffect, HitEffect, DustEffect, FireZoneEffect;
    static GameObject MonsterBurn, SoldierBurn, RageModEffect, SupplyBox;
    static GameObject[] Monsters, Dragons;

    /// <summary>
    /// Stands in for the click list that a UI button carries in the editor.
    /// </summary>
    public class ClickHandler : Component
    {
        public Action Click;
    }

    public static void Register()
    {
        // Seconds before an animator falls back to Idle: Hit at 0.3 s ends after 18 frames of 1/60
        // s, while a state with no entry here stays until something else is played.
        Engine.StateLengths["Hit"] = 0.3f;
        Engine.StateLengths["Attack"] = 0.8f;
        Engine.StateLengths["Shoot"] = 0.2f;
        Engine.StateLengths["AutoShoot"] = 0.1f;
        // Battle copies these static prefab fields, so this must run before the first Step loads a
        // scene.
        MakePrefabs();
        Engine.AddScene(0, "Menu", Menu);
        Engine.AddScene(1, "Battle", Battle);
        // Victory and Defeat share one builder and differ only in the name the scene reports.
        Engine.AddScene(2, "Victory", ResultScene);
        Engine.AddScene(3, "Defeat", ResultScene);
    }

    /// <summary>
    /// Presses the active button of that name; false when there is none on screen.
    /// </summary>
    public static bool Click(string name)
    {
        // A missing object and an object without a ClickHandler both give false, which Program
        // reports as an unreadable line.
        var handler = GameObject.Find(name)?.GetComponent<ClickHandler>();
        if (handler == null)
            return false;
        // A throwing handler is logged with the Button as context and still counts as a click, so
        // the command is not echoed as unreadable.
        try
        {
            handler.Click();
        }
        catch (Exception e)
        {
            Debug.LogException(e, handler.GetComponent<Button>());
        }
        return true;
    }

    /// <summary>
    /// Sets the text of an active input field, held by its child named Text.
    /// </summary>
    public static bool Type(string name, string text)
    {
        // Both the field object and its Text child must be found; under RegistBoard that only
        // works while the board is shown.
        var field = GameObject.Find(name)?.transform.Find("Text")?.GetComponent<Text>();
        if (field == null)
            return false;
        field.text = text;
        return true;
    }

    static void MakePrefabs()
    {
        Silence = new AudioClip { length = 1 };
        InvisibleWall = new Material();
        // Bullets and fireballs are bodies without gravity, so they fly straight at whatever
        // velocity a script gives them; their radii are 0.3 and 0.5.
        Bullet = Projectile("Bullet", 0.3f);
        AutoBullet = Projectile("AutoBullet", 0.3f);
        var fireBalls = new[] { Projectile("FireBall1", 0.5f), Projectile("FireBall2", 0.5f), Projectile("FireBall3", 0.5f) };
        FlameThrowerEffect = Engine.Prefab("FlameThrowerEffect");
        Sphere(FlameThrowerEffect, 3);
        ShootEffect = Engine.Prefab("ShootEffect");
        ShootEffect.AddComponent<ShootEffectScript>().ShootEffect = ShootEffect;
        ShootEffect.AddComponent<Light>();
        // Job 18 has the muzzle light flicker every frame: no wait between toggles.
        ShootEffect.AddComponent<WFX_LightFlicker>().time = 0;
        HitEffect = Timed("HitEffect");
        DustEffect = Timed("DustEffect");
        FireZoneEffect = Timed("FireZoneEffect");
        MonsterBurn = Engine.Prefab("MonsterBurn");
        SoldierBurn = Timed("SoldierBurn");
        SoldierBurn.AddComponent<SoldierEffectScript>();
        RageModEffect = Engine.Prefab("RageModEffect");
        RageModEffect.AddComponent<SoldierEffectScript>();
        SupplyBox = Engine.Prefab("SupplyBox");
        SupplyBox.AddComponent<ItemScript>();
        // The supply box falls under gravity, touches within its 1.5 radius and starts with its
        // SupplyIcon child hidden.
        Body(SupplyBox, true);
        Sphere(SupplyBox, 1.5f);
        Child(SupplyBox, "SupplyIcon").SetActive(false);
        Monsters = new[] { Monster<Monster1>("Monster1", 30, 10), Monster<Monster2>("Monster2", 50, 15), Monster<Monster3>("Monster3", 80, 20) };
        Dragons = new[] { Dragon<Dragon1>("Dragon1", 60, fireBalls[0]), Dragon<Dragon2>("Dragon2", 90, fireBalls[1]), Dragon<Dragon3>("Dragon3", 120, fireBalls[2]) };
    }

    static GameObject Projectile(string name, float radius)
    {
        var projectile = Engine.Prefab(name);
        Body(projectile, false);
        Sphere(projectile, radius);
        return projectile;
    }

    static GameObject Timed(string name)
    {
        var effect = Engine.Prefab(name);
        effect.AddComponent<DestroyScript>().Time = 1;
        return effect;
    }

    // The three monster and three dragon scripts are separate classes with the same field names.
    static dynamic Enemy<T>(string name, float radius, params string[] sounds) where T : MonoBehaviour, new()
    {
        // The script comes back as dynamic, so every field name below is resolved at run time; a
        // wrong or absent name throws when the prefab is made, not at compile time.
        var enemy = Engine.Prefab(name);
        dynamic script = enemy.AddComponent<T>();
        enemy.AddComponent<Animator>();
        Body(enemy, true);
        Sphere(enemy, radius);
        enemy.AddComponent<AudioSource>();
        Audio(enemy, sounds);
        Child(enemy, "BlueSpot").AddComponent<SpotRotate>().Rotation = new Vector3(90, 0, 0);
        script.BurnZone = Child(enemy, "BurnZone", 0, 1, 0).transform;
        script.MoveSpeedPercent = 50f;
        script.BurnEffect = MonsterBurn;
        script.HitEffect = HitEffect;
        return script;
    }

    static GameObject Monster<T>(string name, float hp, float damage) where T : MonoBehaviour, new()
    {
        // Monsters have radius 1 and two sound children; each audio name becomes a child object
        // with its own AudioSource.
        var monster = Enemy<T>(name, 1, "BulletHitSfx", "BurnSfx");
        monster.HPMax = hp;
        monster.MoveSpeed = 4f;
        monster.RotateSpeed = 5f;
        monster.DistWith = 2.5f;
        monster.AttackDamage = damage;
        monster.DeadSound = monster.NormalSound = Silence;
        return monster.gameObject;
    }

    static GameObject Dragon<T>(string name, float hp, GameObject fireBall) where T : MonoBehaviour, new()
    {
        var dragon = Enemy<T>(name, 1.5f, "DragonSfx", "BulletHitSfx", "BurnSfx");
        dragon.HPMax = hp;
        dragon.MoveSpeed = 3f;
        dragon.Distance = 15f;
        dragon.RotateSpeed = 3f;
        dragon.FireBall = fireBall;
        // Fireballs leave from one unit up and two units ahead of the dragon.
        dragon.FireBallSpawn = Child(dragon.gameObject, "FireBallSpawn", 0, 1, 2).transform;
        dragon.FireBallSpeed = 15f;
        dragon.DragonSfx = dragon.DragonAttackSfx = dragon.DragonDeadSfx = Silence;
        return dragon.gameObject;
    }

    static void Menu()
    {
        var ui = new GameObject("UI");
        Label(ui, "StartText", "게임을 시작합니다").gameObject.SetActive(false);
        Wire(Child(ui, "StartButton"), b => b.StartBattle);
        Wire(Child(ui, "RulesButton"), b => b.OpenRules);
        // The rank Button is kept so its PlayerName and PlayerKill arrays can be filled below;
        // indexing 0 to 9 needs at least ten slots in each.
        var rank = Wire(Child(ui, "RankButton"), b => b.RankButton);
        Wire(Child(ui, "QuitButton"), b => b.QuitButton);
        // Index i holds the handler for page GameRule(i+1), so each page's click calls its own
        // method.
        var pages = new Func<Button, Action>[] { b => b.GameRule1Button, b => b.GameRule2Button, b => b.GameRule3Button };
        for (int i = 0; i < 3; i++)
        {
            var page = Label(ui, "GameRule" + (i + 1), RuleLines[i]).gameObject;
            Wire(page, pages[i]);
            // Pages are hidden after wiring, so Click cannot reach them until one is shown.
            page.SetActive(false);
        }
        var board = Child(ui, "RankBoard");
        Wire(board, b => b.RankExit);
        for (int i = 0; i < 10; i++)
            rank.PlayerName[i] = Label(board, "Name" + i);
        for (int i = 0; i < 10; i++)
            rank.PlayerKill[i] = Label(board, "Kill" + i);
        board.SetActive(false);
    }

    static void Battle()
    {
        var soldier = new GameObject("Soldier");
        var script = soldier.AddComponent<Soldier>();
        soldier.AddComponent<Animator>();
        Body(soldier, false);
        soldier.AddComponent<AudioSource>().clip = Silence;
        // The soldier's collider sits on a child; Engine.Tell also passes its trigger messages up
        // to the Soldier object, which holds the Rigidbody.
        Sphere(Child(soldier, "SoldierCollider"), 1);
        // Four muzzle points sit 1.5 ahead: one centred, one 0.3 to each side and one 0.3 higher.
        Child(soldier, "BulletSpawn_1", 0, 1, 1.5f);
        Child(soldier, "BulletSpawn_2", 0.3f, 1, 1.5f);
        Child(soldier, "BulletSpawn_3", -0.3f, 1, 1.5f);
        Child(soldier, "BulletSpawn_4", 0, 1.3f, 1.5f);
        Child(soldier, "FireZone", 0, 0, 4);
        Child(soldier, "EffectZone", 0, 1, 0);
        Audio(soldier, "DashSfx", "FireModSfx", "RageModSfx");
        script.HPMax = 100;
        script.MoveSpeed = 10;
        script.DashMovePercent = 150;
        script.DashMaxAmount = 100;
        script.RotateSpeed = 10;
        script.BulletSpeed = 40;
        script.BulletNormalDamage = 10;
        script.BulletNormalDelay = 0.2f;
        script.AutoShootDamage = 5;
        script.AutoShootDelay = 0.1f;
        script.AutoShootMaxNum = 300;
        script.FlameThrowerDamage = 4;
        script.DotDamage = 2;
        script.DotDamageTime = 3;
        script.GasMaxAmount = 100;
        script.GasPerFrame = 0.2f;
        script.FireBall1Damage = 20;
        script.FireBall2Damage = 30;
        script.FireBall3Damage = 40;
        script.RageModAttackPercent = 150;
        script.RageModMovePercent = 130;
        script.BulletNormalPrefab = Bullet;
        script.AutoBulletPrefab = AutoBullet;
        script.FlameThrowerPrefab = FlameThrowerEffect;
        script.ShootEffect = ShootEffect;
        script.FireZoneEffect = FireZoneEffect;
        script.DustEffect = DustEffect;
        script.RageModEffect = RageModEffect;
        script.BurnEffect = SoldierBurn;

        // GameProgress gets the six enemy prefabs, the bullet prefabs as Transforms and three
        // spawn-zone children at (-25, 0, 25), (0, 0, 30) and (25, 0, 25).
        var progress = new GameObject("GameProgress");
        var rules = progress.AddComponent<GameProgress>();
        rules.EnemySpawnDelay = 5;
        rules.Monster1 = Monsters[0];
        rules.Monster2 = Monsters[1];
        rules.Monster3 = Monsters[2];
        rules.Dragon1 = Dragons[0];
        rules.Dragon2 = Dragons[1];
        rules.Dragon3 = Dragons[2];
        rules.AutoBulletPrefab = AutoBullet.transform;
        rules.BulletNormalPrefab = Bullet.transform;
        rules.FlameThrowerPrefab = FlameThrowerEffect.transform;
        Child(progress, "SpawnZone1", -25, 0, 25);
        Child(progress, "SpawnZone2", 0, 0, 30);
        Child(progress, "SpawnZone3", 25, 0, 25);
        Audio(progress, "DaySfx", "NightSfx");

        var sun = new GameObject("Sun");
        sun.AddComponent<SunScript>();
        Child(sun, "Main Light").AddComponent<Light>();

        var supply = new GameObject("Supply");
        var drops = supply.AddComponent<SupplyScript>();
        drops.SupplyDelay = 30;
        drops.SupplyBox = SupplyBox;
        drops.GetSupplySfx = drops.SupplySfx = Silence;
        supply.AddComponent<AudioSource>();
        Audio(supply, "GetSupplySfx");

        // The camera's target is the soldier, with an offset of 20 up and 15 back along z.
        var camera = new GameObject("Main Camera").AddComponent<MoveCamera>();
        camera.Target = soldier.transform;
        camera.offset = new Vector3(0, 20, -15);
        camera.InvisibleWall = InvisibleWall;

        var ui = new GameObject("UI");
        var hud = ui.AddComponent<UIScript>();
        var hp = Child(ui, "HP Background");
        // Only HpBar is handed to the HUD script; SubHPBar sits beside it under the same
        // background.
        hud.HpBar = Bar(hp, "HPBar");
        Bar(hp, "SubHPBar");
        Bar(Child(ui, "GasBarBackground"), "GasBar");
        Bar(ui, "DashBar");
        Child(ui, "MiniMap");
        foreach (var name in new[] { "Time", "KillScore", "NumOfSupply", "InformationDayAndNight", "ShootNum", "ShootType", "InformationSupply", "InformationItem" })
            Label(ui, name);
        Child(ui, "SunUI");
        Child(ui, "MoonUI");
        Bar(Child(ui, "RageModBackground"), "RageModBar");
        Label(ui, "EndWait").gameObject.SetActive(false);
        Label(ui, "GameRule", string.Join(" ", RuleLines)).gameObject.SetActive(false);
    }

    static void ResultScene()
    {
        var ui = new GameObject("UI");
        ui.AddComponent<Result>();
        Label(ui, "Time");
        Label(ui, "KillScore");
        Wire(Child(ui, "Regist"), b => b.RegistButton);
        Wire(Child(ui, "Exit"), b => b.SceneChange).SceneNumber = 0;
        var board = Child(ui, "RegistBoard");
        Label(board, "KillScore");
        // Each input field is an object with a Text child named Text, the layout Type looks for.
        Label(Child(board, "NameInput"), "Text");
        Label(Child(board, "PhoneNumberInput"), "Text");
        Wire(Child(board, "Insert"), b => b.InsertButton);
        Wire(Child(board, "Cancel"), b => b.RegistExitButton);
        // The board starts hidden, so Type on NameInput fails until the board is shown.
        board.SetActive(false);
    }

    /// <summary>
    /// localPosition is set after parenting, so x, y and z are an offset from the parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = new Vector3(x, y, z);
        return child;
    }

    static Text Label(GameObject parent, string name, string text = "")
    {
        var label = Child(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Bar(GameObject parent, string name) => Child(parent, name).AddComponent<Image>();

    static void Audio(GameObject parent, params string[] names)
    {
        foreach (var name in names)
            Child(parent, name).AddComponent<AudioSource>();
    }

    static void Body(GameObject target, bool gravity) => target.AddComponent<Rigidbody>().useGravity = gravity;

    static void Sphere(GameObject target, float radius) => target.AddComponent<Collider>().radius = radius;

    /// <summary>
    /// The selector picks a method of the new Button, so b =&gt; b.StartBattle becomes that
    /// button's StartBattle as an Action; the Button is returned so callers can set its fields.
    /// </summary>
    static Button Wire(GameObject target, Func<Button, Action> handler)
    {
        var button = target.AddComponent<Button>();
        target.AddComponent<ClickHandler>().Click = handler(button);
        return button;
    }
}
