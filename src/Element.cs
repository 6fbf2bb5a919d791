/*
 * Base for animated UI elements. Start finds an Animator, or with useLegacy an Animation, on this
 * object or its child "Anim" and sets its start-up state. Initialize and Destroy later drive it
 * into shown or destroyed states.
 */
using UnityEngine;

public class Element : MonoBehaviour {

	[SerializeField]
	protected bool useLegacy = false;

	public bool SkipInit = false;
	public bool SkipDestroy = false;

	protected Animator anim = null;
	protected Animation legacyAnim = null;

	public virtual void Start ()
	{
		if(!useLegacy)
		{
			anim = transform.GetComponent<Animator>();
			if(anim == null)
			{
				Transform animTransform = transform.FindChild("Anim");
				if(animTransform!=null)
				{
					anim = animTransform.GetComponent<Animator>();
				}
			}
			if(anim!=null)
			{
				anim.SetBool("SkipInit", SkipInit);
				anim.SetBool("SkipDestroy", SkipDestroy);

				// With SkipInit the element goes straight to its shown state instead of waiting
				// for a call to Initialize.
				if(SkipInit)
					Initialize();
			}
		}
		else
		{
			legacyAnim = transform.GetComponent<Animation>();
			if(legacyAnim == null)
			{
				Transform animTransform = transform.FindChild("Anim");
				if(animTransform!=null)
				{
					legacyAnim = animTransform.GetComponent<Animation>();
				}

			}
			if(legacyAnim == null)
			{
				Debug.LogWarning(name + " Animator not found");
			}
			if(SkipInit)
				Initialize();
			else if(legacyAnim != null)
				legacyAnim.Play("button_hide");
		}
	}

	public virtual void Initialize()
	{
		if(!useLegacy)
		{
			if(anim == null)
				return;

			anim.SetBool("Initialized", true);
			anim.SetBool("Show", true);
		}
		else
		{
			if(legacyAnim == null)
				return;
			legacyAnim.Play("button_idle");
		}
	}

	public void Destroy ()
	{
		// Only the Animator path has a destroyed state; in legacy mode anim stays null and this
		// does nothing.
		if(anim == null)
			return;

		anim.SetBool("Destroyed", true);
	}
}
