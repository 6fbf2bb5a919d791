/*
 * Moves the object it sits on in two ways that share currPos as the resting point. With tilt
 * detection on, Update clamps the accelerometer, zeroes small readings, and eases the local
 * position part of the way toward currPos offset by the tilt. PanHorizontal tweens x by one pan
 * length over panDurationSecs while tilt is paused, then records the new resting point when the
 * tween completes. The pan length is totalPanLength split into panCount+1 parts.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ParallaxCamera : MonoBehaviour
{	
	[SerializeField] private float stationaryThreshold 		= 20f;
	[SerializeField] private float stationaryThresholdVertical 		= 40f;
	[SerializeField] private float totalPanLength	= 100f;	
	[SerializeField] private float panDurationSecs	= 4f; // The actual camera pan time
	[SerializeField] private float accelerometerThreshold	= .3f;
	[SerializeField] private bool enableTiltDetection		= false;
	
	private Vector3 startPos = Vector3.zero;
	private Vector3 currPos = Vector3.zero;
	private bool haltTiltDetection = false;
	/// <summary>
	/// Each frame the position closes one fifteenth of the remaining gap to the target, which gives
	/// exponential easing.
	/// </summary>
	private float dampeningValue = 0.06666667f;//1f / 15f; //multiplier
	private float accelTolerance = 0.03f; // Limit of Accelerometer input if it were to stay to the center
	
	private int panCount = 4;
	private float lengthPerPan;
	private Sequence panSeq;
	
	public float TotalPanLength { get { return totalPanLength; } }

	void Start () 
	{
		startPos = gameObject.transform.localPosition + Vector3.zero;
		currPos = startPos + Vector3.zero;
		SetTotalPanDivisions(panCount);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!enableTiltDetection || haltTiltDetection)
		{			
			return;
		}
		
		// X is negated and clamped to plus or minus the threshold. Z is clamped to -0.7..-0.1 and
		// then shifted by 0.35 to -0.35..0.25, so a raw reading of -0.35 means no vertical offset.
		float accelX = Mathf.Clamp(-Input.acceleration.x, accelerometerThreshold * -1f, accelerometerThreshold);
		float accelZ = Mathf.Clamp(Input.acceleration.z, -0.7f, -0.1f);
		accelZ += 0.35f;
		
		// Readings within 0.03 of zero become 0, so a nearly level device doesn't drift.
		if ((accelX > 0 && accelX < accelTolerance) || (accelX < 0 && accelX > (accelTolerance * -1)))
		{
			accelX = 0f;
		}
		
		if ((accelZ > 0 && accelZ < accelTolerance) || (accelZ < 0 && accelZ > (accelTolerance * -1)))
		{
			accelZ = 0f;
		}
		
		TiltCameraUsingAccelerometer (accelX, accelZ);
	}
	
	void OnDestroy ()
	{
		if (panSeq != null && !panSeq.isComplete)
		{
			panSeq.Pause();
			panSeq.Kill();
			panSeq = null;
		}
	}
		
	private void TiltCameraUsingAccelerometer (float accelX, float accelZ)
	{
		// For example, accelX 0.15 with threshold 0.3 gives 0.5, which puts the target at
		// currPos.x + 10 with stationaryThreshold 20. Z is divided by the same threshold, so its
		// percent spans about -1.17 to 0.83.
		float accelPercentX = accelX / accelerometerThreshold;
		float accelPercentZ = accelZ / accelerometerThreshold;
		
		float adjustAmountX = stationaryThreshold * accelPercentX;
		float adjustAmountZ = stationaryThresholdVertical * accelPercentZ;
		
		Vector3 rawPosition = new Vector3(currPos.x + adjustAmountX, currPos.y + adjustAmountZ, currPos.z); 
		Vector3 transformPos = gameObject.transform.localPosition + Vector3.zero;
		gameObject.transform.localPosition = transformPos + ((rawPosition - transformPos) * dampeningValue);
	}
	
	public void SetTotalPanDivisions (int panCount)
	{
		// Counts of -1 or lower become 1, so the divisor panCount+1 is never zero or negative.
		// With the default count of 4 and length 100, each pan moves 20.
		if (panCount+1 <= 0)
			panCount = 1;
			
		this.panCount = panCount;
		lengthPerPan = totalPanLength / (this.panCount+1);
	}
	
	[ContextMenu("PanHorizontal")]
	public void PanHorizontal (bool panRight = true)
	{
		// While a pan is running, further calls return without queuing anything.
		if (panSeq != null && !panSeq.isComplete)
			return;
			
		panSeq = new Sequence();
		
		panSeq.ApplyCallback(CallbackType.OnComplete, delegate() {
			OnPanHorizontalComplete();
		});
		
		currPos = gameObject.transform.localPosition + Vector3.zero;
		
		TweenParms parms = new TweenParms();
		
		parms.Ease(EaseType.EaseInOutQuad);
		
		
		if (panRight)
		{
			// Only x moves by one pan length; y and z return to the start, which cancels any
			// vertical tilt offset.
			parms.Prop("localPosition", new Vector3(currPos.x + lengthPerPan, startPos.y, startPos.z));
		}
		else
		{
			parms.Prop("localPosition", new Vector3(currPos.x - lengthPerPan, startPos.y, startPos.z));
		}
		
		panSeq.Append(HOTween.To (gameObject.transform, panDurationSecs, parms));
		panSeq.Play();
		
		// Tilt is paused during the pan so Update and the tween don't both drive localPosition;
		// OnPanHorizontalComplete resumes it.
		if (enableTiltDetection)
			haltTiltDetection = true;
	}
	
	private void OnPanHorizontalComplete ()
	{
		if (enableTiltDetection)
			haltTiltDetection = false;
		
		// The pan's end point becomes the resting point that later tilt offsets are measured from.
		currPos = gameObject.transform.localPosition + Vector3.zero;
	}
}
