using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts in the level, built by Scenes, and plays lines as the program does.</summary>
public abstract class Play
{
    protected readonly StringWriter output = new StringWriter();

    protected Play()
    {
        System.Console.SetOut(output);
        PlayerLoop.Reset();
        Scenes.Register();
        SceneManager.LoadScene(1);
    }

    protected static void Run(string line) => Assert.True(Program.Play(line));

    protected static GameManager Manager => GameManager.Instance;
    protected static PlayerController Player => Manager.Player_Controller;
    protected static Vector3 At => Player.transform.position;
    protected static Enemy[] Enemies => Object.FindObjectsOfType<Enemy>();
    protected static SceneDirector.SceneIndex Scene => SceneDirector.Instance.CurrentScene;

    protected static UI_Button Button(UI_Button.UIButtonType type, int index = 0) =>
        Manager.UI_Parent.GetComponentsInChildren<UI_Button>(true).Where(b => b.ButtonType == type).ElementAt(index);

    /// <summary>Walks, with the arrow keys, until the player stands at x.</summary>
    protected static void WalkTo(float x)
    {
        while (Mathf.Abs(At.x - x) > 0.1f)
            Run(At.x < x ^ Player.isReversed ? "1 RightArrow" : "1 LeftArrow");
        Run("1");
    }

    /// <summary>Holds Space long enough for one interaction.</summary>
    protected static void Use() => Run("60 Space");

    protected int Count(string printed) => output.ToString().Split('\n').Count(l => l.Trim() == printed);
}
