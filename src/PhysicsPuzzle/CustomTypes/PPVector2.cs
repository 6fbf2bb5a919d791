/*
 * JSON-serializable x/y pair, named "Vector2" for JsonFx, that converts to and from Unity's
 * Vector2.
 */
using UnityEngine;

namespace PhysicsPuzzle.CustomTypes
{
	[System.Serializable]
	[JsonFx.Json.JsonName( "Vector2") ]
	public class PPVector2
	{
		public float x;
		public float y;

		public PPVector2(){}
		public PPVector2(float x , float y)
		{
			this.x = x;
			this.y = y;
		}
		public Vector2 GetVector2()
		{
			return new Vector2(x,y);
		}

		public void SetVector2(Vector2 vec2)
		{
			x = vec2.x;
			y = vec2.y;
		}
	}
}
