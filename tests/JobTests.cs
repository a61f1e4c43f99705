/*
 * Drives the whole game one job per test. Each Run line names a count of frames, optionally with a
 * key held through them, and the asserts then read the state left in GameManager, the player, the
 * spawner and SceneDirector. Every test starts from the level that Play has just loaded, so all
 * frame counts run from that load. Walking covers 0.08 units a frame, which makes positions
 * convertible to frames: reaching x 2 takes about 25 frames. The x values walked to (2, 4, 6, 8,
 * 10, 12, 16) are where these tests find the pause button, the menu button, the jump, speed and
 * reverse buttons, an enemy trigger and the platform.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using State = UI_Button.UIButtonState;
using Type = UI_Button.UIButtonType;

/// <summary>One test a job, through Scenes and the frame loop as the program joins them.</summary>
public class JobTests : Play
{
    [Fact]
    public void StartScene_SpacePlaysTheLogoAndMusic_ThenTheLevelLoads()
    {
        // Scene 0 is the start scene, and it replaces the level that the Play constructor loaded.
        SceneManager.LoadScene(0);
        Run("10");
        // One frame of Space starts the logo, and Music is printed exactly once.
        Run("1 Space");
        Assert.Equal(1, Count("[sound] Music"));
        // The start scene still shows after 90 more frames and is gone within the next 20, so the
        // logo and music last between 100 and 120 frames after Space.
        Run("90");
        Assert.Equal(SceneDirector.SceneIndex.start, Scene);
        Run("20");
        Assert.Equal(SceneDirector.SceneIndex.level, Scene);
        Assert.True(Manager != null);
    }

    [Fact]
    public void EndScene_LoadsTheLevelWhenItsAnimationEnds_AndLoadEndSceneLoadsIt()
    {
        // 0.5 seconds at 50 frames a second is 25 frames, so the level still shows after 20 frames
        // and the end scene is loaded by 30.
        SceneDirector.Instance.LoadEndScene(0.5f);
        Run("20");
        Assert.Equal(SceneDirector.SceneIndex.level, Scene);
        Run("10");
        Assert.Equal(SceneDirector.SceneIndex.end, Scene);
        // The end scene's animation lasts between 140 and 170 frames before the level loads again.
        Run("140");
        Assert.Equal(SceneDirector.SceneIndex.end, Scene);
        Run("20");
        Assert.Equal(SceneDirector.SceneIndex.level, Scene);
    }

    [Fact]
    public void Escape_Quits()
    {
        // Quitting prints [quit] once. Play still reports success afterwards, but frames stop
        // advancing.
        Run("1 Escape");
        Assert.True(Application.HasQuit);
        Assert.Equal(1, Count("[quit]"));
        int frame = Time.frameCount;
        Run("10");
        Assert.Equal(frame, Time.frameCount);
    }

    [Fact]
    public void Walking_MovesAtFourUnitsASecond_FacingTheWayItWalks()
    {
        // The velocity set in one frame moves the player in the next.
        Run("51 RightArrow");
        // 50 moving frames at 0.08 units each give x 4, and a negative x scale faces right.
        Assert.Equal(4, At.x, 0.01);
        Assert.Equal(-1, Player.transform.localScale.x);
        Run("51 LeftArrow");
        // The first LeftArrow frame still moves with the rightward velocity, so the result is 4 +
        // 0.08 − 50 × 0.08 = 0.08.
        Assert.Equal(0.08, At.x, 0.01);
        Assert.Equal(1, Player.transform.localScale.x);
    }

    [Fact]
    public void UpArrow_JumpsFromTheGroundOnly_AndThePlayerLands()
    {
        // The second UpArrow comes while airborne, so only one Jump sound prints, and the player
        // lands back at the ground height of 0.5.
        Run("1 UpArrow");
        Run("20");
        Assert.False(Player.isGrounded);
        Assert.True(At.y > 2);
        Run("1 UpArrow");
        Run("60");
        Assert.Equal(1, Count("[sound] Jump"));
        Assert.True(Player.isGrounded);
        Assert.Equal(0.5, At.y, 0.01);
    }

    [Fact]
    public void DownArrow_OnThePlatform_TurnsItsEffectorForASecond_AndThePlayerDrops()
    {
        // Single throws unless the level holds exactly one one-way platform.
        var effector = Manager.Level.GetComponentsInChildren<PlatformEffector2D>().Single();
        WalkTo(16);
        Run("1 UpArrow");
        Run("60");
        // x 16 is under the platform, and the jump lands on top of it at y 1.7.
        Assert.Equal(1.7, At.y, 0.01);
        Assert.True(Player.isGrounded);
        Run("1 DownArrow");
        // DownArrow flips the effector at once. The player is on the ground below within 30
        // frames, and the offset is back to 0 between 32 and 56 frames after the press.
        Assert.Equal(180, effector.rotationalOffset);
        Run("30");
        Assert.Equal(0.5, At.y, 0.01);
        Assert.True(Player.isGrounded);
        Assert.Equal(180, effector.rotationalOffset);
        Run("25");
        Assert.Equal(0, effector.rotationalOffset);
    }

    [Fact]
    public void HoldingSpace_RepairsAnAttackedHeart_AndAHealthyHeartRevivesTheFirstDead()
    {
        // Index 4 is the last of the five hearts in UI order.
        var last = Button(Type.Heart, 4);
        last.SetButtonState(State.Attacked);
        WalkTo(last.GetButtonPosition().x);
        Use();
        Assert.Equal(State.Healthy, last.ButtonState);
        // Using a healthy heart revives only the first dead heart in order, so heart 0 comes back
        // and heart 1 stays dead.
        Button(Type.Heart, 0).SetButtonState(State.Dead);
        Button(Type.Heart, 1).SetButtonState(State.Dead);
        Use();
        Assert.Equal(State.Healthy, Button(Type.Heart, 0).ButtonState);
        Assert.Equal(State.Dead, Button(Type.Heart, 1).ButtonState);
    }

    [Fact]
    public void PauseButton_StopsEnemiesAndTheirAnimators_ForPauseTimerSeconds()
    {
        WalkTo(2);
        // Q brings in one enemy, which the spawner test also relies on, so there is something to
        // freeze.
        Run("1 Q");
        var enemy = Enemies.Single();
        Use();
        Assert.True(Manager.GameIsPause);
        Assert.True(Manager.PauseIcon.activeSelf && Manager.PlayButtonIcon.activeSelf);
        Vector3 stopped = enemy.transform.position;
        // Position and animator speed stay fixed for 100 frames. By 400 frames after the Use, the
        // pause has ended and both icons are hidden again.
        Run("100");
        Assert.Equal(stopped, enemy.transform.position);
        Assert.Equal(0, enemy.GetComponent<Animator>().speed);
        Run("300");
        Assert.False(Manager.GameIsPause);
        Assert.False(Manager.PauseIcon.activeSelf || Manager.PlayButtonIcon.activeSelf);
        Assert.NotEqual(stopped, enemy.transform.position);
        Assert.Equal(1, enemy.GetComponent<Animator>().speed);
    }

    [Fact]
    public void PlayerMenuButton_OpensAndClosesThePlayerMenu()
    {
        // x 4 reaches the player menu button, and each Use toggles both the menu and the button's
        // filled sprite.
        WalkTo(4);
        Use();
        Assert.True(Manager.Player_Menu.activeSelf);
        Assert.True(Manager.Player_Menu_Button.FilledSprite.activeSelf);
        Use();
        Assert.False(Manager.Player_Menu.activeSelf);
        Assert.False(Manager.Player_Menu_Button.FilledSprite.activeSelf);
    }

    [Fact]
    public void MenuButtons_ToggleTheirDebuffOnThePlayer_AndItsIcon()
    {
        // The menu must be open before the buttons at x 6, 8 and 10 are in reach. Each Use toggles
        // one debuff: jump force 300 to 250, speed 20 to 10, or reversed control.
        WalkTo(4);
        Use();
        WalkTo(6);
        Use();
        Assert.Equal(250, Player.jumpForce);
        Assert.True(Manager.fiftyPercentJump.activeSelf && Button(Type.Jump).FilledSprite.activeSelf);
        WalkTo(8);
        Use();
        Assert.Equal(10, Player.speed);
        Assert.True(Manager.fiftyPercentSpd.activeSelf);
        WalkTo(10);
        Use();
        Assert.True(Player.isReversed && Manager.ConfusedAvatar.activeSelf);
        // Reversal is undone before walking again, because WalkTo picks its arrow key from
        // isReversed.
        Use();
        Assert.False(Player.isReversed || Manager.ConfusedAvatar.activeSelf);
        WalkTo(6);
        Use();
        Assert.Equal(300, Player.jumpForce);
        Assert.False(Manager.fiftyPercentJump.activeSelf);
    }

    [Fact]
    public void TriggeredEnemy_AttacksItsButtonThroughTheMenuButton_UntilTheButtonIsRepaired()
    {
        var jump = Button(Type.Jump);
        // Reaching x 12 triggers one enemy, which marks Jump as Chased. Within 100 frames it
        // attacks from the menu button's position rather than from Jump's.
        WalkTo(12);
        var enemy = Enemies.Single();
        Assert.Equal(State.Chased, jump.ButtonState);
        Run("100");
        Assert.Equal(State.Attacked, jump.ButtonState);
        Assert.Equal((Vector3)Manager.Player_Menu_Button.GetButtonPosition(), enemy.transform.position);
        // Another 150 frames kill the button, which puts the jump debuff on.
        Run("150");
        Assert.Equal(State.Dead, jump.ButtonState);
        Assert.True(Manager.IsPlayerJumpDecreased);
        Assert.Equal(250, Player.jumpForce);
        // The repair goes through the menu: open it at x 4, then use Jump at x 6. On the next
        // frame the enemy plays Cleansed, and it is gone within 450 frames.
        WalkTo(4);
        Use();
        WalkTo(6);
        Use();
        Assert.Equal(State.Healthy, jump.ButtonState);
        Assert.Equal(300, Player.jumpForce);
        Run("1");
        Assert.True(enemy.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Cleansed"));
        Run("450");
        Assert.Empty(Enemies);
    }

    [Fact]
    public void FiveDeadHearts_KillThePlayer_AndEnterReloadsTheStart()
    {
        // Return leaves the scene unchanged while the player lives.
        Run("1 Return");
        Assert.Equal(SceneDirector.SceneIndex.level, Scene);
        // Killing all five hearts kills the player with no frame passing: control is lost, the
        // reset sign shows and Death prints once.
        for (int i = 0; i < 5; i++) Button(Type.Heart, i).SetButtonState(State.Dead);
        Assert.False(Player.Controllable);
        Assert.True(Manager.ResetSign.activeSelf);
        Assert.Equal(1, Count("[sound] Death"));
        // The arrows no longer move the player, who stays at x 0, and Return now loads the start
        // scene.
        Run("20 RightArrow");
        Assert.Equal(0, At.x);
        Run("1 Return");
        Assert.Equal(SceneDirector.SceneIndex.start, Scene);
    }

    [Fact]
    public void Spawner_SpawnsAtItsInterval_WhichShrinksAsTheDifficultyRises()
    {
        var spawner = EnemySpawner.Instance;
        // The enemy brought in by Q spawns at y 4 and targets a heart.
        Run("1 Q");
        var first = Enemies.Single();
        Assert.Equal(4, first.transform.position.y);
        Assert.Equal(Type.Heart, Manager.UI_Parent.GetComponentsInChildren<UI_Button>().Single(b => b._enemy == first).ButtonType);
        // Counting from Q, the difficulty is still Easy after 2950 frames and has become Normal by
        // 3050.
        Run("2949");
        Assert.Equal(EnemySpawner.Difficulty.Easy, spawner.SpawnerDifficulty);
        Run("100");
        Assert.Equal(EnemySpawner.Difficulty.Normal, spawner.SpawnerDifficulty);
        // The next spawn comes between frames 4950 and 5050 and the one after between 6450 and
        // 6550, so the Normal interval is 1400 to 1600 frames. Hard arrives by about frame 9050.
        Run("1900");
        Assert.Single(Enemies);
        Run("100");
        Assert.Equal(2, Enemies.Length);
        Run("1400");
        Assert.Equal(2, Enemies.Length);
        Run("100");
        Assert.Equal(3, Enemies.Length);
        Run("2500");
        Assert.Equal(EnemySpawner.Difficulty.Hard, spawner.SpawnerDifficulty);
    }

    [Fact]
    public void Camera_FollowsThePlayer_OnceItIsFurtherThanMaxDistanceFromCamera()
    {
        var camera = Manager.Camera_Follow.transform;
        // After 41 frames the player is at x 3.2 (40 × 0.08) and the camera has not moved. Beyond
        // that gap the camera lags behind, then settles exactly 3.2 behind once the player stops.
        Run("41 RightArrow");
        Assert.Equal(0, camera.position.x);
        Run("50 RightArrow");
        Assert.True(camera.position.x > 0 && At.x - camera.position.x > 3.2);
        Run("100");
        Assert.Equal(At.x - 3.2, camera.position.x, 0.01);
    }

    [Fact]
    public void Bolt_LinksTheAntennaToTheButtonInReach_AndHidesWhenNoneIs()
    {
        // Before any walking no button is in reach, so the bolt is inactive.
        Run("1");
        Assert.False(Manager.Bolt.gameObject.activeSelf);
        WalkTo(2);
        Assert.True(Manager.Bolt.gameObject.activeSelf);
        // At x 2 the pause button is in reach, and the bolt runs from the player's position plus
        // InteractOffset to that button.
        Assert.Equal((Vector3)((Vector2)At + Player.InteractOffset), Manager.Bolt.StartPosition);
        Assert.Equal((Vector3)Button(Type.Pause).GetButtonPosition(), Manager.Bolt.EndPosition);
    }

    [Fact]
    public void EndButton_ShakesTheCamera_HidesTheUIAndLevel_AndLoadsTheEndScene()
    {
        // The END button is reached from the platform top, so the test jumps onto the platform
        // first.
        WalkTo(16);
        Run("1 UpArrow");
        Run("60");
        Use();
        var follow = Manager.Camera_Follow;
        Assert.True(follow.isShaking);
        // While the camera shakes, its y leaves 1.
        Assert.NotEqual(1, follow.transform.position.y);
        // The cap of 1500 frames makes a shake that never ends fail the next assert instead of
        // looping forever.
        for (int i = 0; i < 1500 && follow.isShaking; i++) Run("1");
        Assert.False(follow.isShaking);
        // One frame after the shake, the UI and the level are hidden, and the end scene loads
        // within 30 more frames without printing an exception.
        Run("1");
        Assert.False(Manager.UI_Parent.activeSelf || Manager.Level.activeSelf);
        Run("10");
        Assert.DoesNotContain("[exception]", output.ToString());
        Run("20");
        Assert.Equal(SceneDirector.SceneIndex.end, Scene);
    }
}
