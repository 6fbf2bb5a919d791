/*
 * Drives a particle system through a timed sequence started by Setup: wait startDelay, emit a
 * fixed burst at startSize, wait attractTimeDelay, pause the system, then pull every particle
 * toward a target each frame. When all particles are close enough, it invokes the callback once,
 * then waits particleDestroyDelay, clears the particles and goes idle. The shared timer is reset
 * at each state change, so each delay counts from the previous step.
 */
using UnityEngine;


public class ParticleAttractor : MonoBehaviour {
	private int particleCount = 0;

	[SerializeField] private float startSize;
	[SerializeField] private float endSize;
	[SerializeField] private float startDelay;
	[SerializeField] private float attractTimeDelay;
	[SerializeField] private float attractSpeed;
	[SerializeField] private float particleAttractInterval;
	[SerializeField] private float particleDestroyDelay;
	[SerializeField] private Transform targetAttractor;
	[SerializeField] private string attractorObjectTag;

	private bool clearParticles;

	private System.Action onAttractEnded;

	private ParticleSystem particleSystem;
	private ParticleSystem.Particle[] particleList;
	private float maxDistance;
	private float minDistance;

	//control state
	private AttractorState attractorState;

	//timer
	private float timer;
	private float particleDestroyTimer;

	//index to keep track of particle shown
	private int particleIndex;

	void Awake(){
		particleSystem = GetComponent<ParticleSystem>();
	}

	void Update (){
		if (clearParticles){
			DestroyAllParticles();
			clearParticles = false;
		}


		switch (attractorState){
			case AttractorState.CREATE_PARTICLE:
				timer += Time.deltaTime;
				if (timer > startDelay){
					CreateParticle();
					ChangeState(AttractorState.ATTRACT_DELAY);
					timer = 0.0f;
				}
			break;

			case AttractorState.ATTRACT_DELAY:
				timer += Time.deltaTime;
				if (timer > attractTimeDelay){
					// Pausing stops the system's own simulation, so positions written by
					// AttractParticles are not moved or aged further by it.
					particleSystem.Pause();
					ChangeState(AttractorState.ATTRACT_PARTICLE);
					timer = 0.0f;
				}
			break;

			case AttractorState.ATTRACT_PARTICLE:
				AttractParticles();
			break;
			case AttractorState.FINISH:
				particleDestroyTimer += Time.deltaTime;
				if (particleDestroyTimer > particleDestroyDelay){
					ChangeState(AttractorState.NONE);
					particleDestroyTimer = 0.0f;
					DestroyAllParticles();
				}
			break;
		}


	}
	public void Setup(int particleCount, Transform transformTarget, System.Action onAttractEnded){
		DestroyAllParticles();
		this.particleCount = particleCount;
		this.onAttractEnded = onAttractEnded;
		targetAttractor = transformTarget;

		if (targetAttractor == null){
			// Falls back to the first object found with the configured tag when no target is
			// passed.
			targetAttractor = GameObject.FindGameObjectWithTag(attractorObjectTag).transform;
		}
		maxDistance = Vector2.Distance(transform.position, targetAttractor.position);
		timer = 0.0f;
		ChangeState(AttractorState.CREATE_PARTICLE);
	}
	void ChangeState(AttractorState state){
		attractorState = state;
	}

	void CreateParticle(){
		particleSystem.Emit(particleCount);

		particleList = new ParticleSystem.Particle[particleSystem.particleCount];
		particleSystem.GetParticles(particleList);

		for (int i = 0; i < particleList.Length; i++){
			particleList[i].size = startSize;
		}

		particleSystem.SetParticles(particleList, particleList.Length);

	}

	void AttractParticles(){
		if (particleIndex < particleCount){
			timer += Time.deltaTime;
			
			if (timer > particleAttractInterval){
				particleIndex++;
				timer = 0;
			}
		}

		particleList = new ParticleSystem.Particle[particleSystem.particleCount];
		particleSystem.GetParticles(particleList);

		bool isAttracted = true;

		for (int i = 0; i < particleList.Length; i++){
			float dist = Vector2.Distance(particleList[i].position, targetAttractor.position);
			// Dividing by the distance makes each step move about attractSpeed * deltaTime world
			// units: at distance 2, speed 4 and 0.02 s, t is 0.04 and the particle moves 0.08.
			// Once the gap is smaller than one step, t clamps to 1 and the particle lands on the
			// target.
			float t = Time.deltaTime * attractSpeed / dist;

			t = Mathf.Clamp01(t);

			particleList[i].position = Vector3.Lerp(particleList[i].position, targetAttractor.position, t);
			// Size follows the per-frame t rather than overall progress, so it stays near
			// startSize while far away and reaches endSize only on the snapping frame.
			particleList[i].size = Mathf.Lerp(startSize, endSize, t);

			// Distance is measured before this frame's move, so completion is seen one frame after
			// every particle is within 0.2 units; with no particles the check passes at once.
			if (dist >= 0.2f){
				isAttracted = false;
			}
		}

		if (isAttracted){
			onAttractEnded();
			ChangeState(AttractorState.FINISH);
		}
		particleSystem.SetParticles(particleList, particleList.Length);
	}

	void DestroyAllParticles(){
		particleSystem.Clear();
	}
}
