/*
 * Player marker on the map. A looping HOTween sequence bobs the profile picture up and back.
 * AnimateToNextMarker tweens the marker to a target position; outside the tutorial the UI camera
 * follows it, and a callback runs when the move ends. The profile picture comes from the social
 * account when the player is logged in, otherwise the default texture is used. OnDestroy kills
 * both sequences and cancels any pending Invoke retries.
 */
using UnityEngine;
using UnityEngine.UI;

using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PlayerIndicator : MonoBehaviour {
	
    [SerializeField]
    private Camera upperUICamera;
    [SerializeField]
    private GameObject parentProfilePic;
    [SerializeField]
    private RawImage profilePic;
    [SerializeField]
    private Texture defaultPic;

    /// <summary>
    /// Z position given to the camera while it follows the marker, so only x and y track the
    /// marker.
    /// </summary>
    [SerializeField]
    private float cameraZ = -300.0f;

	private GameObject mainContainer;
	private Vector3 iconStartPos;
	
	Sequence bobAnimSeq;
	Sequence moveSeq;
	
	// Use this for initialization
	void Awake()
	{
		mainContainer = gameObject;
	}
	
	void Start()
	{
		mainContainer = gameObject;
        StartBobAnimation();
	}
	
	void OnDestroy()
	{
        if (bobAnimSeq != null)
        {
            bobAnimSeq.Kill();
            bobAnimSeq = null;
        }
        if (moveSeq != null)
        {
            moveSeq.Kill();
            moveSeq = null;
        }
        CancelInvoke();
	}
	
	void StartBobAnimation()
	{
        if (bobAnimSeq != null)
        {
            bobAnimSeq.Kill();
        }

		bobAnimSeq = new Sequence();
		// A loop count of -1 repeats the bob indefinitely.
		bobAnimSeq.loops = -1;
		
		TweenParms tweenParms = new TweenParms();
        // Both targets are captured from the current localPosition when this runs. The bob goes up
        // 1 unit over 0.5 s and back over 1 s, for example from y 10 to 11 and back to 10.
        tweenParms.Prop("localPosition", parentProfilePic.transform.localPosition + new Vector3(0.0f, 1.0f, 0.0f) );
		tweenParms.Ease(EaseType.EaseOutCubic);
		bobAnimSeq.Append(HOTween.To(parentProfilePic.transform , 0.5f, tweenParms));
		
		tweenParms = new TweenParms();
        tweenParms.Prop("localPosition", parentProfilePic.transform.localPosition );
        tweenParms.Ease(EaseType.EaseOutCubic);
		bobAnimSeq.Append(HOTween.To(parentProfilePic.transform, 1.0f, tweenParms));

		
		bobAnimSeq.Play();
	}
	
	public void AnimateToNextMarker( Vector3 targetPos, System.Action moveFinishedCallback)
	{
		
		moveSeq = new Sequence();
		
		moveSeq.ApplyCallback(CallbackType.OnUpdate, delegate
		{
            if (TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial)
            {
				if( upperUICamera != null )
				{
					// Copies the marker's world position and replaces only its z with cameraZ
					// before moving the camera there.
					Vector3 tempPos = mainContainer.transform.position;
                    tempPos.z = cameraZ;
					upperUICamera.transform.position = tempPos;
				}
			}
		});

		moveSeq.ApplyCallback(CallbackType.OnComplete, delegate
		{
			if(moveFinishedCallback != null)
				moveFinishedCallback();
		});
		
		TweenParms tweenParms = new TweenParms();
		tweenParms.Prop("localPosition", targetPos );
		tweenParms.Ease(EaseType.EaseOutCubic);
		// The tween is inserted at 1.0 s, so the marker waits one second, moves for one second,
		// and OnComplete fires after about 2 s.
		moveSeq.Insert(1.0f, HOTween.To(mainContainer.transform, 1.0f, tweenParms));
		
		moveSeq.Play();	
		
	}

	public void UpdateProfilePic()
	{
        // When logged in, the manager loads the picture into profilePic; otherwise the default
        // texture is used.
        if (PPLSDK.IsLoggedIn)
        {
            DCProfilePicManager.GetInstance().LoadProfilePicture(PPLSDK.SocialUserId, profilePic, null);
        }
        else
        {
            profilePic.texture = defaultPic;
            return;
        }
	}

    /// <summary>
    /// Retries itself by method name every 3 seconds until LoadPicture returns a texture. Renaming
    /// the method would break the Invoke, and OnDestroy's CancelInvoke stops pending retries.
    /// </summary>
    private void RefreshProfilePic()
    {
        Debug.Log("Refreshing Player Indicator Pic!");
        bool needRefresh = false;

        Texture facebookPicture = UserProfilePicManager.LoadPicture(PPLSDK.SocialUserId + ".jpg"); ;
        
        if (facebookPicture == null)
        {
            needRefresh = true;
        }
        else
        {
            profilePic.texture = facebookPicture;
        }

        if (needRefresh)
        {
            Invoke("RefreshProfilePic", 3.0f);
        }
    }
	
}
