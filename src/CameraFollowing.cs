/*
 * Keeps the camera within a set horizontal distance of the player and runs a repeating shake.
 * FixedUpdate, while isMoving is true, eases the camera toward a point MaxDistanceFromCamera from
 * the player whenever the gap grows past that limit. Shake is a coroutine that jitters the camera
 * around the player in bursts of shakeDuration, spaced intervalDuration apart. It clears isShaking
 * after totalNumShakes bursts, and callers poll that flag to learn when it is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFollowing : MonoBehaviour
{
    public GameObject player;
    private float delta;
    private bool check;

    public float MaxDistanceFromCamera = 3.2f;

    public float shakeDuration = 1.0f;
    public float magnitude = 0.3f;
    public float intervalDuration = 3.0f;
    public int totalNumShakes = 5;

    public bool isMoving = true;
    Vector3 velocity = Vector3.zero;
    public float smoothSpeed = 0.125f;
    void FixedUpdate()
    {

        if (isMoving)
        {
            //camera follwoing player in delta
            Vector3 camPos = transform.position;
            delta = Mathf.Abs(player.transform.position.x - transform.position.x);
            if (delta > MaxDistanceFromCamera)
            {
                // The target x sits exactly MaxDistanceFromCamera from the player, on the camera's
                // side: player at 10, camera at 5, limit 3.2 gives sign +1 and a target x of 6.8.
                camPos.x = player.transform.position.x - Mathf.Sign(player.transform.position.x - transform.position.x) * MaxDistanceFromCamera;
                // With smoothSpeed 0.125 the camera covers an eighth of the remaining gap per
                // physics step, so from 5 toward 6.8 it moves to 5.225.
                Vector3 smoothedPosition = Vector3.Lerp(transform.position, camPos, smoothSpeed);
                transform.position = smoothedPosition;
            }
        }
    }

    public bool isShaking = false;

    public IEnumerator Shake()
    {
        isShaking = true;

        bool firstShake = true;
        int numShakes = 0;
        float currInterval = 0f;
        while (numShakes < totalNumShakes)
        {
            currInterval += Time.deltaTime;

            Vector3 originalPos = transform.position;
            Vector3 _distToPlayer = player.transform.position - transform.position;
            // With z zeroed, the shaken camera's z becomes the player's z plus the -1 added below.
            _distToPlayer = new Vector3(_distToPlayer.x, _distToPlayer.y, 0);
            float timeElapsed = 0.0f;



            if (firstShake)
            {
                // Forcing the interval to full makes the first burst start at once instead of
                // waiting.
                currInterval = intervalDuration;

                firstShake = false;
            }

            // Later bursts wait until currInterval, which grows by one frame's time per outer
            // pass, reaches intervalDuration.
            while (timeElapsed < shakeDuration && currInterval >= intervalDuration)
            {

                float xAmount = Random.Range(-1f, 1f) * magnitude;
                float yAmount = Random.Range(-1f, 1f) * magnitude;

                // Each axis is offset by up to plus or minus magnitude around the camera's offset
                // from the player, so the shake follows a moving player.
                transform.position = player.transform.position - _distToPlayer + new Vector3(xAmount, yAmount, -1f);

                timeElapsed += Time.deltaTime;

                if (timeElapsed >= shakeDuration)
                {
                    transform.localPosition = originalPos;
                    numShakes++;
                    currInterval = 0f;

                }
                yield return null;
            }

            yield return null;
        }

        isShaking = false;
    }

}
