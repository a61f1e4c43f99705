/*
 * Keeps a static handle to the scene's director, set in Awake and cleared in OnDestroy, and polls
 * input and one animator every frame. Escape quits in any scene. In the start and end scenes it
 * waits for layer 0 of the observed animator to reach the Finished state, then hides that
 * animator's object and loads the level scene asynchronously. LoadEndScene schedules the end scene
 * through a coroutine after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneDirector : MonoBehaviour
{
    public static SceneDirector Instance;
    /// <summary>
    /// These values are cast to int and passed to LoadSceneAsync, so they must match build indices:
    /// start 0, level 1, end 2.
    /// </summary>
    public enum SceneIndex { start, level, end };
    public SceneIndex CurrentScene;
    /// <summary>
    /// Must be assigned in the start and end scenes, because Update reads its state every frame
    /// there.
    /// </summary>
    public Animator ObservedAnimator;
    void Awake()
    {
        Instance = this;
    }
    void OnDestroy()
    {
        Instance = null;
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        if (CurrentScene == SceneIndex.start || CurrentScene == SceneIndex.end)
        {
            //if can not see Logo, Load Hub
            if (ObservedAnimator.GetCurrentAnimatorStateInfo(0).IsName("Finished"))
            {
                // Both cases hide the animator object and load level (index 1), so the end scene
                // also leads back to level.
                switch (CurrentScene)
                {
                    case SceneIndex.start:
                        {
                            ObservedAnimator.gameObject.SetActive(false);
                            SceneManager.LoadSceneAsync((int)SceneIndex.level);
                            break;
                        }
                    case SceneIndex.end:
                        {
                            ObservedAnimator.gameObject.SetActive(false);
                            SceneManager.LoadSceneAsync((int)SceneIndex.level);
                            break;
                        }

                }
            }
            //if first time press Space, run animation
            else if (CurrentScene == SceneDirector.SceneIndex.start && Input.GetKeyDown(KeyCode.Space))
            {
                // Space only counts while layer 0 is not yet Finished, since the Finished branch
                // is checked first.
                ObservedAnimator.SetTrigger("Start");
                //play music effect
                if(GetComponent<AudioSource>() != null)
                {
                    GetComponent<AudioSource>().Play();
                }
            }
        }
    }
    /// <summary>
    /// For example, LoadEndScene(2.5f) loads the end scene about 2.5 scaled seconds later, so a
    /// time scale of 0 holds it back.
    /// </summary>
    public void LoadEndScene(float countdowntimer)
    {
        StartCoroutine(LoadEndSceneBegin(countdowntimer));
    }
    IEnumerator LoadEndSceneBegin(float countdowntimer)
    {
        yield return new WaitForSeconds(countdowntimer);
        SceneManager.LoadSceneAsync((int)SceneIndex.end);
    }
}
