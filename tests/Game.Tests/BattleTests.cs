/*
 * Exercises the battle scene end to end through the Play helpers. Each test loads a fresh battle,
 * drives keys with Hold and time with Wait, then checks positions, HUD texts and bar fills, clones
 * and GameProgress fields. A frame is 1/60 s, as the per-frame distance in the night test assumes,
 * so Wait(60) is one second of game time and the expected distances and timings rest on that.
 * Tests write public fields of Soldier and GameProgress directly to reach a state quickly, such as
 * a nearly empty magazine or a late clock. Enemies take part only where a test spawns them or
 * passes enemies: true.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class BattleTests
{
    [Fact]
    public void SoldierMovesTurnsStopsAtTheEdgeAndDashes()
    {
        // Sixty frames of D are one second at the base MoveSpeed of 10, hence x 10. The next 200
        // frames would carry him to 43, so the expected 33 is the east edge.
        var soldier = Battle();
        Hold(60, KeyCode.D);
        Assert.Equal(10, soldier.transform.position.x, 1);
        Assert.True(soldier.transform.forward.x > 0.99f);
        Hold(200, KeyCode.D);
        Assert.Equal(33, soldier.transform.position.x, 1);

        // Half a second northward gives 5. The same half second with C held adds 7.5, so the dash
        // covers 15 units per second, one and a half times the walk.
        Hold(30, KeyCode.W);
        Assert.Equal(5, soldier.transform.position.z, 1);
        Hold(30, KeyCode.W, KeyCode.C);
        Assert.Equal(12.5, soldier.transform.position.z, 1);
        // The dash bar drains while C is held and refills afterwards, passing 0.7 within 10
        // frames.
        Assert.Equal(0.64, Fill("DashBar"), 2);
        Wait(10);
        Assert.True(Fill("DashBar") > 0.7f);
    }

    [Fact]
    public void OtherMapEdgesStopTheSoldier()
    {
        var soldier = Battle();
        Hold(400, KeyCode.UpArrow);
        Assert.Equal(33, soldier.transform.position.z, 1);
        Hold(400, KeyCode.LeftArrow);
        Assert.Equal(-34, soldier.transform.position.x, 1);
        Hold(800, KeyCode.DownArrow);
        Assert.Equal(-32, soldier.transform.position.z, 1);
    }

    [Fact]
    public void FireModesShootBulletsAutoBulletsAndFlame()
    {
        Battle();
        Wait(15);
        Hold(1, KeyCode.Space);
        // The soldier faces +z at the start, so the one bullet flies at 40 units per second along
        // z.
        Assert.Equal(40, Assert.Single(Clones("Bullet")).GetComponent<Rigidbody>().velocity.z, 3);

        Hold(1, KeyCode.Z);
        Assert.Equal("연사", Text("ShootType"));
        // A full magazine shows in yellow. Twenty frames of X fire two or three automatic rounds,
        // each comes off the 300, and the spent count turns grey.
        Assert.Equal("<color=#FFFF00>300</color> / 300", Text("ShootNum"));
        Hold(20, KeyCode.X);
        var fired = Clones("AutoBullet").Length;
        Assert.InRange(fired, 2, 3);
        Assert.Equal($"<color=#DBDBDB>{300 - fired}</color> / 300", Text("ShootNum"));

        Hold(1, KeyCode.B);
        Assert.Equal("화염", Text("ShootType"));
        // A second of flame leaves 88% of the tank and one flame effect at the centre muzzle, and
        // two or three fire zones have been dropped by then.
        Hold(60, KeyCode.Space);
        Assert.Equal(At("BulletSpawn_1"), Assert.Single(Clones("FlameThrowerEffect")).transform.position);
        Assert.Equal(0.88, Fill("GasBar"), 2);
        Assert.InRange(Clones("FireZoneEffect").Length, 2, 3);
    }

    [Fact]
    public void EmptyMagazineAndEmptyTankFallBackToSingleShot()
    {
        var soldier = Battle();
        Hold(1, KeyCode.Z);
        // A magazine of one runs dry within the half second of Space, and the mode label drops
        // back to single shot.
        soldier.AutoShootNum = 1;
        Hold(30, KeyCode.Space);
        Assert.Equal(0, soldier.AutoShootNum);
        Assert.Equal("단발", Text("ShootType"));

        // From single shot, two presses of Z reach the flame thrower. A tank of 0.1 is too little
        // to fire, so the first Space shows the no-gas message and the second switches to single
        // shot with no flame effect.
        Hold(1, KeyCode.Z);
        Hold(1, KeyCode.Z);
        soldier.GasAmount = 0.1f;
        Hold(1, KeyCode.Space);
        Assert.Equal("<color=#FF0000>가스 없음</color>", Text("ShootNum"));
        Assert.True(Shown("ShootNum"));
        Hold(1, KeyCode.Space);
        Assert.Equal("단발", Text("ShootType"));
        Assert.Empty(Clones("FlameThrowerEffect"));
    }

    [Fact]
    public void FirstMonsterAppearsAtASpawnZoneAfterFiveSeconds()
    {
        Battle(enemies: true);
        // No monster may exist at 290 frames (4.83 s), but one must by 310 (5.17 s), standing
        // within 2 units of one of the three spawn zones.
        Wait(290);
        Assert.Empty(Clones("Monster1"));
        Wait(20);
        var monster = Assert.Single(Clones("Monster1"));
        Assert.Contains(new[] { "SpawnZone1", "SpawnZone2", "SpawnZone3" }, z => Vector3.Distance(At(z), monster.transform.position) < 2);
    }

    [Fact]
    public void MonsterStrikesInReachAndDragonFireBallBurnsHalfItsDamage()
    {
        var soldier = Battle();
        var rules = Progress;
        // A Monster1 spawned 2 units north is already in reach. Its first blow must land between
        // frames 47 and 50 and take 10 scaled by AttackPercent. No second blow may land in the
        // next 45 frames, and the HP bar reads HP over 100.
        Spawn<Monster1>(rules.Monster1, 0, 2);
        var frames = 0;
        for (; soldier.HP == 100 && frames < 120; frames++)
            Wait(1);
        Assert.Equal(100 - 10 * rules.AttackPercent, soldier.HP, 3);
        Assert.InRange(frames, 47, 50);
        var hp = soldier.HP;
        Wait(45);
        Assert.Equal(hp, soldier.HP);
        Assert.Equal(hp / 100, Fill("HPBar"), 3);

        soldier = Battle();
        rules = Progress;
        Spawn<Dragon1>(rules.Dragon1, 0, 10);
        // AttackPercent is read before each frame, so the value kept is the one in force on the
        // frame HP drops. The fireball deals half of 20 scaled by it, is gone by then, and leaves
        // one burn effect on the soldier.
        float attack = rules.AttackPercent;
        for (frames = 0; soldier.HP == 100 && frames < 240; frames++)
        {
            attack = rules.AttackPercent;
            Wait(1);
        }
        Assert.Equal(100 - 20 * attack / 2, soldier.HP, 3);
        Assert.Empty(Clones("FireBall1"));
        Assert.Single(Clones("SoldierBurn"));
    }

    [Fact]
    public void BulletsDamageAMonsterUntilItDiesAndGoesAfterThreeSeconds()
    {
        Battle();
        // A bullet at 40 units per second crosses the 16 units in 0.4 s, about 24 frames, so 25
        // frames let it land before HP is read.
        var monster = Spawn<Monster1>(Progress.Monster1, 0, 16);
        Wait(15);
        Hold(1, KeyCode.Space);
        Wait(25);
        // Monster1 starts with 30 HP and a single shot takes 10.
        Assert.Equal(30 - 10, HP(monster));
        Assert.NotEmpty(Clones("HitEffect"));

        // After 0.25 s idle the first automatic shot leaves from the centre muzzle.
        Hold(1, KeyCode.Z);
        // Each automatic round takes 5, so four of them bring the remaining 20 to 0.
        for (int shot = 1; shot <= 4; shot++)
        {
            Wait(20);
            Hold(1, KeyCode.Space);
            Wait(25);
            Assert.Equal(20 - 5 * shot, HP(monster));
        }
        Wait(1);
        Assert.Equal("Dead", State(monster));
        Assert.Equal("<color=#FFFF00>킬 수 : 1</color>", Text("KillScore"));
        // The dead body stays in place for the next 60 frames and is gone within 161 frames of the
        // last shot, when it compares equal to null.
        var at = monster.transform.position;
        Wait(60);
        Assert.Equal(at, monster.transform.position);
        Wait(100);
        Assert.True(monster == null);
    }

    [Fact]
    public void FlameHitsEveryHalfSecondAndLeavesABurnForThreeSeconds()
    {
        var soldier = Battle();
        var monster = Spawn<Monster1>(Progress.Monster1, 0, 3);
        Hold(1, KeyCode.Z);
        Hold(1, KeyCode.Z);
        Engine.Press(KeyCode.Space);
        // Space stays held only until HP first changes, so the check falls on the frame of the
        // first flame hit.
        for (int i = 0; i < 60 && HP(monster) == 30; i++)
            Engine.Step(KeyCode.Space);
        // The flame and the first burn tick land together.
        Assert.Equal(30 - 4 - 2, HP(monster));
        Assert.Single(Clones("MonsterBurn"));
        // No damage lands in the next 29 frames, so flame hits come at least 30 frames, half a
        // second, apart.
        Hold(29, KeyCode.Space);
        Assert.Equal(24, HP(monster));

        // Released on the frame of the next flame hit, which renews the 3 s burn: five more ticks.
        Wait(150);
        Assert.Single(Clones("MonsterBurn"));
        Wait(60);
        // The 8 left is 24 less one more hit with its tick (6) and five ticks of 2, after which
        // the burn effect is gone.
        Assert.Equal(24 - 6 - 5 * 2, HP(monster));
        Assert.Empty(Clones("MonsterBurn"));

        // An enemy that dies while burning stops its burn sound as its burn effect goes.
        soldier.FlameThrowerDamage = 100;
        foreach (var prefab in new[] { Progress.Monster2, Progress.Monster3 })
        {
            var enemy = Spawn<Animator>(prefab, 0, 3);
            Engine.Press(KeyCode.Space);
            for (int i = 0; i < 60 && State(enemy) != "Dead"; i++)
                Engine.Step(KeyCode.Space);
            Assert.Equal("Dead", State(enemy));
            Assert.False(enemy.transform.Find("BurnSfx").GetComponent<AudioSource>().isPlaying);
        }
    }

    [Fact]
    public void EachKillCountsOnce()
    {
        // A bullet damage of 200 kills with one shot. The second shot, 20 frames later, comes
        // after the death, and KillScore must still rise by exactly one.
        var soldier = Battle();
        soldier.BulletNormalDamage = 200;
        foreach (var prefab in new[] { Progress.Monster1, Progress.Dragon3 })
        {
            var kills = Progress.KillScore;
            var enemy = Spawn<Transform>(prefab, 0, 6);
            Wait(15);
            Hold(1, KeyCode.Space);
            Wait(20);
            Hold(1, KeyCode.Space);
            Wait(60);
            Assert.Equal("Dead", State(enemy));
            Assert.Equal(kills + 1, Progress.KillScore);
            // Battle() set NumOfEnemy to 16 and each kill lowers it by one, so after k earlier
            // kills it reads 16 − k − 1.
            Assert.Equal(16 - kills - 1, Progress.NumOfEnemy);
        }
    }

    [Fact]
    public void NightAndDifficultyScaleEnemies()
    {
        var soldier = Battle(enemies: true);
        var rules = Progress;
        // At 95 s it is night, and within 160 frames one Monster1 has come. Putting NumOfEnemy
        // back at 16 keeps any more from spawning.
        rules.TimeProgress = 95;
        Wait(160);
        Assert.Single(Clones("Monster1"));
        rules.NumOfEnemy = 16;

        rules.AttackPercent = 2;
        rules.MoveSpeedFast = 1.2f;
        var far = Spawn<Monster1>(rules.Monster1, 0, 20);
        Spawn<Monster1>(rules.Monster1, 0, 2);
        Wait(1);
        var z = far.transform.position.z;
        Wait(1);
        // Per frame the far monster moves 4 × MoveSpeedFast × the night factor 1.5 over 60: 4 ×
        // 1.2 × 1.5 / 60 = 0.12 units.
        Assert.Equal(4 * rules.MoveSpeedFast * 1.5f / 60, z - far.transform.position.z, 3);
        for (int i = 0; i < 120 && soldier.HP == 100; i++)
            Wait(1);
        // The near monster's night blow takes 10 × 2 × 1.5 = 30.
        Assert.Equal(100 - 10 * rules.AttackPercent * 1.5f, soldier.HP, 3);
    }

    [Fact]
    public void NightFallsAtNinetySecondsAndDayReturns()
    {
        Battle();
        var rules = Progress;
        Assert.True(Find("DaySfx").GetComponent<AudioSource>().isPlaying);
        // 87.9 s plus 12 frames is 88.1 s: the night sound already plays while the main light
        // still exists.
        rules.TimeProgress = 87.9f;
        Wait(12);
        Assert.True(Find("NightSfx").GetComponent<AudioSource>().isPlaying);
        Assert.NotNull(Find("Main Light"));

        // From 89.9 s, 12 frames pass 90 s, and the main light and sun icon are gone while the
        // moon shows.
        rules.TimeProgress = 89.9f;
        Wait(12);
        Assert.Null(Find("Main Light"));
        Assert.Null(Find("SunUI"));
        Assert.NotNull(Find("MoonUI"));
        Assert.Equal("<color=#E16A9D>밤이 되어 적의 능력치가 대폭 상승합니다</color>", Text("InformationDayAndNight"));
        // The night notice hides within 600 frames, ten seconds.
        Wait(600);
        Assert.False(Shown("InformationDayAndNight"));

        // Passing 120 s brings back the light and sun and shows the day notice again.
        rules.TimeProgress = 119.9f;
        Wait(12);
        Assert.NotNull(Find("Main Light"));
        Assert.NotNull(Find("SunUI"));
        Assert.Equal("<color=#FFC846>낮이 되었습니다</color>", Text("InformationDayAndNight"));
        Assert.True(Shown("InformationDayAndNight"));
    }

    [Fact]
    public void SupplyCrateIsAnnouncedFallsAndGivesARewardWhenReached()
    {
        var soldier = Battle();
        // 1500 frames, 25 s, bring the coming-supply notice. 300 more, 30 s in all, drop one crate
        // 60 to 75 units up and count it as 1 of 3.
        Wait(1500);
        Assert.Equal("잠시 후 보급이 생성됩니다", Text("InformationSupply"));
        Assert.True(Shown("InformationSupply"));
        Wait(300);
        Assert.Equal("보급이 생성 되었습니다", Text("InformationSupply"));
        Assert.Equal("보급 : 1 / 3", Text("NumOfSupply"));
        var crate = Assert.Single(Clones("SupplyBox"));
        Assert.InRange(crate.transform.position.y, 60, 75);
        // Away from the soldier, who would otherwise pick up a crate dropped at his feet.
        crate.transform.position = new Vector3(12, crate.transform.position.y, -9);
        Assert.Null(Find("SupplyIcon"));
        // Within 200 frames the crate lands at y 0 and the supply icon appears.
        Wait(200);
        Assert.NotNull(Find("SupplyIcon"));
        Assert.Equal(0, crate.transform.position.y);

        var x = crate.transform.position.x;
        var z = crate.transform.position.z;
        // At the walking speed of 10, 6 frames cover one unit, so |x|·6 + 1 frames reach the
        // crate's x from the start at the origin: 73 frames of D for x 12, then 55 of S for z −9.
        Hold((int)System.Math.Abs(x * 6) + 1, x > 0 ? KeyCode.D : KeyCode.A);
        Hold((int)System.Math.Abs(z * 6) + 1, z > 0 ? KeyCode.W : KeyCode.S);
        // Reaching the crate destroys it, lowers the count to 0 and shows a reward message that
        // hides within 160 frames.
        Assert.True(crate == null);
        Assert.Equal("보급 : 0 / 3", Text("NumOfSupply"));
        Assert.True(Shown("InformationItem"));
        Assert.NotEqual("", Text("InformationItem"));
        Wait(160);
        Assert.False(Shown("InformationItem"));
    }

    [Fact]
    public void RewardsFollowTheHealthMagazineGasAndTimeRules()
    {
        var soldier = Battle();
        // Each of the 80 pickups first resets HP, magazine size and tank size, so a reward given
        // earlier cannot change the state later draws see.
        string[] Rewards(float hp, int magazine, float gas) => Enumerable.Range(0, 80).Select(_ =>
        {
            (soldier.HP, soldier.AutoShootMaxNum, soldier.GasMaxAmount) = (hp, magazine, gas);
            return Pickup();
        }).ToArray();

        // Low HP, a 300 magazine and a 100 tank make the health, rapid-fire and flame-thrower
        // rewards and the all-gauges one possible. At 90 HP and 600/600 none of the first three
        // comes, and at 250 s the all-gauges reward no longer comes.
        var low = Rewards(10, 300, 100);
        Assert.Contains(low, r => r.StartsWith("체력이"));
        Assert.Contains(low, r => r.StartsWith("연사 모드"));
        Assert.Contains(low, r => r.StartsWith("화염방사기"));
        Assert.Contains(low, r => r.Contains("모든 게이지"));
        Assert.DoesNotContain(Rewards(90, 600, 600), r => r.StartsWith("체력이") || r.StartsWith("연사 모드") || r.StartsWith("화염방사기"));

        Progress.TimeProgress = 250;
        var late = Rewards(10, 300, 100);
        Assert.Contains(late, r => r.StartsWith("체력이"));
        Assert.DoesNotContain(late, r => r.Contains("모든 게이지"));
    }

    [Fact]
    public void RageModeBoostsTheSoldierForTenSeconds()
    {
        var soldier = Battle();
        (soldier.AutoShootMaxNum, soldier.GasMaxAmount, Progress.TimeProgress) = (600, 600, 250);
        Assert.Equal("<color=#00FFFB>10초간 레이지 모드가 발동됩니다</color>", Pickup());
        Hold(10, KeyCode.D);
        // Rage multiplies MoveSpeed by 1.3 and each damage by 1.5, and triples the bullet prefab's
        // scale from 0.2 to 0.6. After 600 frames all of them return to their base values.
        Assert.Equal((13f, 15f, 7.5f, 6f, 3f), (soldier.MoveSpeed, soldier.BulletNormalDamage, soldier.AutoShootDamage, soldier.FlameThrowerDamage, soldier.DotDamage));
        Assert.Equal(0.6f, soldier.BulletNormalPrefab.transform.localScale.x, 3);
        Assert.Equal(At("EffectZone"), Assert.Single(Clones("RageModEffect")).transform.position);
        Assert.InRange(Fill("RageModBar"), 0.95f, 1);

        Wait(600);
        Assert.Equal((10f, 10f, 5f, 4f, 2f), (soldier.MoveSpeed, soldier.BulletNormalDamage, soldier.AutoShootDamage, soldier.FlameThrowerDamage, soldier.DotDamage));
        Assert.Equal(0.2f, soldier.BulletNormalPrefab.transform.localScale.x, 3);
        Assert.Empty(Clones("RageModEffect"));
        Assert.Null(Find("RageModBackground"));
    }

    [Fact]
    public void HudFollowsHealthTimeMiniMapRulesAndEscape()
    {
        var soldier = Battle();
        soldier.HP = 50;
        Wait(1);
        Assert.Equal(0.5, Fill("HPBar"), 3);
        // The sub bar trails the HP bar: one frame after HP falls to 50 it still reads 0.99, and
        // it reaches 0.5 within 200 frames.
        Assert.Equal(0.99, Fill("SubHPBar"), 3);
        Wait(200);
        Assert.Equal(0.5, Fill("SubHPBar"), 3);

        Progress.TimeProgress = 125.5f;
        Wait(1);
        // 125.5 s shows as 02 : 05, whole minutes and seconds with the half second dropped.
        Assert.Equal("02 : 05", Text("Time"));
        // M toggles the mini map. H shows the rules only while held, and they hide one frame after
        // release. Escape goes to the Menu scene.
        Hold(1, KeyCode.M);
        Assert.Null(Find("MiniMap"));
        Hold(1, KeyCode.M);
        Assert.NotNull(Find("MiniMap"));
        Hold(2, KeyCode.H);
        Assert.NotNull(Find("GameRule"));
        Wait(1);
        Assert.Null(Find("GameRule"));
        Hold(1, KeyCode.Escape);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void CameraFollowsAndFadesTheWallNearTheSouthEdge()
    {
        var soldier = Battle();
        var camera = Find("Main Camera").GetComponent<MoveCamera>();
        Hold(60, KeyCode.D);
        // The camera sits 20 above and 15 behind the soldier.
        Assert.Equal(soldier.transform.position + new Vector3(0, 20, -15), camera.transform.position);
        Assert.Equal(1, camera.InvisibleWall.color.a);
        // After 150 frames south, 15 units, the wall is faded to 0.3 alpha, and walking back north
        // restores 1.
        Hold(150, KeyCode.S);
        Assert.Equal(0.3f, camera.InvisibleWall.color.a);
        Hold(60, KeyCode.W);
        Assert.Equal(1, camera.InvisibleWall.color.a);
    }

    [Fact]
    public void RoundEndsInDefeatAtNoHealthAndInVictoryPastSixMinutes()
    {
        var soldier = Battle();
        // At 0 HP the soldier is gone within a frame and the clock stops. The defeat text shows,
        // the scene is still Battle after 291 frames and Defeat by 311.
        soldier.HP = 0;
        Wait(1);
        Assert.Null(Find("Soldier"));
        var time = Progress.TimeProgress;
        Wait(60);
        Assert.Equal(time, Progress.TimeProgress);
        Assert.Equal("패배했습니다. 잠시 뒤 결과 화면으로 이동합니다.", Text("EndWait"));
        Wait(230);
        Assert.Equal("Battle", Scene);
        Wait(20);
        Assert.Equal("Defeat", Scene);

        Battle();
        var monster = Spawn<Transform>(Progress.Monster1, 0, 20);
        // Past 360 s the monster freezes, the survival text shows, and Victory comes between 471
        // and 491 frames. The recorded time is 360 though the clock read 360.5.
        Progress.TimeProgress = 360.5f;
        Wait(1);
        var at = monster.position;
        Wait(60);
        Assert.Equal(at, monster.position);
        Assert.Equal("생존했습니다. 잠시 뒤 결과 화면으로 이동합니다.", Text("EndWait"));
        Wait(410);
        Assert.Equal("Battle", Scene);
        Wait(20);
        Assert.Equal("Victory", Scene);
        Assert.Equal(360, DontDestroy.Time);
    }

    [Fact]
    public void EffectsFollowTheirAnchorsAndExpire()
    {
        var soldier = Battle();
        Wait(15);
        Hold(1, KeyCode.Space);
        // The muzzle flash follows the centre muzzle while the soldier moves, its light off on
        // even frames and on on odd ones. It is gone 3 frames after the fifth.
        var flash = Assert.Single(Clones("ShootEffect"));
        var light = flash.GetComponent<Light>();
        for (int i = 0; i < 5; i++)
        {
            Hold(1, KeyCode.D);
            Assert.Equal(At("BulletSpawn_1"), flash.transform.position);
            Assert.Equal(i % 2 == 1, light.enabled);
        }
        Wait(3);
        Assert.True(flash == null);

        Hold(1, KeyCode.W, KeyCode.C);
        var dust = Assert.Single(Clones("DustEffect"));
        // A burn effect created 20 units away snaps to the soldier's EffectZone. It and the dash
        // dust are both gone 62 frames later.
        var burn = Object.Instantiate(soldier.BurnEffect, new Vector3(20, 0, 20), Quaternion.identity);
        Hold(30, KeyCode.A);
        Assert.Equal(At("EffectZone"), burn.transform.position);
        Assert.NotNull(Find("DustEffect(Clone)"));
        Wait(32);
        Assert.True(dust == null && burn == null);

        // The BlueSpot of a monster at (10, 10) turned towards the soldier keeps a world rotation
        // of 90° about x, whatever way the monster faces.
        var spot = Spawn<Transform>(Progress.Monster1, 10, 10).Find("BlueSpot");
        Wait(30);
        var expected = Quaternion.Euler(new Vector3(90, 0, 0));
        Assert.Equal(new[] { expected.x, expected.y, expected.z, expected.w }, new[] { spot.rotation.x, spot.rotation.y, spot.rotation.z, spot.rotation.w }, (a, b) => System.Math.Abs(a - b) < 1e-4);
    }
}
