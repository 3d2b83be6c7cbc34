using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the main scene as the start does and drives it with the start's commands.</summary>
static class Play
{
    public static StringWriter Output;

    public static void Start(string stick = "Variable")
    {
        Output = new StringWriter();
        Console.SetOut(Output);
        // The combo is a static the game never resets; the process is shared by every test.
        PlayerMovement.Combo = 0;
        Program.Start(stick);
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Command(command);
    }

    public static void Frames(int count) => Do("wait " + count);

    public static GameObject Hero => GameObject.Find("Player");
    public static Vector3 HeroAt => Hero.transform.position;
    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    public static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();
    public static bool Printed(string text) => Output.ToString().Contains(text);

    /// <summary>The melee enemy's prefab, from the spawner's list (sorted by appear level).</summary>
    public static GameObject MeleePrefab => Find<EnemySpawner>().Enemy[0].EnemyObject;
    public static GameObject WeaponPrefab => MeleePrefab.GetComponent<ItemDrop>().dropItemList[0].DropObject;

    /// <summary>Moves the held pointer so that the fixed stick points along dir (x, z).</summary>
    public static void Steer(Vector3 dir)
    {
        Vector3 n = dir.normalized;
        Do(string.Format(CultureInfo.InvariantCulture, "move {0} {1}", 200 + n.x * 80, 200 + n.z * 80));
    }

    public static EnemyController NearestEnemy()
        => All<EnemyController>().OrderBy(e => Vector3.Distance(e.transform.position, HeroAt)).FirstOrDefault();

    /// <summary>Runs frames, doing each first, until done; fails after 1200 frames.</summary>
    public static void Until(Func<bool> done, Action each = null)
    {
        for (int frame = 0; !done(); frame++)
        {
            if (frame == 1200) throw new Exception("waited too long");
            each?.Invoke();
            Frames(1);
        }
    }

    /// <summary>Holds the stick toward the nearest enemy until done.</summary>
    public static void Chase(Func<bool> done)
    {
        Do("down 200 200");
        Until(done, () =>
        {
            if (NearestEnemy() is EnemyController enemy) Steer(enemy.transform.position - HeroAt);
        });
    }

    public static EnemyController Approach(float distance)
    {
        Chase(() => NearestEnemy() is EnemyController e && Vector3.Distance(e.transform.position, HeroAt) < distance);
        return NearestEnemy();
    }

    /// <summary>Walks the hero up to the nearest enemy and releases the stick: a PRESSUP slash.</summary>
    public static EnemyController SlashNearest()
    {
        EnemyController enemy = Approach(1.6f);
        Do("up");
        Frames(60);
        return enemy;
    }
}
