/*
 * Extends the praise effect with a rock animation and a sparkle particle effect, each started by
 * its own public method.
 */
using UnityEngine;

public class CustomExtraMovesCommendation : Commendation {
	#region Variables
	[SerializeField]
	Animation rockAnimObj;

	[SerializeField]
	ParticleSystem partSparkle;

	#endregion

	#region Methods
	protected override void Start() {
		base.Start();
	}

	public void OnPlayRockAnimation() {
		rockAnimObj.Play();
	}

	public void OnPlaySparkleAnimation() {
		partSparkle.Play();
	}
	#endregion
}
