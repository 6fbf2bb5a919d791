/*
 * After a one-second wait, disables every LayoutElement and ContentSizeFitter on this object and
 * its active children, so layout stops resizing them. It runs from Start unless automatic is off,
 * in which case Perform must be called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LayoutDisabler : MonoBehaviour 
{
	[SerializeField]
	private bool automatic = true;

	void Start () 
	{
		if(automatic)
			Perform ();
	}
	
	public void Perform()
	{
		StartCoroutine (DelayedDisabling());
	}

	IEnumerator DelayedDisabling()
	{
		yield return new WaitForSeconds (1f);

		LayoutElement[] elements = GetComponentsInChildren<LayoutElement> ();
		foreach (LayoutElement element in elements) 
		{
			element.ignoreLayout = true;
			element.enabled = false;
		}

		ContentSizeFitter[] fitters = GetComponentsInChildren<ContentSizeFitter> ();
		foreach (ContentSizeFitter fitter in fitters) 
		{
			fitter.enabled = false;
		}
	}
}
