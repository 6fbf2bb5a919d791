/*
 * Restarts a praise animation and runs caller actions as it progresses: Play stores them, the
 * start and end callbacks each run theirs once, and DisableSelf hides the parent container before
 * running the disable action.
 */
using UnityEngine;
using System;

public class Commendation : MonoBehaviour {
	#region Variables
	[SerializeField]
	GameObject parentContainer;

	// Used to controll animation
	[SerializeField]
	Animation animationObj;
	[SerializeField]
	CommendationManager.CommendationType commType;
	
	// Delegate fields 
	protected Action onStartAnimCB = null;
	
	protected Action onEndAnimCB = null;
	
	protected Action onDisableCB = null;

	public CommendationManager.CommendationType CommType {
		get {
			return commType;
		}
	}
	public GameObject ParentContainer {
		get {
			return parentContainer;
		}
	}

	#endregion

	#region Methods
	virtual protected void Start() {
	}

    // Play Animation
	virtual public void Play(Action startFunc = null, Action endFunc = null, Action disableFunc = null) {
		// Start and end actions reset on every Play; the disable action changes only when one is
		// given, so an earlier one stays.
		onStartAnimCB = null;

		onEndAnimCB = null;

		if (startFunc != null) {
			onStartAnimCB = startFunc;
		}

		if (endFunc != null) {
			onEndAnimCB = endFunc;
		}

		if(disableFunc != null){
			onDisableCB = disableFunc;
		}
		// Stopping first makes a running animation restart from its beginning.
		animationObj.Stop();
		animationObj.Play();
	}

	virtual public void StartAnimCallback()
	{
		if (onStartAnimCB != null) {
			onStartAnimCB();
		}
		onStartAnimCB = null;
	}

	virtual public void EndAnimCallback()
	{
		if (onEndAnimCB != null) {
			onEndAnimCB();
		}
		onEndAnimCB = null;
	}

	public void DisableSelf(){
		parentContainer.SetActive(false);
		if (onDisableCB != null){
			onDisableCB();
		}
	}
	#endregion
}
