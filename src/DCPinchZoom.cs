/*
 * Drives the zoom of every listed camera, either from a two-finger pinch or from a scripted
 * zoom-out-then-in that tweens size and position with HOTween. Tweens from the scripted zoom are
 * kept in zoomTweeners so that a tap or release can finish them at once. While no scripted zoom
 * runs, pinching may go up to 1.5 units past either size limit. Once fewer than two fingers
 * remain, each camera eases back inside the limits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;

public class DCPinchZoom : MonoBehaviour {
    [SerializeField]
    List<Camera> affectedCameras;

    [SerializeField]
    float maxOrthoSize = 8f;
    [SerializeField]
    float smallestOrthoSize = 5f;

    [SerializeField]
    float autoZoomMaxValue = 11f;
    [SerializeField]
    float autoZoomDuration = 3f;
    [SerializeField]
    float autoZoomDelay = 2.25f;
    public float orthoZoomSpeed = 0.006f;
    private float previousDistance;
    private List<Tweener> zoomTweeners;

    void Start() {
        zoomTweeners = new List<Tweener>();
    }

    public void ZoomOutToZoomIn(Vector3 targetPosition, Action callback) {
        Vector3 cameraPos = affectedCameras[0].transform.position;
        cameraPos.x = cameraPos.y = 0f;
        affectedCameras[0].transform.position = cameraPos;
        foreach(Camera cam in affectedCameras) {
            cam.orthographicSize = autoZoomMaxValue;
        }

        // The first camera is snapped to x = 0, y = 0 and all cameras jump to autoZoomMaxValue
        // right away. The tweens back in start only after autoZoomDelay.
        StartCoroutine(DelayedZooming(targetPosition, callback));
    }

    private IEnumerator DelayedZooming(Vector3 targetPosition, Action callback) {
        yield return new WaitForSeconds(autoZoomDelay);
        // Replacing the list drops any tweens from an earlier call, so input no longer finishes
        // those.
        zoomTweeners = new List<Tweener>();
        foreach (Camera cam in affectedCameras) {
            TweenParms parms = new TweenParms();
            parms.Prop("orthographicSize", smallestOrthoSize);
            parms.Ease(EaseType.Linear);
            zoomTweeners.Add(HOTween.To(cam, autoZoomDuration, parms));
        }

        // Keeping the camera's own z means only x and y move, so its depth in front of the board
        // stays the same.
        targetPosition.z = affectedCameras[0].transform.position.z;
        TweenParms posParms = new TweenParms();
        posParms.Prop("position", targetPosition);
        posParms.Ease(EaseType.Linear);
        // The callback is tied to the position tween only. All tweens share autoZoomDuration and a
        // linear ease, so the size tweens finish at the same time.
        posParms.OnComplete(() => {
            if(callback != null) {
                callback();
            }
        });
        zoomTweeners.Add(HOTween.To(affectedCameras[0].transform, autoZoomDuration, posParms));
    }

    // Update is called once per frame
    void Update() {

        // While the adventure map reports a zoom, pinching is off. A release completes and then
        // kills every stored tween, so the camera jumps to its final size and position and the
        // callback still fires.
        if(AdventureMapController.GetInstance().IsZooming) {
            if(zoomTweeners != null) {
                bool inputReleased = GetInputReleased();
                if(inputReleased) {
                    foreach(Tweener tween in zoomTweeners) {
                        tween.Complete();
                        tween.Kill();
                    }
                    zoomTweeners.Clear();
                }
            }
            return;
        }

        // If there are two touches on the device...
        if (Input.touchCount == 2) {
            // Store both touches.
            var touchZero = Input.GetTouch(0);
            var touchOne = Input.GetTouch(1);
            // Find the position in the previous frame of each touch.
            var touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            var touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
            // Find the magnitude of the vector (the distance) between the touches in each frame.
            var prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            var touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            var deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            for(int i=0; i<affectedCameras.Count; i++) {
                if (affectedCameras[i].isOrthoGraphic) {
                    // Fingers moving apart make deltaMagnitudeDiff negative, which shrinks the
                    // size and zooms in. For example, going from 200 to 220 px gives -20; at a
                    // deltaTime of 0.016 the size drops by 0.32. With the defaults, the clamp
                    // keeps it between 3.5 and 9.5.
                    affectedCameras[i].orthographicSize += (deltaMagnitudeDiff * Time.deltaTime);
                    affectedCameras[i].orthographicSize = Mathf.Clamp(affectedCameras[i].orthographicSize, smallestOrthoSize - 1.5f, maxOrthoSize + 1.5f);
                }
            }

        }
        // With fewer than two touches, any size outside 5 to 8 gets a 0.25 s EaseOutBack tween
        // back to the nearest limit.
        if(Input.touches.Length < 2) {
            for(int i=0; i<affectedCameras.Count; i++) { 
                if (affectedCameras[i].orthographicSize < smallestOrthoSize) {
                    HOTween.To(affectedCameras[i], 0.25f, new TweenParms().Prop("orthographicSize", smallestOrthoSize).Ease(EaseType.EaseOutBack));
                }
                if (affectedCameras[i].orthographicSize > maxOrthoSize) {
                    HOTween.To(affectedCameras[i], 0.25f, new TweenParms().Prop("orthographicSize", maxOrthoSize).Ease(EaseType.EaseOutBack));
                }
            }
        }
    }

    /// <summary>
    /// The editor uses the left mouse button. On a device only the first touch counts, and with no
    /// touches this returns false.
    /// </summary>
    private bool GetInputReleased() {
        if (Application.isEditor) {
            return Input.GetMouseButtonUp(0);
        } else {
            if(Input.touches.Length == 0) {
                return false;
            }
            return Input.touches[0].phase == TouchPhase.Ended;
        }
    }

    /// <summary>
    /// Killing the tweens keeps HOTween from driving cameras after this component is gone.
    /// </summary>
    void OnDestroy() {
        if(zoomTweeners != null) {
            foreach(Tweener tween in zoomTweeners) {
                tween.Kill();
            }
            zoomTweeners.Clear();
        }
    }
}
