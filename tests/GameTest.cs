using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine is static: one test at a time, each on a freshly loaded scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the start's scene after unloading the engine, and keeps what the speakers and the error
/// log print.
/// </summary>
public abstract class GameTest
{
    protected readonly GameManager game;
    protected readonly StringWriter output = new StringWriter();
    protected readonly StringWriter errors = new StringWriter();

    protected GameTest()
    {
        Host.Unload();
        Console.SetOut(output);
        Console.SetError(errors);
        game = Scene.Load();
    }

    protected PlayerController p1 => game.player1;
    protected PlayerController p2 => game.player2;

    protected void Press(KeyCode key, float seconds = .1f)
    {
        Host.Press(key);
        Host.Run(seconds);
    }

    protected void StartRound()
    {
        Press(KeyCode.F);
        Press(KeyCode.Return, 3);
    }

    protected bool Played(string clip) => output.ToString().Contains("sound: " + clip + Environment.NewLine);

    protected void ClearSounds() => output.GetStringBuilder().Clear();

    protected static int AmmoShown(PlayerController p) => p.hud.bulletImages.Count(i => i.gameObject.activeSelf);

    // A bullet fired as PlayerController.Fire does, from a chosen point.
    protected Bullet Shoot(Vector3 from, Vector3 direction, int source = 1)
    {
        Bullet bullet = UnityEngine.Object.Instantiate(p1.bulletPrefab);
        bullet.InitBullet(from, direction, source);
        return bullet;
    }

    protected GameObject Spawn(GameObject prefab, float x, float y, int source = 1)
    {
        GameObject impact = UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
        impact.GetComponent<SoundWaveSpawner>().source = source;
        return impact;
    }

    // A wall tile that the test puts in place.
    protected static GameObject Wall(float x, float y, string tag)
    {
        var wall = new GameObject("Wall") { tag = tag };
        wall.transform.position = new Vector3(x, y, 0);
        wall.AddComponent<BoxCollider2D>().size = new Vector2(.5f, .5f);
        return wall;
    }
}
