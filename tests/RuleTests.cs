/*
 * Checks, each from a fresh level, the single rules the jobs rest on: which buttons
 * Get_AvailableUI offers, which one Get_ClosestUI finds in reach, how Space must be held, and how
 * reversed control behaves. It also covers dead or attacked debuff buttons, a repeated pause and
 * an enemy spawned by hand.
 */
using UnityEngine;
using Xunit;
using State = UI_Button.UIButtonState;
using Type = UI_Button.UIButtonType;

/// <summary>The rules that the jobs rest on: which button is offered, reached, used and penalised.</summary>
public class RuleTests : Play
{
    [Fact]
    public void AvailableUI_NeverOffersPauseMenuOrEnd_AndIsNullWhenNoneMatches()
    {
        // Pause, the menu button and END are never offered, even when asked for by type. With
        // playermenu_only, Jump comes first, and a dead button is skipped, so Speed follows.
        Run("1");
        Assert.Null(Manager.Get_AvailableUI(Type.Pause));
        Assert.Null(Manager.Get_AvailableUI(Type.PlayerMenuButton));
        Assert.Null(Manager.Get_AvailableUI(Type.END));
        Assert.Equal(Type.Jump, Manager.Get_AvailableUI(playermenu_only: true).ButtonType);
        Button(Type.Jump).SetButtonState(State.Dead);
        Assert.Null(Manager.Get_AvailableUI(Type.Jump));
        Assert.Equal(Type.Speed, Manager.Get_AvailableUI(playermenu_only: true).ButtonType);
    }

    [Fact]
    public void ClosestUI_SkipsTheClosedMenuAndWhatIsOutOfReach()
    {
        // With the menu closed, Jump is not found even at its own position. Once PlayerMenuIsOn is
        // set and a frame runs, a point 0.5 to the side is in reach but a point 0.9 above is not.
        Run("1");
        var jump = Button(Type.Jump).GetButtonPosition();
        Assert.Null(Manager.Get_ClosestUI(jump));
        Manager.PlayerMenuIsOn = true;
        Run("1");
        Assert.Equal(Type.Jump, Manager.Get_ClosestUI(jump + new Vector2(0.5f, 0)).ButtonType);
        Assert.Null(Manager.Get_ClosestUI(jump + new Vector2(0, 0.9f)));
    }

    [Fact]
    public void Interaction_NeedsOneUnbrokenSecondOnTheGround()
    {
        // Two 30-frame holds with a release between them fail, and so does a 60-frame hold begun
        // with a jump, so no Action sound prints. Use's 60 frames clear the one-second hold.
        WalkTo(2);
        Run("30 Space");
        Run("1");
        Run("30 Space");
        Run("1 UpArrow");
        Run("60 Space");
        Assert.Equal(0, Count("[sound] Action"));
    }

    [Fact]
    public void ReversedControl_WalksAgainstTheArrow()
    {
        // 25 moving frames of 0.08 units under RightArrow end at x −2.
        Player.ReverseControl(true);
        Run("26 RightArrow");
        Assert.Equal(-2, At.x, 0.01);
    }

    [Fact]
    public void DeadDebuffButton_KeepsADebuffAlreadyOn_AndRepairLiftsIt()
    {
        var speed = Button(Type.Speed);
        // Setting PlayerMenuIsOn directly puts the menu buttons in reach without walking to x 4.
        Manager.PlayerMenuIsOn = true;
        WalkTo(8);
        Use();
        // A dead Speed button keeps the debuff. A Use at the same spot repairs the button and
        // lifts the debuff, so speed goes from 10 back to 20.
        speed.SetButtonState(State.Dead);
        Assert.True(Manager.IsPlayerSpeedDecreased);
        Assert.Equal(10, Player.speed);
        Use();
        Assert.Equal(State.Healthy, speed.ButtonState);
        Assert.False(Manager.IsPlayerSpeedDecreased);
        Assert.Equal(20, Player.speed);
    }

    [Fact]
    public void AttackedDebuffButton_RepairedInTheBugsLastMoments_StaysHealthy_AndTheBugGoes()
    {
        var jump = Button(Type.Jump);
        Manager.PlayerMenuIsOn = true;
        // Walking from x 12 back to x 6 takes about 75 frames, and the Use adds 60. That fits
        // inside the 150 frames an attack needs to kill a button, so the debuff is never applied
        // and the enemy is gone within 100 frames.
        WalkTo(12);
        while (jump.ButtonState != State.Attacked) Run("1");
        WalkTo(6);
        Use();
        Run("100");
        Assert.Equal(State.Healthy, jump.ButtonState);
        Assert.Equal(300, Player.jumpForce);
        Assert.Empty(Enemies);
    }

    [Fact]
    public void PausingWhilePaused_RestartsTheCountdown()
    {
        // The first pause has run 260 frames when the second Use starts. The game is still paused
        // 300 frames later, past where a single pause would end, and unpaused 120 frames after
        // that.
        WalkTo(2);
        Use();
        Run("200");
        Use();
        Run("300");
        Assert.True(Manager.GameIsPause);
        Run("120");
        Assert.False(Manager.GameIsPause);
    }

    [Fact]
    public void EnemyWithoutTarget_ChasesAHealthyHeart_OrDestroysItselfWhenNoneIsLeft()
    {
        var prefab = EnemySpawner.Instance.EnemyPrefab;
        // An enemy placed at the origin by hand, not by the spawner, picks a heart and marks it
        // Chased within one frame.
        var enemy = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity).GetComponent<Enemy>();
        Run("1");
        Assert.Single(Manager.UI_Parent.GetComponentsInChildren<UI_Button>(), b => b._enemy == enemy && b.ButtonState == State.Chased);
        for (int i = 0; i < 5; i++) Button(Type.Heart, i).SetButtonState(State.Dead);
        // With all hearts dead, a new enemy destroys itself within a frame. Unity's overloaded
        // bool makes the destroyed object read false.
        var lone = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        Run("1");
        Assert.False(lone);
    }
}
