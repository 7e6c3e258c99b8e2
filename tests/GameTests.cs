/*
 * Plays whole rounds through the stub engine's Host. Each test starts on the scene that GameTest
 * loads and then drives input: it presses keys, holds axes with Host.Hold, and advances time with
 * Host.Run. It checks positions, HUD values, texts and sounds, and it counts live objects. Most
 * tests first call StartRound, pressing F and then Return held for 3 s, which covers the 2.85 s
 * intro that TwoReadyPressesStartTheRound times. Helpers from GameTest place bullets, impacts and
 * walls directly, so a case can be set up without aiming a player.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : GameTest
{
    static readonly Vector3 up = new Vector3(0, 1, 0), right = new Vector3(1, 0, 0);

    /// <summary>
    /// The stub's FindObjectsOfType keeps only objects active in the hierarchy, so these counts
    /// leave out anything inactive.
    /// </summary>
    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    /// <summary>
    /// Horizontal2 steers player 1 (see the movement test). A single .02 s hold turns player 1 to
    /// face right, and releasing the axis stops it from going on moving.
    /// </summary>
    void FaceRight()
    {
        Host.Hold("Horizontal2", 1);
        Host.Run(.02f);
        Host.Hold("Horizontal2", 0);
    }

    [Fact]
    public void TwoReadyPressesStartTheRound()
    {
        Host.Run(.1f);
        Assert.True(game.menu.activeSelf);
        Assert.True(Played("BGM"));
        Press(KeyCode.F);
        Assert.Equal("P1 READY!", game.p1Text.text);
        Assert.True(Played("PLAYER_READY"));
        Press(KeyCode.Return);
        Assert.Equal("STARTING...", game.p1Text.text);
        Assert.Equal("STARTING...", game.p2Text.text);
        Assert.True(Played("PLAYER_READY_HIGH"));
        // Times are counted from the Return press. At .1 s both show "STARTING..." and p2 is still
        // moving in. At 1.05 s p2 has reached x 4.54, the map is shown, and the camera is partway
        // down. At 2.85 s the playing menu is up, the camera is at the origin, and both players
        // are playing with 3 ammo and full health.
        Assert.True(p2.transform.position.x > 4.6f);
        Host.Run(.95f);
        Assert.Equal(4.54f, p2.transform.position.x, 3);
        Assert.True(game.map.activeSelf);
        Assert.False(game.menu.activeSelf);
        Assert.False(game.tutorialSpawner.activeSelf);
        Assert.InRange(game.camAnim.transform.position.y, 1, 9.99f);
        Assert.Equal(8, All<GlassBehaviour>().Count(g => !g.isHole));
        Assert.False(game.playingMenu.activeSelf);
        Host.Run(1.8f);
        Assert.True(game.playingMenu.activeSelf);
        Assert.Equal(Vector3.zero, game.camAnim.transform.position);
        Assert.Equal(new Vector3(-4, -.75f, 0), p1.transform.position);
        Assert.True(p1.isPlaying && p2.isPlaying);
        Assert.Equal(3, AmmoShown(p2));
        Assert.Equal(1, p2.hud.hpBarFill.fillAmount);
    }

    [Fact]
    public void KeysBeforeTheRoundAndAThirdReadyChangeNothing()
    {
        Host.Hold("Horizontal2", 1);
        Press(KeyCode.F);
        Press(KeyCode.Return);
        ClearSounds();
        // The third ready press comes during the intro and plays no ready sound. Because
        // Horizontal2 has been held since the start, player 1 stays at (-4, -.75) until 2.7 s
        // after Return.
        Press(KeyCode.F, 2.6f);
        Assert.False(Played("PLAYER_READY_HIGH") || Played("PLAYER_READY"));
        Assert.Equal(new Vector3(-4, -.75f, 0), p1.transform.position);
        Host.Run(.2f);
        // At 2.9 s, past the 2.85 s intro, the held axis finally moves player 1 right.
        Assert.True(p1.transform.position.x > -4);
    }

    [Fact]
    public void TheGridBecomesTilesAndResetGlassMendsThem()
    {
        StartRound();
        TileType[] tiles = All<TileType>();
        MapGenerator map = game.map.GetComponent<MapGenerator>();
        // The grid gives 88 tiles, 74 brick and 14 wood, all parented to mapHolder. One wood tile
        // is at local (1.5, -1).
        Assert.Equal(88, tiles.Length);
        Assert.Equal(74, tiles.Count(t => t.CompareTag(Config.TAG_BRICK)));
        Assert.Equal(14, tiles.Count(t => t.CompareTag(Config.TAG_WOOD)));
        Assert.Contains(tiles, t => t.CompareTag(Config.TAG_WOOD) && t.transform.localPosition.Equals(new Vector3(1.5f, -1, 0)));
        Assert.All(tiles, t => Assert.Equal(map.mapHolder, t.transform.parent));
        Assert.Equal(8, All<GlassBehaviour>().Length);
        // A shot upward from (-4, -.3) breaks exactly one of the 8 glass panes.
        Shoot(new Vector3(-4, -.3f, 0), up);
        Host.Run(.1f);
        GlassBehaviour broken = Assert.Single(All<GlassBehaviour>(), g => g.isHole);
        map.ResetGlass();
        Assert.All(All<GlassBehaviour>(), g => Assert.False(g.isHole));
        // ResetGlass turns the broken pane back on, enabling both its collider and its sprite.
        Assert.True(broken.GetComponent<Collider2D>().enabled && broken.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void PlayersMoveOnTheirOwnAxesUpToTheCapAndTheHudFollows()
    {
        StartRound();
        Host.Hold("Horizontal2", 1);
        Host.Hold("Vertical", 1);
        Host.Run(2);
        // After 2 s of held input, player 1's speed sits at a cap between 2.7 and 2.8. Player 1
        // faces 270° on z, player 2 has moved up with its own Vertical axis, and the HUD has
        // followed player 1.
        Assert.InRange(p1.GetComponent<Rigidbody2D>().velocity.magnitude, 2.7f, 2.8001f);
        Assert.Equal(270, p1.transform.eulerAngles.z, 1);
        Assert.True(p2.transform.position.y > 0);
        Assert.Equal(0, p2.transform.eulerAngles.z, 1);
        Assert.Equal(p1.transform.position, p1.hud.transform.position);
        // near-zero input leaves the velocity and the facing alone
        Host.Hold("Horizontal2", 0);
        Host.Hold("Vertical2", .005f);
        // After StopAllMovement, a .005 input on the other vertical axis is too small to change
        // the velocity or the facing.
        p1.StopAllMovement();
        Host.Run(.1f);
        Assert.Equal(Vector2.zero, p1.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(270, p1.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void FiringSpendsAmmoAndAnEmptyGunFlashesOnce()
    {
        StartRound();
        FaceRight();
        Press(KeyCode.F, .02f);
        Bullet bullet = Assert.Single(All<Bullet>());
        // After FaceRight the bullet flies right faster than 7, and one of the 3 ammo icons is
        // hidden.
        Assert.True(bullet.GetComponent<Rigidbody2D>().velocity.x > 7);
        Assert.Equal(2, AmmoShown(p1));
        Assert.True(p1.shootEffectGO.activeSelf);
        Assert.True(Played("PLAYER_FIRE"));
        Assert.Contains("shoot", p1.GetComponent<Animator>().triggers);
        Press(KeyCode.F, .02f);
        Press(KeyCode.F, .02f);
        // Presses two and three spend the last ammo, so 3 bullets exist and no icon is shown. The
        // fourth press, on an empty gun, plays NO_AMMO and tints the first icon's slot.
        Press(KeyCode.F, .1f);
        Assert.Equal(0, AmmoShown(p1));
        Assert.Equal(3, All<Bullet>().Length);
        Assert.True(Played("NO_AMMO"));
        Image slot = p1.hud.bulletImages[0].transform.parent.GetComponent<Image>();
        Assert.True(slot.color.g < .9f);
        Press(KeyCode.F, .25f);
        // After another empty press and .25 s, the slot is back to white.
        Assert.Equal(Color.white, slot.color);
    }

    [Fact]
    public void ABulletOnWoodLeavesItsImpactAndAPickupThatStepsOutOfTheWall()
    {
        StartRound();
        // A shot upward from (-4, .75) hits wood. The WoodImpact carries source 1 from Shoot, and
        // the bullet is gone.
        Shoot(new Vector3(-4, .75f, 0), up);
        Host.Run(.1f);
        Assert.True(Played("IMPACT_WOOD"));
        WoodImpact impact = Assert.Single(All<WoodImpact>());
        Assert.Equal(1, impact.source);
        Assert.Contains(All<Transform>(), t => t.gameObject.name == "ImpactFX(Clone)");
        Assert.Empty(All<Bullet>());
        BulletPickup pickup = Assert.Single(All<BulletPickup>());
        // The pickup is placed .15 below the impact point.
        Assert.Equal(impact.transform.position.y - .15f, pickup.transform.position.y, 3);
    }

    [Fact]
    public void BrickAndGlassHaveTheirOwnImpactsAndUntaggedThingsAreIgnored()
    {
        StartRound();
        Shoot(new Vector3(4, -.75f, 0), right);
        Shoot(new Vector3(-4, -.3f, 0), up);
        Wall(0, 1, "Untagged");
        // The wall at (0, 1) is untagged, so this bullet passes through it. Its top edge is at 1 +
        // .5/2 = 1.25, which is why the bullet ends above 1.25.
        Bullet flying = Shoot(new Vector3(0, .75f, 0), up);
        Host.Run(.12f);
        Assert.True(Played("IMPACT_BRICK") && Played("IMPACT_GLASS"));
        Assert.Single(All<BrickImpact>());
        Assert.Single(All<WoodImpact>());
        Assert.Equal(flying, Assert.Single(All<Bullet>()));
        Assert.True(flying.transform.position.y > 1.25f);
        // The brick and glass hits leave one BrickImpact, one WoodImpact and two pickups between
        // them.
        Assert.Equal(2, All<BulletPickup>().Length);
    }

    [Fact]
    public void APlayerTakesABulletAsAmmoOrDropsItAtFullAmmo()
    {
        StartRound();
        // The bullet starts .6 left of player 1 at (-4, -.75). A player with full ammo turns it
        // into a pickup.
        Shoot(new Vector3(-4.6f, -.75f, 0), right);
        Host.Run(.1f);
        Assert.Empty(All<Bullet>());
        Assert.Single(All<BulletPickup>());
        FaceRight();
        Press(KeyCode.F, .02f);
        Shoot(new Vector3(-4.6f, -.75f, 0), right);
        Host.Run(.1f);
        // After one shot player 1 has 2 ammo, so the next bullet is taken as ammo, back to 3, and
        // no new pickup appears.
        Assert.Equal(3, AmmoShown(p1));
        Assert.Single(All<BulletPickup>());
    }

    [Fact]
    public void ImpactsFireTheirRingsOnceAndRingsEndEarlierForEachWallTouch()
    {
        GameObject[] impacts = p1.bulletPrefab.impactPrefabs;
        // In the menu, 5 rings appear within .2 s, are gone by 2.5 s, and 5 appear again by 4.2 s.
        Host.Run(.2f);
        Assert.Equal(5, All<WaveProjectile>().Length);
        Host.Run(2.3f);
        Assert.Empty(All<WaveProjectile>());
        Host.Run(1.7f);
        Assert.Equal(5, All<WaveProjectile>().Length);
        StartRound();
        Spawn(impacts[0], 0, 30);
        Spawn(impacts[1], 20, 30);
        Wall(0, 31, Config.TAG_BRICK);
        Host.Run(.12f);
        int[] Angles(bool wood) => All<WaveProjectile>().Where(r => r.transform.position.x < 10 == wood)
            .Select(r => (int)System.MathF.Round(r.transform.eulerAngles.z) % 360).OrderBy(a => a).ToArray();
        // The impact at x 0 gives 4 rings 90° apart and the one at x 20 gives 5 rings 72° apart,
        // each fired once. Its x is below 10, which splits them.
        Assert.Equal(new[] { 0, 90, 180, 270 }, Angles(true));
        Assert.Equal(new[] { 0, 72, 144, 216, 288 }, Angles(false));
        // This is the ring turned near 90° on z. Its up axis points to -x, so it moves left,
        // growing as it goes, and fades after about .9 s.
        WaveProjectile left = All<WaveProjectile>().Single(r => r.transform.position.x < 10 && r.transform.eulerAngles.z > 45 && r.transform.eulerAngles.z < 135);
        Host.Run(.3f);
        Assert.True(left.transform.position.x < -.3f && left.transform.localScale.x > 1.25f);
        Assert.Equal(1, left.GetComponent<SpriteRenderer>().color.a);
        Host.Run(.5f);
        Assert.True(left.GetComponent<SpriteRenderer>().color.a < .7f);
        // the ring that touched the brick has lost a quarter of its two seconds
        Host.Run(.8f);
        // The 0° ring hit the brick at (0, 31) and ended at 1.5 s, which is 2 s less a quarter. At
        // 1.72 s three rings from that impact remain, and by 2.22 s all are gone.
        Assert.Equal(3, All<WaveProjectile>().Count(r => r.transform.position.x < 10));
        Host.Run(.5f);
        Assert.Empty(All<WaveProjectile>());
        Assert.Single(All<WoodImpact>());
        // The WoodImpact outlives its rings and goes within 2 more seconds.
        Host.Run(2);
        Assert.Empty(All<WoodImpact>());
        Assert.Empty(All<BrickImpact>());
    }

    [Fact]
    public void RingsHurtAndAHitBelowZeroLosesTheRoundOnce()
    {
        StartRound();
        GameObject wood = p1.bulletPrefab.impactPrefabs[0];
        p2.transform.position = new Vector3(0, 30, 0);
        Spawn(wood, -.8f, 30);
        Host.Run(.5f);
        // p2 stands .8 from the impact. Each ring hit takes half the bar: 1 to .5, then .5 to 0.
        Assert.Equal(.5f, p2.hud.hpBarFill.fillAmount, 3);
        Assert.True(Played("PLAYER_HIT") && p2.hitEffectGO.activeSelf);
        Spawn(wood, -.8f, 30);
        Host.Run(.5f);
        Assert.Equal(0, p2.hud.hpBarFill.fillAmount);
        // At 0 health p2 is still playing; only a third hit, below zero, ends the round.
        Assert.True(p2.isPlaying);
        Shoot(new Vector3(-3, .75f, 0), right);
        // A bullet and a pickup are placed so that the end of the round can be seen to clear them.
        Object.Instantiate(p1.bulletPrefab.pickup, new Vector3(0, -20, 0), Quaternion.identity);
        Spawn(wood, -.8f, 30);
        Host.Run(.5f);
        Assert.True(Played("GAME_OVER"));
        Assert.False(p1.isPlaying || p2.isPlaying);
        // The loser is moved to (20, 20), and the DeathFX appears where the loser stood.
        Assert.Equal(new Vector3(20, 20, 0), p2.transform.position);
        Assert.Equal(new Vector3(0, 30, 0), All<Transform>().Single(t => t.gameObject.name == "DeathFX(Clone)").position);
        Assert.Equal("P1 VICTORY!", game.endTitle.text);
        Assert.Equal("P1 has killed P2", game.endDesc.text);
        Assert.Equal("1", game.p1Score.text);
        Assert.Empty(All<Bullet>());
        Assert.Empty(All<BulletPickup>());
        Assert.False(game.endMenu.activeSelf);
        Host.Run(1);
        Assert.True(game.endMenu.activeSelf);
        // Once the round is over, a further hit changes neither score nor title.
        p1.GotHit(5, Vector3.zero);
        Assert.Equal("0", game.p2Score.text);
        Assert.Equal("P1 VICTORY!", game.endTitle.text);
    }

    [Fact]
    public void ARingHurtsOnlyTheFirstPlayerItTouches()
    {
        StartRound();
        // The ring from -.8 reaches p1 at -.2 before p2 at .3, and only p1 is hurt.
        p1.transform.position = new Vector3(-.2f, 30, 0);
        p2.transform.position = new Vector3(.3f, 30, 0);
        Spawn(p1.bulletPrefab.impactPrefabs[0], -.8f, 30);
        Host.Run(1);
        Assert.Equal(.5f, p1.hud.hpBarFill.fillAmount, 3);
        Assert.Equal(1, p2.hud.hpBarFill.fillAmount);
    }

    [Fact]
    public void APlayerBelowMaxAmmoTakesAPickupAndAFullOneLeavesIt()
    {
        StartRound();
        BulletPickup pickup = p1.bulletPrefab.pickup;
        // At full ammo the pickup under player 1 is left in place.
        Object.Instantiate(pickup, p1.transform.position, Quaternion.identity);
        Host.Run(.1f);
        Assert.Single(All<BulletPickup>());
        FaceRight();
        Press(KeyCode.F, .02f);
        Object.Instantiate(pickup, p1.transform.position, Quaternion.identity);
        Host.Run(.1f);
        // After a shot drops ammo to 2, the new pickup is taken, so the count stays at one, ammo
        // is back to 3, and the sound and effect play.
        Assert.Single(All<BulletPickup>());
        Assert.Equal(3, AmmoShown(p1));
        Assert.True(Played("ITEM_PICKUP") && p1.pickupFx.activeSelf);
    }

    [Fact]
    public void BrokenGlassDropsAPlayerAndRegrowsWithinItsInterval()
    {
        StartRound();
        p2.transform.position = new Vector3(-.5f, .25f, 0);
        Shoot(new Vector3(-4, -.3f, 0), up);
        Host.Run(.1f);
        // With p2 placed at (-.5, .25) when the glass breaks, p2 goes on playing.
        Assert.True(p2.isPlaying);
        GlassBehaviour glass = Assert.Single(All<GlassBehaviour>(), g => g.isHole);
        Assert.False(glass.GetComponent<Collider2D>().enabled || glass.GetComponent<SpriteRenderer>().enabled);
        Host.Run(2.2f);
        // Standing on the hole 2.3 s after the break drops p2: it stops, shrinks and ends the
        // round as a self-kill.
        p2.transform.position = glass.transform.position;
        Host.Run(.1f);
        Assert.True(Played("PLAYER_FALLING"));
        Assert.False(p2.isPlaying);
        Assert.Equal(Vector2.zero, p2.GetComponent<Rigidbody2D>().velocity);
        Assert.True(p2.transform.localScale.x < .08f);
        Host.Run(.5f);
        Assert.Equal("P2 has killed himself!", game.endDesc.text);
        Assert.True(glass.isHole);
        Host.Run(3.2f);
        // The pane is still a hole 2.9 s after the break and has regrown by 6.1 s.
        Assert.False(glass.isHole);
    }

    [Fact]
    public void AKeyRestartsOnlyAfterTheEndMenuHasEntered()
    {
        StartRound();
        // Two damage with source 1 kills p2 and scores for P1.
        p2.GotHit(2, Vector3.zero, 1);
        Host.Run(1.5f);
        // The first F, 1.5 s after the kill, leaves the end menu up and p2 off to the side. The
        // second F, .6 s later, hides it and starts a new round.
        Press(KeyCode.F, .6f);
        Assert.True(game.endMenu.activeSelf);
        Assert.True(p2.transform.position.x > 19);
        Press(KeyCode.F, .6f);
        Assert.False(game.endMenu.activeSelf);
        Host.Run(1.8f);
        Assert.True(p2.isPlaying);
        Assert.Equal(4.54f, p2.transform.position.x, 3);
        Assert.Equal(1, p2.hud.hpBarFill.fillAmount);
        // The score carries into the new round, so the next kill makes it 2.
        Assert.Equal("1", game.p1Score.text);
        p2.GotHit(2, Vector3.zero, 1);
        Assert.Equal("2", game.p1Score.text);
    }

    [Fact]
    public void F12ShowsCreditsFromTheMenuF5ClearsScoresAndEscapeQuits()
    {
        Press(KeyCode.F12);
        Assert.True(game.creditsMenu.activeSelf);
        Press(KeyCode.F12);
        Assert.False(game.creditsMenu.activeSelf);
        StartRound();
        // F12 toggles the credits only from the menu; during a round it does nothing.
        Press(KeyCode.F12);
        Assert.False(game.creditsMenu.activeSelf);
        p2.GotHit(2, Vector3.zero, 1);
        Assert.Equal("1", game.p1Score.text);
        Press(KeyCode.F5);
        Assert.Equal("0", game.p1Score.text);
        // F5 resets the scores to 0, and Escape sets Host.quit.
        Press(KeyCode.Escape);
        Assert.True(Host.quit);
    }
}
