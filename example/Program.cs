// The start: plays the engine's part for the game in src/, on the stand-in engine in stubs/. It
// loads the scene, then runs frames from the commands on standard input (see README), printing the
// screen after each wait.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Axis names a line may set with a value; any other name followed by a number falls through to the
// error message.
string[] axes = { "Horizontal", "Vertical", "Horizontal2", "Vertical2" };
GameManager game = Scene.Load();
string line;
// Reading stops at the end of input, or once Application.Quit has set Host.quit.
while (!Host.quit && (line = Console.ReadLine()) != null)
{
    // A null separator splits on any whitespace and drops empty entries, so "  wait   0.5 " gives
    // the two words wait and 0.5.
    string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
    float value = 0;
    // The value is parsed in the invariant culture with no thousands separator allowed, so 0.5
    // gives 0.5, while 0,5 fails and the line is reported.
    bool number = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    if (words.Length == 0 || words[0].StartsWith("#"))
    {
        continue;
    }
    else if (number && words[0] == "wait")
    {
        // Host.Run rounds to whole 0.02 s frames, so wait 0.5 runs 25 frames; the state is printed
        // only after a wait.
        Host.Run(value);
        Print();
    }
    else if (words.Length == 1 && Enum.GetNames<KeyCode>().Contains(words[0]))
    {
        // The key counts as down only in the next frame that runs, so a wait must follow before it
        // has any effect.
        Host.Press(Enum.Parse<KeyCode>(words[0]));
    }
    else if (number && axes.Contains(words[0]))
    {
        Host.Hold(words[0], value);
    }
    else
    {
        Console.WriteLine($"? {line.Trim()}: expected a key ({string.Join(", ", Enum.GetNames<KeyCode>())}), an axis and a value, or wait and seconds");
    }
}

void Print()
{
    string shown = "";
    if (game.menu.activeSelf) shown += $" | menu \"{game.p1Text.text}\" \"{game.p2Text.text}\"";
    if (game.playingMenu.activeSelf) shown += $" | playing menu, score {game.p1Score.text} : {game.p2Score.text}";
    if (game.endMenu.activeSelf) shown += $" | end menu \"{game.endTitle.text}\" \"{game.endDesc.text}\"";
    if (game.creditsMenu.activeSelf) shown += " | credits";
    Console.WriteLine($"== {Time.time:F2} s{shown}");
    foreach (PlayerController p in new[] { game.player1, game.player2 })
    {
        Vector3 pos = p.transform.position;
        // Ammo is the number of HUD bullet images still active.
        int ammo = p.hud.bulletImages.Count(i => i.gameObject.activeSelf);
        Console.WriteLine($"   P{p.playerNum} at ({pos.x:F2}, {pos.y:F2}) facing {p.transform.eulerAngles.z:F0}, ammo {ammo}, health {p.hud.hpBarFill.fillAmount:F2}");
    }
    int broken = UnityEngine.Object.FindObjectsOfType<GlassBehaviour>().Count(g => g.isHole);
    Console.WriteLine($"   bullets {UnityEngine.Object.FindObjectsOfType<Bullet>().Length}, pickups {UnityEngine.Object.FindObjectsOfType<BulletPickup>().Length}, "
        + $"rings {UnityEngine.Object.FindObjectsOfType<WaveProjectile>().Length}, broken glass {broken}");
}
