/*
 * Holds a button's type and state, raises an event whenever its state is set, and places an
 * optional fill sprite at an offset from the button. It can also forward a cleanse call to a
 * linked enemy.
 */
using System;
using UnityEngine;

public class UI_Button : MonoBehaviour
{
    public enum UIButtonState
    {
        Healthy,
        Chased,
        Attacked,
        Dead
    }
    public enum UIButtonType
    {
        All,
        Pause,
        PlayerMenuButton,
        ReverseControl,
        Speed,
        Jump,
        Heart,
        END
    }
    public UIButtonType ButtonType;
    public UIButtonState ButtonState;

    public GameObject FilledSprite = null;
    /// <summary>
    /// Added to the transform position both in GetButtonPosition and when placing FilledSprite.
    /// </summary>
    public Vector3 CheckboxPositionOffset = Vector3.zero;

    public Enemy _enemy;

    /// <summary>
    /// Raised with this button on every SetButtonState, even when the state is unchanged.
    /// </summary>
    public event Action<UI_Button> UIButton_StateEvent;

    public Vector2 GetButtonPosition()
    {
        // The Vector3 sum converts to Vector2, which drops z.
        return transform.position + CheckboxPositionOffset;
    }
    public bool ActiveInScene()
    {
        return this.gameObject.activeInHierarchy;
    }
    public UIButtonState GetButtonState()
    {
        return ButtonState;
    }
    public void SetButtonState( UIButtonState state)
    {
        ButtonState = state;
        UIButton_StateEvent?.Invoke(this);
    }

    public void FillButton(bool fill)
    {
        // Without a FilledSprite, the call does nothing.
        if (FilledSprite != null)
        {
            FilledSprite.SetActive(fill);
            FilledSprite.transform.position = this.transform.position+ CheckboxPositionOffset;
        }
    }

    public void CleanseButton()
    {
        if (_enemy != null)
        {
            _enemy.OnCleansed();
        }
    }
}
