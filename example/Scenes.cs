/*
 * Builds the start, level and end scenes in code and registers them as the builders that
 * SceneManager calls by build index. SceneManager runs a builder only after destroying every
 * object and holds back Awake until the builder returns, so the order of wiring inside a builder
 * cannot affect any script's Awake. Make places each object at a world position under an optional
 * parent, Box, Button and Icon add the pieces Level needs, and Level ends by filling GameManager's
 * references, one private field included.
 */
using System.Reflection;
using DigitalRuby.LightningBolt;
using UnityEngine;
using UnityEngine.SceneManagement;
using Type = UI_Button.UIButtonType;

/// <summary>
/// The host's part: builds the start, level and end scenes as their scene files would, with every
/// field joined. One builder a scene, in the order of SceneDirector.SceneIndex.
/// </summary>
public static class Scenes
{
    /// <summary>The antenna's height while the player stands on the ground.</summary>
    public const float ButtonHeight = 1.3f;

    /// <summary>
    /// Index 0 builds Start, 1 builds Level and 2 builds End.
    /// </summary>
    public static void Register() => SceneManager.sceneBuilders = new System.Action[] { Start, Level, End };

    /// <summary>
    /// The position is set after parenting, so x and y stay world coordinates: a fill made at its
    /// button's own point gets a local position of zero.
    /// </summary>
    static GameObject Make(string name, float x, float y, GameObject parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// The box is centred on the object, so Ground at y -0.5 with height 1 has its top at y 0.
    /// </summary>
    static Collider2D Box(GameObject go, float width, float height)
    {
        var box = go.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static SceneDirector Director(SceneDirector.SceneIndex scene, Animator observed)
    {
        var director = Make("SceneDirector", 0, 0).AddComponent<SceneDirector>();
        director.CurrentScene = scene;
        director.ObservedAnimator = observed;
        return director;
    }

    static void Start()
    {
        var logo = Make("Logo", 0, 0).AddComponent<Animator>();
        logo.AddState("Idle", 1);
        // The first state added is the entry, so the logo waits in Idle until a Start trigger,
        // then plays Logo for 2 seconds (100 frames of 0.02 s) and moves on to Finished.
        logo.AddState("Logo", 2, "Finished");
        logo.AddState("Finished", 1);
        logo.AddTransition("Idle", "Start", "Logo");
        Director(SceneDirector.SceneIndex.start, logo).gameObject.AddComponent<AudioSource>().clip = Clip("Music");
    }

    static void End()
    {
        var credits = Make("Credits", 0, 0).AddComponent<Animator>();
        // Credits needs no trigger: it is the entry state and reaches Finished after 3 seconds,
        // about 150 frames.
        credits.AddState("Credits", 3, "Finished");
        credits.AddState("Finished", 1);
        Director(SceneDirector.SceneIndex.end, credits);
    }

    static UI_Button Button(GameObject parent, string name, Type type, float x, float y = ButtonHeight)
    {
        var button = Make(name, x, y, parent).AddComponent<UI_Button>();
        button.ButtonType = type;
        // The fill starts hidden, and Status reports the button as filled once this child is
        // active.
        button.FilledSprite = Make(name + "Fill", x, y, button.gameObject);
        button.FilledSprite.SetActive(false);
        return button;
    }

    static GameObject Icon(GameObject ui, string name)
    {
        var icon = Make(name, 0, 5, ui);
        icon.SetActive(false);
        return icon;
    }

    /// <summary>
    /// The buttons stand in a row at the antenna's height: hearts at x -10 to -2, the player at 0, Pause 2,
    /// PlayerMenuButton 4, the menu's Jump 6, Speed 8 and ReverseControl 10, the spawn trigger at 12, and
    /// END over the one-way platform at 14 to 18.
    /// </summary>
    static void Level()
    {
        var level = Make("Level", 0, 0);
        // 80 wide, so it spans x -40 to 40, with its top at y 0.
        Box(Make("Ground", 0, -0.5f, level, "Ground"), 80, 1);
        // Its top is at 1.1 + 0.1 = 1.2, and it spans x 14 to 18.
        var platform = Make("Platform", 16, 1.1f, level, "Platform");
        Box(platform, 4, 0.2f);
        platform.AddComponent<PlatformEffector2D>();
        var trigger = Make("EnemySpawnTrigger", 12, 0.5f, level);
        // Spans x 11.5 to 12.5 and y 0 to 1; with half widths 0.3 + 0.5, a grounded player
        // overlaps it once its centre passes x 11.2.
        Box(trigger, 1, 1).isTrigger = true;
        var spawnTrigger = trigger.AddComponent<EnemySpawnTrigger>();
        spawnTrigger.TargetButtonType = Type.Jump;
        spawnTrigger.PositionOffset = new Vector2(-6, 1.8f);

        // A centre at 0.5 with a box height of 1 puts the player's feet on the ground's top at 0.
        var player = Make("Player", 0, 0.5f, null, "Player");
        var controller = player.AddComponent<PlayerController>();
        controller.Jump = Clip("Jump");
        controller.Death = Clip("Death");
        controller.Action = Clip("Action");
        // 1.3 - 0.5 = 0.8 above the player's centre, the same offset the antenna has.
        controller.InteractOffset = new Vector2(0, ButtonHeight - 0.5f);
        player.AddComponent<Rigidbody2D>();
        Box(player, 0.6f, 1);
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        // Made at world y 1.3 while the player is at 0.5, the antenna keeps a local offset of 0.8
        // and so moves with the player.
        var antenna = Make("Antenna", 0, ButtonHeight, player);

        var camera = Make("Camera", 0, 1);
        // Set again only to move the camera to z -10, since Make always leaves z at 0.
        camera.transform.position = new Vector3(0, 1, -10);
        var follow = camera.AddComponent<CameraFollowing>();
        follow.player = player;

        var ui = Make("UI_Parent", 0, 0);
        // x = 2i - 12 puts the five hearts at -10, -8, -6, -4 and -2.
        for (int i = 1; i <= 5; i++) Button(ui, "Heart" + i, Type.Heart, 2 * i - 12);
        Button(ui, "Pause", Type.Pause, 2);
        var menuButton = Button(ui, "PlayerMenuButton", Type.PlayerMenuButton, 4);
        var menu = Make("Player_Menu", 0, 0, ui);
        Button(menu, "Jump", Type.Jump, 6);
        Button(menu, "Speed", Type.Speed, 8);
        Button(menu, "ReverseControl", Type.ReverseControl, 10);
        // Deactivated after its buttons are added; Status still lists them because it includes
        // inactive children.
        menu.SetActive(false);
        // Placed at y 2.5, the platform top of 1.2 plus ButtonHeight, which is the antenna's
        // height while the player stands on the platform.
        var end = Button(ui, "END", Type.END, 16, 1.2f + ButtonHeight);

        var enemy = Make("Enemy", 0, 0);
        enemy.AddComponent<Enemy>();
        enemy.AddComponent<SpriteRenderer>();
        var animator = enemy.AddComponent<Animator>();
        animator.AddState("Walk", 1);
        animator.AddState("Attack", 1, "Finished");
        animator.AddState("Finished", 1);
        animator.AddState("Attack1", 1, "Finished1");
        animator.AddState("Finished1", 1);
        animator.AddState("Cleansed", 0.5f);
        // TargetType 1 leads from Walk to Attack and 2 leads to Attack1, and each attack lasts 1
        // second before its Finished state.
        animator.AddTransition("Walk", "TargetType", 1, "Attack");
        animator.AddTransition("Walk", "TargetType", 2, "Attack1");
        // With from null, the Cleansed trigger leads there from any other state.
        animator.AddTransition(null, "Cleansed", "Cleansed");
        enemy.AddComponent<PauseAnimationLinker>();
        // The prefab stays inactive, so it never wakes and FindObjectsOfType skips it; Instantiate
        // copies its components to an active clone with fresh animator parameters.
        enemy.SetActive(false);
        Make("EnemySpawner", -6, 4).AddComponent<EnemySpawner>().EnemyPrefab = enemy;

        var manager = Make("GameManager", 0, 0).AddComponent<GameManager>();
        manager.Player_Controller = controller;
        manager.Camera_Follow = follow;
        manager.UI_Parent = ui;
        manager.Player_Menu = menu;
        manager.Player_Menu_Button = menuButton;
        manager.PlayButtonIcon = Icon(ui, "PlayButtonIcon");
        manager.PauseIcon = Icon(ui, "PauseIcon");
        manager.PauseIconAnimator = manager.PauseIcon.AddComponent<Animator>();
        manager.PauseIconAnimator.AddState("PauseIconMask", 1);
        manager.ConfusedAvatar = Icon(ui, "ConfusedAvatar");
        manager.fiftyPercentSpd = Icon(ui, "fiftyPercentSpd");
        manager.fiftyPercentJump = Icon(ui, "fiftyPercentJump");
        manager.EndButton = end;
        manager.ResetSign = Icon(ui, "ResetSign");
        // A private [SerializeField] field, set as Unity sets it.
        typeof(GameManager).GetField("Antennna", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, antenna);
        manager.Bolt = Make("LightningBolt", 0, 0).AddComponent<LightningBoltScript>();
        manager.Level = level;
        Director(SceneDirector.SceneIndex.level, null);
    }
}
