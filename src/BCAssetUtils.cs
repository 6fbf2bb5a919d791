/*
 * Static helpers used across the game: array copies that add, remove or swap elements, loaders
 * that list files or assets in a folder under the project's data path, layer and sorting-order
 * changes applied to a whole object hierarchy, and HOTween scale animations. Every method is
 * static and keeps no state between calls.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class BCAssetUtils
{
	public const string PATH_DELIM = "/";

	//////////////////////////
	// Array Ops 
	//////////////////////////
	
	public static T[] AddToArray<T>(T[] array, T toInsert, int index = -1)
	{	
		// Returns the input untouched when a null would be inserted into an array of a
		// NullCheckable type, or when index is past the end; index may equal Length, which inserts
		// at the end just like the default of -1.
		if ((typeof(NullCheckable).IsAssignableFrom(typeof(T)) && toInsert == null) || 
		    (array != null && index > array.Length)) 
		{ 
			return array;	
		}
		
		// A null array becomes a one-element array holding toInsert, whatever index was given.
		if (array == null)
		{
			array = new T[1];
			array[0] = toInsert;
			return array;	
		}
		
		List<T> list = new List<T>(array);
		
		if (index == -1) {
			list.Add(toInsert);	
		}
		else {
			list.Insert(index, toInsert);
		}
		// The result is a new array one longer than the input; the caller must use the returned
		// array because the passed one is left as it was.
		array = list.ToArray();
		list.Clear();
		list = null;
		
		return array;	
	}

	public static T[] RemoveFromArray<T>(T[] array, int toRemove)
	{
		// An out-of-range index or a null array returns the input unchanged; otherwise a new,
		// shorter array is returned, so removing index 1 from [a, b, c] yields [a, c].
		if (array == null || toRemove < 0 || toRemove >= array.Length) 
		{
			return array;	
		}
		
		List<T> list = new List<T>(array);
		list.RemoveAt(toRemove);
		
		array = list.ToArray();
		list.Clear();
		list = null;
		
		return array;	
	}

	public static T[] SwapArrayComponents<T>(T[] array, int from, int to)
	{
		if (array == null || from < 0 || to < 0 || from >= array.Length 
		    || to >= array.Length || from == to) 
		{
			return array;	
		}
		
		// Unlike the other array helpers, this swaps in place, so the returned array is the same
		// instance that was passed in.
		T buffer = array[from];
		array[from] = array[to];
		array[to] = buffer;
		
		return array;
	}

	public static T[] GetAssetsAtPath<T>(string path)
	{
		ArrayList assetList = new ArrayList();
		
		string delim = "/";
		// path is relative to Application.dataPath, for example "Prefabs/Boards"; only files
		// directly in that folder are listed, not those in subfolders.
		string[] filePaths = Directory.GetFiles(Application.dataPath + delim + path);
		
		foreach (string filePath in filePaths)
		{
			int index = filePath.LastIndexOf(delim);
			string localPath = "Assets/" + path;
			if (index > 0) {
				// Substring keeps the leading slash, so a file ending "/Prefabs/Boards/b1.prefab"
				// becomes "Assets/Prefabs/Boards/b1.prefab" for the load call.
				localPath += filePath.Substring(index);
			}
			
			UnityEngine.Object t = Resources.LoadAssetAtPath(localPath, typeof(T));
			
			// Files that do not load as type T are skipped, so the result can be shorter than the
			// file count.
			if (t != null) {
				assetList.Add(t);
			}
		}
		
		T[] assets = new T[assetList.Count];
		
        for (int i = 0; i < assetList.Count; i++)
        {
            assets[i] = (T)assetList[i];
        }
		
		return assets;
	}
	
	public static string[] GetAssetFileNamesAtPath(string path, bool includeExt = true)
	{
		ArrayList files = new ArrayList();
		
		string delim = "/";
		string[] filePaths = Directory.GetFiles(Application.dataPath 
		                                        + delim + path);
		
		foreach (string filePath in filePaths)
		{
			int index = filePath.LastIndexOf(delim);
			string localPath = string.Empty;
			// Paths containing ".meta" are left out; for the rest, only the name after the last
			// slash is kept.
			if (index > 0 && !filePath.Contains(".meta")) {
				localPath = filePath.Substring(index+1);
				if (!includeExt) { 
					// Only the text from the last dot onward is removed, so "level.1.json" becomes
					// "level.1"; a name with no dot is kept whole.
					int extIndex = localPath.LastIndexOf(".");
					if (extIndex >= 0)
						localPath = localPath.Remove(extIndex, 
						                             localPath.Length-extIndex);
				}
				files.Add(localPath);	
			}
		}
		
		string[] names = new string[files.Count];
		for (int i = 0; i < files.Count; i++) {
			names[i] = files[i].ToString();
		}
		
		return names;
	}

	public static int IndexOf(string toFind, string[] array)
	{
		// Matching uses string equality; a null array or a value that is not found gives -1.
		for (int i = 0; array != null && i < array.Length; i++) {
			if (array[i] == toFind)
				return i;
		}
		return -1;
	}

	public static void SetLayerRecursively(GameObject go, int layerNumber)
	{
		// Passing true includes inactive children, and the root object itself is among the
		// returned transforms.
		foreach(Transform trans in go.GetComponentsInChildren<Transform>(true)) {
			trans.gameObject.layer = layerNumber;
		}
	}

	public static void ModifyLayerDepth(GameObject go, int modifier)
	{
		// Inactive children are not included here, so their sortingOrder stays as it was; a
		// negative modifier moves renderers back.
		SpriteRenderer[] renderers = go.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer render in renderers) {
			render.sortingOrder = render.sortingOrder + modifier;
		}
	}


	public static Sequence AnimateBeating(GameObject target, int loops = -1, 
	                                      TweenDelegate.TweenCallback onComplete = null)
	{
		// Each step's scale is built from this captured base: first back to base over 0.35s, then
		// base+0.1, base-0.1, base+0.1 and base again over 0.2s each, so one loop lasts 1.15s and
		// ends at the original scale.
		Vector3 baseScale = target.transform.localScale;
		Sequence sequence = new Sequence();
		if (onComplete != null) {
			sequence.ApplyCallback(CallbackType.OnComplete, onComplete);
		}
		
		TweenParms parms = new TweenParms();
		
		parms = new TweenParms();
		parms.Prop("localScale", baseScale);
		parms.Ease(EaseType.EaseInOutQuad);
        
		sequence.Append(HOTween.To(target.transform, 
		                           0.35f, 
		                           parms));
		
		Vector3 tempScale = new Vector3(baseScale.x + 0.1f, 
		                                baseScale.y + 0.1f, 
		                                baseScale.z + 0.1f);
		parms = new TweenParms();
		parms.Prop("localScale", tempScale);
		parms.Ease(EaseType.EaseInOutQuad);
		sequence.Append(HOTween.To(target.transform, 
		                           0.2f, 
		                           parms));
		
		tempScale = new Vector3(tempScale.x - 0.2f, 
		                        tempScale.y - 0.2f, 
		                        tempScale.z - 0.2f);
		parms = new TweenParms();
		parms.Prop("localScale", tempScale);
		parms.Ease(EaseType.EaseInOutQuad);
		sequence.Append(HOTween.To(target.transform, 
		                           0.2f, 
		                           parms));
		
		tempScale = new Vector3(tempScale.x + 0.2f, 
		                        tempScale.y + 0.2f, 
		                        tempScale.z + 0.2f);
		parms = new TweenParms();
		parms.Prop("localScale", tempScale);
		parms.Ease(EaseType.EaseInOutQuad);
		sequence.Append(HOTween.To(target.transform, 
		                           0.2f, 
		                           parms));
		
		tempScale = new Vector3(tempScale.x - 0.1f, 
		                        tempScale.y - 0.1f, 
		                        tempScale.z - 0.1f);
		parms = new TweenParms();
		parms.Prop("localScale", tempScale);
		parms.Ease(EaseType.EaseInOutQuad);
		sequence.Append(HOTween.To(target.transform, 
		                           0.2f, 
		                           parms));
		
		// loops is applied after all tweens are appended, and the sequence starts playing before
		// it is returned, so callers can stop or kill it.
		sequence.loops = loops;
		sequence.Play();
		
		return sequence;
	}

	public static Tweener ZoomIn(GameObject target, Vector3 targetScale)
	{
		// Scale is forced to zero first, so the zoom always starts from nothing even if the object
		// was already visible; EaseOutBack overshoots the target slightly before settling.
		target.transform.localScale = Vector3.zero;
		
		TweenParms parms = new TweenParms();
		parms.Prop("localScale", targetScale);
		parms.Ease(EaseType.EaseOutBack);
		
		return HOTween.To(target.transform, 
		                          0.5f,
		                          parms);
	}

	public static Tweener ShrinkOut(GameObject target)
	{
		TweenParms parms = new TweenParms();
		// EaseInBack pulls slightly outward before shrinking to zero over 0.5s; the object is left
		// active at zero scale.
		parms.Prop("localScale", Vector3.zero);
		parms.Ease(EaseType.EaseInBack);
		
		return HOTween.To(target.transform, 
		                          0.5f,
		                          parms);
	}
}
