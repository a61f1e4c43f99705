/*
 * Moves an enemy toward a UI_Button, holds on to it, and after a delay sets it Dead.
 * Set_ChaseTarget binds the target, marks it Chased and stores this enemy on the button's _enemy
 * field. While the target is not active in the scene, the enemy chases transform_delegate instead.
 * Once it is within min_interact_distance it attaches, switches the Animator by target type and
 * starts counting down attack_timer. An enemy without a target picks a random healthy heart or
 * destroys itself. OnCleansed plays the cleanse animation and then removes the enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DigitalRuby.LightningBolt;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Seconds between attaching and setting the target Dead.
    /// </summary>
    float attack_timer = 2.8f;
    UI_Button target;
    UI_Button transform_delegate;
    float min_interact_distance;

    bool isAttached;

    /// <summary>
    /// The spawner passes the player menu button as delegate for Jump, ReverseControl and Speed
    /// targets, and no delegate for the other types.
    /// </summary>
    public void Set_ChaseTarget(UI_Button ui, float min_interact_distance = 0.2f,UI_Button transform_delegate = null)
    {
        target = ui;
        this.min_interact_distance = min_interact_distance;
        ui.SetButtonState(UI_Button.UIButtonState.Chased);
        ui._enemy = this;
        this.transform_delegate = transform_delegate;
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {


            if (!isAttached)
            {

                GetComponent<SpriteRenderer>().enabled = true;
                // Only the approach stops while paused; an attached enemy still follows its button
                // in the branch below.
                if (!GameManager.Instance.GameIsPause)
                {
                    Vector3 target_pos;
                    // When the target is hidden, the enemy heads for the delegate's position
                    // instead.
                    if (transform_delegate!= null) target_pos = target.ActiveInScene() ? target.GetButtonPosition() : transform_delegate.GetButtonPosition();
                    else target_pos = target.GetButtonPosition();


                    // Moves at 1 world unit per second, scaled by the frame time.
                    transform.position = Vector3.MoveTowards(transform.position, target_pos, Time.deltaTime * 1);

                    // Attaching snaps the enemy onto the button and marks the button Attacked.
                    if (Vector2.Distance(transform.position, target_pos) < min_interact_distance)
                    {
                        isAttached = true;
                        transform.position = target_pos;
                        target.SetButtonState(UI_Button.UIButtonState.Attacked);

                        switch (target.ButtonType)
                        {
                            case UI_Button.UIButtonType.Heart:
                                // TargetType 1 selects the heart animation and 2 the one used for
                                // every other button type.
                                GetComponent<Animator>().SetInteger("TargetType", 1);
                                break;
                            default:
                                GetComponent<Animator>().SetInteger("TargetType", 2);
                                break;
                        }
                    }
                }
            }
            else
            {

                Vector3 attached_pos;
                // Once the animator reaches either Finished state, the enemy stays on the real
                // target and is visible only while that target is active.
                if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Finished") || GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Finished1"))
                {


                    attached_pos = target.GetButtonPosition();
                    GetComponent<SpriteRenderer>().enabled = target.ActiveInScene();

                }
                else
                {
                    // Before that, an enemy sitting on the delegate stays there and takes the
                    // delegate's visibility.
                    if (transform_delegate!= null && Vector2.Distance(transform.position, transform_delegate.GetButtonPosition()) < min_interact_distance)
                    {
                        attached_pos = transform_delegate.GetButtonPosition();
                        GetComponent<SpriteRenderer>().enabled = transform_delegate.ActiveInScene();
                    }
                    else {
                        attached_pos = target.GetButtonPosition();
                        GetComponent<SpriteRenderer>().enabled = target.ActiveInScene(); 
                    }


                }

                   
                transform.position = attached_pos;
            }
        }
        else
        {
            // A targetless enemy picks a random healthy heart; when none is left it removes
            // itself.
            UI_Button t = GameManager.Instance.Get_AvailableUI(UI_Button.UIButtonType.Heart, UI_Button.UIButtonState.Healthy, true);

            if (t != null)
            {
                Set_ChaseTarget(t);
            }
            else
            {
                Destroy(gameObject);
            }
        }


        if (isAttached)
        {
            // The timer counts down only while it is positive.
            if (attack_timer > 0)
            {
                attack_timer -= Time.deltaTime;
            }

            // Setting the timer to 0 afterwards fails both checks, so the attack lands once.
            if (attack_timer < 0)
            {
                // Every type listed here becomes Dead; a type not listed is left in its current
                // state.
                switch (target.ButtonType)
                {
                    case UI_Button.UIButtonType.Heart:
                        target.SetButtonState(UI_Button.UIButtonState.Dead);
                        break;
                    case UI_Button.UIButtonType.ReverseControl:
                        target.SetButtonState(UI_Button.UIButtonState.Dead);
                        break;
                    case UI_Button.UIButtonType.Speed:
                        target.SetButtonState(UI_Button.UIButtonState.Dead);
                        break;
                    case UI_Button.UIButtonType.Jump:
                        target.SetButtonState(UI_Button.UIButtonState.Dead);
                        break;
                    case UI_Button.UIButtonType.Pause:
                        target.SetButtonState(UI_Button.UIButtonState.Dead);
                        break;
                }
                attack_timer = 0;
            }
        }
    }


    //dissappear play dissappear anim
    public void OnCleansed()
    {
        // Stops the attack timer, so the repaired button is not set to Dead while the enemy fades.
        attack_timer = 0;
        StartCoroutine(Dying());
    }
    /// <summary>
    /// Waits for the length of the cleanse animation, then destroys the enemy.
    /// </summary>
    IEnumerator Dying()
    {
        GetComponent<Animator>().SetTrigger("Cleansed");
        // The state info is read a frame after the trigger is set, once the animator has taken the
        // transition to the cleanse animation.
        yield return null;
        yield return new WaitForSeconds(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);

        Destroy(gameObject);
    }
}
