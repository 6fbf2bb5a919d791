/*
 * Fills this tile and a paired open tile by tweening the _AnimTime shader value on both materials
 * from 0 to 1. The gradient mask and particle for each direction come from flowInfo. Flow delays
 * each tile by its depth so a chain fills one after another, and on completion writes 3 to
 * _AnimTime and calls the supplied callback. A backup timer lets Update force that final state and
 * hide the particle.
 */
using UnityEngine;
using Holoville.HOTween;

public class FlowTile : MonoBehaviour {
	
	[SerializeField]
	private Material revealMaterial;
	
	[SerializeField]
	private FlowInfo[] flowInfo;
	
	[SerializeField]
	private float flowSpeed;
	
	public float FlowSpeed {
		get { return flowSpeed; }
	}
	
	/// <summary>
	/// HOTween writes this field by name, and UpdateAnimTime copies it into both materials.
	/// </summary>
	public float animTime = 0;
	
	public delegate void OnFlowComplete();
	
	private OnFlowComplete callback;
	
	private Animation currPartFlow;
	
	GameObject openTile;
	
	public void Flow(FLOW_DIRECTION direction, int depth, OnFlowComplete onCompleteCallback, GameObject openTile)
	{
		//Depth is how many tiles it is from the starting one.
		float brightRange = renderer.material.GetFloat("_BrightRange");
		
		// Each step of depth adds flowSpeed minus the shader's bright range, so neighbouring tiles
		// overlap. With flowSpeed 1, range 0.25 and depth 2, the delay is 1.5 s.
		float tweenDelay = depth * (flowSpeed-brightRange);
		
		this.openTile = openTile;
		PlayFlowMask(direction, tweenDelay, onCompleteCallback);
		PlayFlowParticle(direction, tweenDelay);
	}
	
	// Plays the _AnimMask fill animation
	private void PlayFlowMask(FLOW_DIRECTION direction, float delay, OnFlowComplete onCompleteCallback)
	{
		SpriteRenderer rend = GetComponent<SpriteRenderer>();
		// Without a SpriteRenderer no fill tween or callback runs, though the particle is still
		// scheduled.
		if (rend == null) {
			if(!DiggyCubesGameScene.DISABLE_LOGS)
			{
				Debug.LogWarning("NO RENDERER FOUND IN FLOW TILE!");
			}
			return;
		}
		
		rend.enabled = true;
		Texture gradientMask = GetGradientMask(direction);
		
		renderer.material.SetTexture("_AnimMask", gradientMask);
		openTile.renderer.material.SetTexture("_AnimMask", gradientMask);
		
		renderer.material.SetFloat("_AnimTime", 0);
		openTile.renderer.material.SetFloat("_AnimTime", 0);
		
		animTime = 0;
		
		callback = onCompleteCallback;
		
		Sequence tempSequence = new Sequence ();
		tempSequence.ApplyCallback(CallbackType.OnComplete, OnFlowCompleteCallback);
		
		TweenParms prms = new TweenParms ();
		prms.Prop ("animTime", 1f).Ease (EaseType.Linear).OnUpdate(UpdateAnimTime);
		tempSequence.Insert (delay, HOTween.To (this, flowSpeed, prms));
		
		tempSequence.Play ();
		
		// Timer to verify that everything is fine
		APLHOTweenTimer tempTimer = new APLHOTweenTimer ();
		// The backup fires 25% after the expected end: delay 1.5 and flowSpeed 1 give 3.125 s.
		tempTimer.Start ((delay + flowSpeed) * 1.25f, delegate() {
			recheckFlowCompletion = true;
		});
	}
	
	private bool recheckFlowCompletion;
	private void Update ()
	{
		if (recheckFlowCompletion == true)
		{
			if(currPartFlow != null && currPartFlow.transform.parent.gameObject.activeInHierarchy)
			{
				currPartFlow.transform.parent.gameObject.SetActive(false);
			}
			
			
			renderer.material.SetFloat("_AnimTime", 3);
			openTile.renderer.material.SetFloat("_AnimTime", 3);
			
			recheckFlowCompletion = false;
		}
	}
	
	/// <summary>
	/// The first entry matching the direction wins; otherwise the reveal material's own mask is
	/// used.
	/// </summary>
	private Texture GetGradientMask(FLOW_DIRECTION direction)
	{
		for (int i = 0; i < flowInfo.Length; i++)
		{
			if (flowInfo[i].FlowDirection == direction)
				return flowInfo[i].FlowTexture;
		}
		
		return revealMaterial.GetTexture("_AnimMask");
	}
	
	private void UpdateAnimTime ()
	{
		renderer.material.SetFloat("_AnimTime", animTime);
		openTile.renderer.material.SetFloat("_AnimTime", animTime);
	}
	
	private void OnFlowCompleteCallback ()
	{
		// Writes the final value 3, outside the tween's 0 to 1 range, to both materials. It then
		// stops and hides the particle and runs the stored callback.
		renderer.material.SetFloat("_AnimTime", 3);
		openTile.renderer.material.SetFloat("_AnimTime", 3);
		
		if(currPartFlow != null)
		{
			currPartFlow.Stop();
			currPartFlow.transform.parent.gameObject.SetActive(false);
		}
		
		if (callback != null)
			callback();
	}
	
	private void PlayFlowParticle(FLOW_DIRECTION direction, float delay)
	{
		//Find the right particle
		currPartFlow = null;
		for (int i = 0; i < flowInfo.Length; i++)
		{
			if (flowInfo[i].FlowDirection == direction)
			{
				currPartFlow = flowInfo[i].FlowParticleAnimation;
				currPartFlow.transform.parent.localRotation = Quaternion.Euler(flowInfo[i].FlowParticleRotation);
				break;
			}
		}
		
		if(currPartFlow == null)
			return;
		
		// Using timer vs using Hotween since i know its smaller and will be re-used
		APLHOTweenTimer partDelay = new APLHOTweenTimer ();
		partDelay.Start (delay, delegate()
		                 {
			currPartFlow.transform.parent.gameObject.SetActive(true);
			currPartFlow.Play ();
		});
	}
	
	/// <summary>
	/// Resets only this tile's material and animTime and cancels any pending recheck; the open
	/// tile's material is left as it is.
	/// </summary>
	public void ResetFlowTile()
	{
		recheckFlowCompletion = false;
		
		renderer.material.SetFloat("_AnimTime", 0);
		animTime = 0;
	}
	
}
