/*
 * A Unity component for one game piece that moves to grid cells, combines and plays idle
 * animations. Move sets a target and speed, and UpdateTransform, which another object must call
 * each frame, steps the cube toward that target and advances the combine timer. Update only drives
 * idle wiggles, and only while the cube is neither moving, combining nor destroyed. Combine spins
 * the cube until its delay of scaled time has passed and then calls Kill. Reset restores every
 * flag and timer so a cube can be reused, and a state machine found among the children is cached
 * and handed state names.
 */
using UnityEngine;
using System;

public class Cube : MonoBehaviour {

	public static class CubeType {
		// a cube type of the base engine that no cube of this game has
		public const int CAKE = -1;
	}

	public const float DEFAULT_MOVE_SPEED = 2;
	public const float DEFAULT_COMBINE_DELAY = 0.5f;

	public int Type;

	public string[] RandomIdleAnimationNames;

	public float MinRandomIdleAnimInterval = 6f;
	public float MaxRandomIdleAnimInterval = 10f;

	public float ChanceOfPlayingIdleAnim = 0.2f;
	protected float timeUntilNextRandomAnimation;
	protected float combineDelay = 0;
	protected float combineTime = 0;
	
	private Vector3 moveTarget;
	private float moveSpeed;
	
	public static float CubeSpeedMultiplier = 1f;
	public static float CubeMoveSpeed = DEFAULT_MOVE_SPEED;
	public static bool ScaleCubeSpeedBasedOnDistance = true;


	public Vector3 MoveTarget {
		get {
			return moveTarget;
		}
		private set {
			moveTarget = value;
		}
	}

	public bool IsMoving {
		get;
		protected set;
	}

	public bool IsCombining {
		get;
		protected set;
	}

	public bool IsDestroyed {
		get;
		protected set;
	}

	public bool JustCombined {
		get {
			// True only between Combine and the first updateCombined call, since that call adds
			// frame time to combineTime.
			return IsCombining && !IsDestroyed && Mathf.Approximately(combineTime, 0);
		}
	}

	public virtual bool IsHidden {
		set {
			if (this.gameObject.GetComponent<Renderer>() != null) {
				this.gameObject.GetComponent<Renderer>().enabled = !value;
			}
		}
	}

	public virtual int Score {
		get {
			return 50;
		}
	}
	
	protected virtual void Start() {
	}
	
	protected virtual void Update() {
		if (!IsMoving && !IsCombining && !IsDestroyed) {
			updateRandomIdleAnim();
		}
	}
	
	private void updateRandomIdleAnim() {
		timeUntilNextRandomAnimation -= M3Time.deltaTime;
		// Once the timer runs out it is not re-armed until a roll succeeds, so every later idle
		// frame rolls again at ChanceOfPlayingIdleAnim.
		if (timeUntilNextRandomAnimation  > 0) {
			return;
		}
		float rand = UnityEngine.Random.Range(0f, 1f);
		if (rand >= ChanceOfPlayingIdleAnim) {
			return;
		}
		timeUntilNextRandomAnimation = UnityEngine.Random.Range(MinRandomIdleAnimInterval, MaxRandomIdleAnimInterval);
		if (RandomIdleAnimationNames != null && RandomIdleAnimationNames.Length > 0) {
			PlayRandomAnim(UnityEngine.Random.Range(0, RandomIdleAnimationNames.Length));
		}
	}
	
	protected virtual void PlayRandomAnim(int index) {
		CubeStateMachine csm = GetStateMachine();
		// The index is ignored here and any request becomes a wiggle on layer 1, skipped while
		// that layer shows the hint.
		if (csm != null && csm.GetCurrentState(1) != "Hint") {
			csm.ChangeState("Wiggle", 1);
		}
	}
	
	public void UpdateTransform() {
		if (IsDestroyed) {
			return;
		}
		// Movement runs before the combine step, and moveCubeToTarget does nothing once combining
		// has begun.
		moveCubeToTarget();
		updateCombined();
	}
	
	public virtual void Reset() {
		IsDestroyed = false;
		IsCombining = false;
		ResetMovement();
		IsHidden = false;
		combineDelay = 0;
		combineTime = 0;

		timeUntilNextRandomAnimation = UnityEngine.Random.Range(MinRandomIdleAnimInterval, MaxRandomIdleAnimInterval);
		
		CubeStateMachine csm = GetStateMachine();
		if (csm) {
			csm.Reset();
		}
	}
	
	public virtual void ResetMovement() {
		IsMoving = false;
		MoveTarget = this.transform.position;
	}

