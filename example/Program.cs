/*
 * Drives the game from text: scene builders are registered, scene 0 is built, and each input line
 * is parsed by Play and run frame by frame before Status prints a snapshot read through the
 * GameManager singleton.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: loads scene 0, then reads lines "FRAMES [KEY ...]" from standard input, runs that many
/// frames with those keys held and prints one status line after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Must come before LoadScene, because loading outside a frame builds the scene at once
        // from the array Register fills.
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        string line;
        // Stops at the end of input or once Application.Quit has been called during a frame.
        while (!Application.HasQuit && (line = Console.ReadLine()) != null)
            Console.WriteLine(Play(line) ? Status() : "expected: FRAMES [KEY ...], as 50 RightArrow");
    }

    /// <summary>Runs one input line's frames; false when the line is not FRAMES [KEY ...].</summary>
    public static bool Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // For "50 RightArrow", frames is 50 and keys holds RightArrow; a bare number runs with no
        // key held, and a zero or negative count runs no frame yet still counts as valid.
        if (words.Length == 0 || !int.TryParse(words[0], out int frames)) return false;
        var keys = new KeyCode[words.Length - 1];
        for (int i = 1; i < words.Length; i++)
            if (!Enum.TryParse(words[i], true, out keys[i - 1])) return false;
        for (; frames > 0 && !Application.HasQuit; frames--) PlayerLoop.RunFrame(keys);
        return true;
    }

    static string V(Vector3 v) => $"({v.x:F2},{v.y:F2})";

    public static string Status()
    {
        string status = $"t={Time.time:F2} scene={SceneDirector.Instance?.CurrentScene}";
        var manager = GameManager.Instance;
        // Without a GameManager instance only time and scene are reported.
        if (manager == null) return status;
        var player = manager.Player_Controller;
        status += $" player={V(player.transform.position)} v={V(player.GetComponent<Rigidbody2D>().velocity)}"
            + $" grounded={player.isGrounded} facing={player.transform.localScale.x}"
            + $" camera={V(manager.Camera_Follow.transform.position)} buttons=";
        // Passing true keeps buttons on inactive objects, such as the closed player menu, in the
        // list.
        var buttons = manager.UI_Parent.GetComponentsInChildren<UI_Button>(true);
        status += string.Join(",", buttons.Select(b => $"{b.ButtonType}:{b.ButtonState}{(b.FilledSprite.activeSelf ? ":filled" : "")}"));
        status += $" pause={manager.GameIsPause} menu={manager.PlayerMenuIsOn} jumpDown={manager.IsPlayerJumpDecreased}"
            + $" speedDown={manager.IsPlayerSpeedDecreased} reversed={manager.IsPlayerControlReversed} reset={manager.ResetSign.activeSelf}";
        // Only enemies on active objects are found, so the inactive prefab is skipped; each enemy
        // is paired with the button whose _enemy it is, or with nothing.
        foreach (var enemy in UnityEngine.Object.FindObjectsOfType<Enemy>())
            status += $" enemy={V(enemy.transform.position)}->{buttons.FirstOrDefault(b => b._enemy == enemy)?.ButtonType}";
        if (manager.Bolt.gameObject.activeSelf) status += $" bolt->{V(manager.Bolt.EndPosition)}";
        return status;
    }
}
