using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static, so tests must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scenes the way its command loop does: load, click, hold keys, run frames.
/// </summary>
static class Play
{
    public static void Load(int scene)
    {
        DontDestroy.Path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        Engine.QuitRequested = false;
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    // The battle after its first frame; the enemy count is set past the cap so that no wave
    // interferes unless a test wants one.
    public static Soldier Battle(bool enemies = false)
    {
        Load(1);
        Wait(1);
        if (!enemies)
            Progress.NumOfEnemy = 16;
        return Find("Soldier").GetComponent<Soldier>();
    }

    public static void Wait(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Step();
    }

    public static void Hold(int frames, params KeyCode[] keys)
    {
        Engine.Press(keys);
        for (int i = 1; i < frames; i++)
            Engine.Step(keys);
    }

    public static void Click(string name) => Assert.True(Scenes.Click(name), name);
    public static string Scene => SceneManager.GetActiveScene().name;
    public static GameObject Find(string name) => GameObject.Find(name);
    public static string Text(string name) => Find(name).GetComponent<Text>().text;
    public static bool Shown(string name) => Find(name).GetComponent<Text>().enabled;
    public static float Fill(string name) => Find(name).GetComponent<Image>().fillAmount;
    public static Vector3 At(string name) => Find(name).transform.position;
    public static GameProgress Progress => Find("GameProgress").GetComponent<GameProgress>();

    public static GameObject[] Clones(string name) => UnityEngine.Object.FindObjectsOfType<Transform>()
        .Select(t => t.gameObject).Where(o => o.name == name + "(Clone)").ToArray();

    // An enemy placed facing the soldier.
    public static T Spawn<T>(GameObject prefab, float x, float z) where T : Component
    {
        var at = new Vector3(x, 0, z);
        return UnityEngine.Object.Instantiate(prefab, at, Quaternion.LookRotation(At("Soldier") - at)).GetComponent<T>();
    }

    public static float HP(MonoBehaviour enemy) =>
        (float)enemy.GetType().GetField("HP", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(enemy);

    public static string State(Component part) => part.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).name;

    // A supply crate dropped on the soldier; returns the reward message.
    public static string Pickup()
    {
        var crate = UnityEngine.Object.Instantiate(Find("Supply").GetComponent<SupplyScript>().SupplyBox, At("Soldier"), Quaternion.identity);
        Wait(1);
        Assert.True(crate == null);
        return Text("InformationItem");
    }
}
