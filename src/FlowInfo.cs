using System;
using UnityEngine;

/// <summary>
/// What a FlowTile shows for one flow direction: the reveal mask texture, and the particle
/// animation with the rotation it is played at.
/// </summary>
[Serializable]
public class FlowInfo
{
	public FLOW_DIRECTION FlowDirection;
	public Texture FlowTexture;
	public Animation FlowParticleAnimation;
	public Vector3 FlowParticleRotation;
}
