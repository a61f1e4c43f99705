/*
 * Freezes this object's Animator while the game is paused.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class PauseAnimationLinker : MonoBehaviour
{
    void Update()
    {
        GetComponent<Animator>().speed = GameManager.Instance.GameIsPause ? 0 : 1;
    }
}
