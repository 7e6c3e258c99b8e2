// The start's scene: what Unity would load from the scene and prefab files, built in code. Every
// object is made under an inactive root with its fields set, then the root is activated; prefabs
// stay under an inactive holder. Sounds are blank clips named after AudioClip_Enum.
using System;
using System.Collections.Generic;
using System.Reflection;
using NORRATRA.AudioManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Host.Wake does nothing for an object that is not active in the hierarchy, so building under
    /// the inactive root keeps Awake from running on half-set components; root.SetActive(true) has
    /// to stay last.
    /// </summary>
    public static GameManager Load()
    {
        GameObject prefabs = Make("Prefabs", null);
        // The holder stays inactive, so Host's Live never lists its templates, and they get no
        // Start, Update or coroutine steps.
        prefabs.SetActive(false);
        GameObject root = Make("Scene", null);
        root.SetActive(false);

        var clips = ScriptableObject.CreateInstance<AudioClipsScriptableObject>();
        // Entry i serves AudioChannel_Enum value i+1: entry 0 is BGM, a single looping source, and
        // entry 1 is SFX, a pool of sources.
        clips.channelList = new List<AudioChannelList>
        {
            new AudioChannelList { type = AudioChannelType.SINGLE_SOURCE_LOOP },
            new AudioChannelList { type = AudioChannelType.MULTI_SOURCE },
        };
        clips.clipList = new List<SingleAudioClip>();
        foreach (AudioClip_Enum clip in Enum.GetValues<AudioClip_Enum>())
        {
            AudioChannel_Enum channel = clip == AudioClip_Enum.BGM ? AudioChannel_Enum.BGM : AudioChannel_Enum.SFX;
            // 22050 samples at 44100 Hz make each blank clip 0.5 s long in the stub's
            // AudioClip.Create, so a source playing it reports isPlaying for 0.5 s unless it
            // loops.
            clips.clipList.Add(new SingleAudioClip { clip = AudioClip.Create(clip.ToString(), 22050, 1, 44100, false), channel = channel });
        }
        GameObject audio = Make("AudioManager", prefabs);
        audio.AddComponent<AudioManager>().clipScriptableObj = clips;
        // Registered so that Resources.Load with the path AudioManager returns this holder.
        Host.resources["AudioManager"] = audio;

        // The ring: its body's collider breaks glass, its child's trigger finds walls and players.
        GameObject ring = Make("Wave", prefabs, tag: Config.TAG_WAVE);
        ring.AddComponent<Rigidbody2D>();
        Circle(ring, .2f, false);
        GameObject ringTrigger = Make("Trigger", ring);
        Circle(ringTrigger, .2f, true);
        WaveProjectile wave = ring.AddComponent<WaveProjectile>();
        Set(wave, "broadcaster", ringTrigger.AddComponent<ColliderBroadcaster>());
        Set(wave, "spriteRenderer", ring.AddComponent<SpriteRenderer>());

        // Makes a SoundWaveSpawner of type T, with the ring as projectileTemplate and fixed speed,
        // scale and lifetime settings of 1.5, 1 and 2; the bullet impacts and the menu's tutorial
        // both use it.
        GameObject Impact<T>(string name, GameObject parent) where T : SoundWaveSpawner
        {
            GameObject go = Make(name, parent);
            T spawner = go.AddComponent<T>();
            Set(spawner, "projectileTemplate", ring);
            Set(spawner, "projSpdMultipler", 1.5f);
            Set(spawner, "projScaleMultiplier", 1f);
            Set(spawner, "projLifeTime", 2f);
            return go;
        }

        GameObject pickup = Make("BulletPickup", prefabs);
        pickup.AddComponent<Rigidbody2D>();
        Circle(pickup, .1f, true);
        GameObject impactFx = Make("ImpactFX", prefabs);
        GameObject bulletObject = Make("Bullet", prefabs);
        bulletObject.AddComponent<Rigidbody2D>();
        Circle(bulletObject, .05f, false);
        Bullet bullet = bulletObject.AddComponent<Bullet>();
        // The three impact spawners are wood, brick and glass, in that order; the glass one is
        // built with the WoodImpact component under its own name. impactFx is index-aligned with
        // them and uses one object for all three.
        bullet.impactPrefabs = new[] { Impact<WoodImpact>("WoodImpact", prefabs), Impact<BrickImpact>("BrickImpact", prefabs), Impact<WoodImpact>("GlassImpact", prefabs) };
        bullet.impactFx = new[] { impactFx, impactFx, impactFx };
        bullet.pickup = pickup.AddComponent<BulletPickup>();

        GameObject tile = Make("Tile", prefabs);
        Box(tile, .5f, false);
        GameObject glass = Make("Glass", prefabs, tag: Config.TAG_GLASS);
        Box(glass, .5f, false);
        glass.AddComponent<SpriteRenderer>();
        GameObject hole = Make("Hole", glass);
        Box(hole, .3f, true);
        GlassBehaviour glassBehaviour = glass.AddComponent<GlassBehaviour>();
        Set(glassBehaviour, "holeBroadcaster", hole.AddComponent<ColliderBroadcaster>());
        Set(glassBehaviour, "spawnInterval", new Vector2(3, 6));

        // The arena is 10 x 5.5 around the origin; the menu is above it.
        GameObject camera = Make("Camera", root, 0, 10);
        CameraPositioning camAnim = camera.AddComponent<CameraPositioning>();
        camAnim.playingFieldPosition = Vector3.zero;
        GameObject map = Make("Map", root);
        MapGenerator mapGenerator = map.AddComponent<MapGenerator>();
        // The holder sits at (-5, 2.75), the top-left corner of the 10 x 5.5 arena: half of 10 is
        // 5 and half of 5.5 is 2.75.
        mapGenerator.mapHolder = Make("Tiles", map, -5, 2.75f).transform;
        // The template is the TileType component, whose InitTile tags each tile as wood, brick or
        // edge.
        mapGenerator.tilePrefab = tile.AddComponent<TileType>();
        Set(mapGenerator, "glassTile", glass);

        PlayerController Player(int num, float x, float y)
        {
            GameObject go = Make("P" + num, root, x, y, tag: Config.TAG_PLAYER);
            // In Unity's transform terms, children and colliders below are in this scaled space: a
            // radius of 2.5 and a spawn offset of 5 come to 0.2 and 0.4 world units.
            go.transform.localScale = new Vector3(.08f, .08f, 1);
            go.AddComponent<Rigidbody2D>().drag = 1;
            Circle(go, 2.5f, false);
            go.AddComponent<Animator>();
            PlayerController p = go.AddComponent<PlayerController>();
            p.playerNum = num;
            p.maxAmmo = 3;
            p.maxHealth = 1;
            p.bulletPrefab = bullet;
            p.bulletSpawnLocation = Make("BulletSpawn", go, 0, 5).transform;
            p.pickupFx = Make("PickupFX", go);
            p.hitEffectGO = Make("HitFX", go);
            p.shootEffectGO = Make("ShootFX", go);
            foreach (GameObject fx in new[] { p.pickupFx, p.hitEffectGO, p.shootEffectGO }) fx.SetActive(false);
            // The HUD is a separate object under the root, placed at the player's start rather
            // than made a child of the player, so it does not move or turn with the player.
            GameObject hud = Make("P" + num + "Hud", root, x, y);
            p.hud = hud.AddComponent<PlayerHud>();
            // Sized from maxAmmo, which must therefore be set first; Program.cs counts the active
            // images as the ammo left.
            p.hud.bulletImages = new Image[p.maxAmmo];
            for (int i = 0; i < p.maxAmmo; i++)
            {
                GameObject slot = Make("Slot", hud);
                slot.AddComponent<Image>();
                p.hud.bulletImages[i] = Make("Bullet", slot).AddComponent<Image>();
            }
            p.hud.hpBarFill = Make("HpBarFill", hud).AddComponent<Image>();
            return p;
        }

        GameObject menu = Make("Menu", root, 0, 10);
        // The tutorial spawner is a BrickImpact under the menu, with the same ring settings as the
        // bullet impacts, and is marked isTutorial.
        GameObject tutorial = Impact<BrickImpact>("Tutorial", menu);
        Set(tutorial.GetComponent<BrickImpact>(), "isTutorial", true);
        GameObject playingMenu = Make("PlayingMenu", root);
        GameObject endMenu = Make("EndMenu", root);
        endMenu.AddComponent<Animator>();
        GameObject creditsMenu = Make("Credits", root);
        creditsMenu.SetActive(false);

        GameObject manager = Make("GameManager", root);
        GameManager game = manager.AddComponent<GameManager>();
        game.camAnim = camAnim;
        game.player1 = Player(1, -4, -.75f);
        game.player2 = Player(2, 4.54f, -2.23f);
        game.map = map;
        game.menu = menu;
        game.p1Text = Text(menu, "P1: PRESS F");
        game.p2Text = Text(menu, "P2: PRESS RETURN");
        game.playingMenu = playingMenu;
        game.tutorialSpawner = tutorial;
        game.p1Score = Text(playingMenu, "0");
        game.p2Score = Text(playingMenu, "0");
        game.endMenu = endMenu;
        game.endTitle = Text(endMenu, "");
        game.endDesc = Text(endMenu, "");
        game.creditsMenu = creditsMenu;
        game.deathFX = Make("DeathFX", prefabs);
        manager.AddComponent<SceneAnimations>().endMenu = endMenu;

        root.SetActive(true);
        return game;
    }

    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        // A null parent leaves the object at the top level; false keeps the local values, and the
        // position is then set to (x, y) relative to the parent.
        go.transform.SetParent(parent?.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static void Circle(GameObject go, float radius, bool isTrigger)
    {
        CircleCollider2D c = go.AddComponent<CircleCollider2D>();
        c.radius = radius;
        c.isTrigger = isTrigger;
    }

    static void Box(GameObject go, float size, bool isTrigger)
    {
        BoxCollider2D c = go.AddComponent<BoxCollider2D>();
        c.size = new Vector2(size, size);
        c.isTrigger = isTrigger;
    }

    static TextMeshProUGUI Text(GameObject parent, string text)
    {
        TextMeshProUGUI t = Make("Text", parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    // Sets a serialized field, private ones too, as the scene file would.
    static void Set(object target, string field, object value)
    {
        // Walks from the runtime type up through its bases, since GetField does not return private
        // fields declared on a base class; a name found nowhere ends in a NullReferenceException
        // once BaseType passes object.
        for (Type t = target.GetType(); ; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
    }
}

/// <summary>
/// The scene's two animations, which the engine would play. The end menu's enter animation ends 1 s
/// after it shows, with its event EndGameMenuAnimFinish; its "exit" trigger hides the menu when the
/// exit animation ends, 0.5 s later.
/// </summary>
public class SceneAnimations : MonoBehaviour
{
    public GameObject endMenu;
    /// <summary>
    /// The time the menu was first seen active, or -1 while it is hidden.
    /// </summary>
    float shownAt = -1;
    float exitAt = -1;
    bool entered;

    void Update()
    {
        // A hidden menu resets the timer and the entered flag, so the next showing runs its enter
        // timing again.
        if (!endMenu.activeSelf)
        {
            shownAt = -1;
            entered = false;
            return;
        }
        if (shownAt < 0) shownAt = Time.time;
        // The 0.999 margin absorbs float error in Time.time: if the menu is first seen at frame
        // 100 (2.00 s), the event fires at frame 150, when the difference is about 1.00.
        if (!entered && Time.time - shownAt > .999f)
        {
            entered = true;
            GameManager.Instance.EndGameMenuAnimFinish();
        }
        // Remove both checks for an exit trigger and consumes it; other triggers stay in the list.
        // The menu hides 0.5 s, or 25 frames, later.
        if (endMenu.GetComponent<Animator>().triggers.Remove("exit")) exitAt = Time.time + .5f;
        if (exitAt >= 0 && Time.time - exitAt > -.001f)
        {
            exitAt = -1;
            endMenu.SetActive(false);
        }
    }
}