	protected float getCalculatedZForY(float y) {
		// Example: z 0.4 rounds to 0 and y 5 gives 0 - 0.05 = -0.05, so each row up shifts z by
		// -0.01.
		float baseZ = Mathf.Round(this.transform.position.z);
		float zOffset = -1 * y * 0.01f;
		return baseZ + zOffset;
	}
	
	public delegate void CubeMovementDelegate(Cube cube, bool isHorizontal);
	
	private bool lastMoveHorizontal;
	private bool moveImmediately;
	private CubeMovementDelegate moveFinishDelegate = null;
	public void Move(int x, int y, CubeMovementDelegate moveFinishDelegate = null, bool immediate = false) {
		moveImmediately = immediate;
		IsMoving = true;
		MoveTarget = new Vector3(x, y, getCalculatedZForY(y));
		moveSpeed = calculateMoveSpeed(MoveTarget);
		this.moveFinishDelegate = moveFinishDelegate;
		// Ties, including a zero-length move, count as vertical.
		lastMoveHorizontal = Mathf.Abs(MoveTarget.x - this.transform.position.x) >
			Mathf.Abs(MoveTarget.y - this.transform.position.y) ? true : false;
	}

	public void Move(int x, int y, float speedMultiplier, CubeMovementDelegate moveFinishDelegate = null, bool immediate = false) {
		Move(x, y, moveFinishDelegate, immediate);
		// Scales the speed that Move has just computed, so the multiplier stacks with the distance
		// scaling.
		moveSpeed *= speedMultiplier;
	}
	
	public void EndMove() {
		moveImmediately = false;
		this.transform.position = MoveTarget;
		IsMoving = false;
		// The cube is already snapped to its target and marked still when the delegate runs.
		if (moveFinishDelegate != null) {
			moveFinishDelegate.Invoke(this, lastMoveHorizontal);
		}
	}
	
	public void Combine(float delay = DEFAULT_COMBINE_DELAY) {
		IsCombining = true;
		combineDelay = delay;
		ChangeState("Combine");
	}
	
	public void Kill() {
		IsDestroyed = true;
		IsCombining = false;
		IsMoving = false;
		combineDelay = 0;
		combineTime = 0;
	}
	
	public virtual void Hint() {
	}
	
	private float calculateMoveSpeed(Vector3 target) {
		// With scaling on, distance 3 and CubeMoveSpeed 2 give speed 6, so any move takes 1 /
		// CubeMoveSpeed = 0.5 scaled seconds; distance is measured once, when Move is called.
		return ScaleCubeSpeedBasedOnDistance ? Vector3.Distance(target, this.transform.position) * CubeMoveSpeed : CubeMoveSpeed;
	}
	
	protected virtual bool updateCombineAnimation() {
		float frameTime = M3Time.deltaTime * CubeSpeedMultiplier;
		// Spins 90 degrees per scaled second; a false return makes updateCombined call Kill.
		this.transform.Rotate(Vector3.forward, frameTime * 90);
		return combineTime < combineDelay;
	}
	
	protected virtual void updateCombined() {
		if (!IsCombining) {
			return;
		}
		combineTime += M3Time.deltaTime * CubeSpeedMultiplier;
		if (!updateCombineAnimation()) {
			Kill();
		}
	}

	protected virtual void moveCubeToTarget() {
		if (!IsMoving || IsCombining) {
			return;
		}
		float travelDistance = moveSpeed * M3Time.deltaTime * CubeSpeedMultiplier;
		float currentDistance = Vector3.Distance(MoveTarget, this.transform.position);
		
		// Snapping when one frame's step would reach the target prevents overshoot and jitter.
		if (moveImmediately || currentDistance <= travelDistance) {
			EndMove();
			return;
		}

		Vector3 dir = (MoveTarget - this.transform.position);
		dir.Normalize();
		this.transform.Translate(dir * travelDistance);
	}
	
	private CubeStateMachine stateMachine = null;
	public virtual CubeStateMachine GetStateMachine() {
		// Unity's bool conversion treats a destroyed component as false, so the lookup is repeated
		// in that case too.
		if (!stateMachine) {
			stateMachine = GetComponentInChildren<CubeStateMachine>();
		}
		return stateMachine;
	}
	
	public virtual void ChangeState(string newState, int layer = 0) {
		CubeStateMachine csm = GetStateMachine();
		if (csm) {
			csm.ChangeState(newState, layer);
		}
	}
	
	public override string ToString() {
		return Type.ToString();
	}

	public virtual string ShortName() {
		// A name shorter than three characters makes Substring throw.
		return name.Substring(0, 3);
	}

	public virtual void PlayAnimation(int animation) {

	}
}
