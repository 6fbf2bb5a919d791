/*
 * Marker attribute for a field. It makes both converters serialize an object field whole under one
 * key instead of recursing into its members.
 */
using System;

namespace NorneRel.Data
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class ForceParse : System.Attribute
	{
		public ForceParse()
		{
			
		}
	}
}
