/*
 * Button built on Element. Callers feed it each frame's touch state, and it reports a click when a
 * press and a later release both land inside its Collider2D. SetShow shows or hides it after a
 * delay counted in Update.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class M3Button : Element {

	protected bool isDisabled = false;

	public void Init()
	{
	}
	
	public override void Start()
	{
		base.Start();

		Init();
	}


	public bool ProcessInput(bool pressed , bool hold , bool released , Vector2 touchPos)
	{
		return ProcessInputInt(pressed , hold , released , touchPos) == 1;
	}

	/// <summary>
	/// Returns 1 only on a release over the collider after a press that began there. Example: a
	/// press inside sets clicked, and a later frame with a release inside returns 1; moving outside
	/// in between clears clicked. A disabled button always returns 0.
	/// </summary>
	public int ProcessInputInt(bool pressed , bool hold , bool released , Vector2 touchPos)
	{
		if(isDisabled)
			return 0;

		bool overlap = GetComponent<Collider2D>().OverlapPoint(touchPos);
		if(overlap)
		{
			if(anim!=null)
			{
				anim.SetBool("Pressed" , pressed);
				anim.SetBool("Released" , !hold);
			}
			if(clicked && released)
			{
				return 1;
			}
			else if(pressed)
			{
				clicked = true;
			}
		}
		else
		{
			if(anim)
			{
				anim.SetBool("Pressed" , false);
				anim.SetBool("Released" , true);
			}
			clicked = false;
		}

		return 0;
	}

	private float showTime = -1.0f;	
	private float showDelay = 0;

	private bool touch = false;
	private bool show = false;
	private bool clicked = false;

	private void Update()
	{
		// SetShow sets showTime to 0. It grows by M3Time.deltaTime until it passes showDelay, then
		// the Show bool is applied once and the timer goes back to -1.
		if(showTime>=0 && showTime<=showDelay)
		{
			showTime += M3Time.deltaTime;
		}
		else if(showTime > showDelay)
		{
			showTime = -1;
			anim.SetBool("Show" , show);
		}
	}


	public void SetShow(bool show , float delay)
	{
		showDelay = delay;
		this.show = show;
		showTime = 0;
	}

	public void SetText(string text)
	{
		if(!text.Equals(string.Empty))
		{
			TextCtrl textCtrl =  transform.FindChild("Anim").FindChild("Text").GetComponent<TextCtrl>();
			if(textCtrl!=null)
			{
				textCtrl.UpdateFontType();
				textCtrl.Text = text;
			}
		}

	}

	public bool IsShown()
	{
		return anim.GetCurrentAnimatorStateInfo(0).IsName("Idle");
	}

	public bool IsHidden()
	{
		return anim.GetCurrentAnimatorStateInfo(0).IsName("Init");
	}

}
