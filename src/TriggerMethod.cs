/*
 * JSON-serializable reference to a method by its game object, component and method names.
 */
using System;
using UnityEngine;
using JsonFx.Json;

[Serializable]
[JsonName("TriggerMethod")]
public class TriggerMethod
{
	public string GameObjectName = string.Empty;
	public string ComponentName = string.Empty;
	public string MethodName = string.Empty;
}
