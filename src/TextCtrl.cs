/*
 * Drives the TextMesh on this object: setting Text trims it to MaxChar, turns literal backslash-n
 * into newlines, wraps it to Width and copies it to an optional DropShadow child. In the editor,
 * Update adds or removes that child to follow HasDropShadow. Init must run before mainText is
 * used.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(TextMesh))]
[ExecuteInEditMode]
public class TextCtrl : MonoBehaviour {
	public bool HasDropShadow = false;
	public Color DropShadowColor = new Vector4(0f,0f,0f,0.5f);
	/// <summary>
	/// Zero or below means no limit.
	/// </summary>
	public int MaxChar = -1;

	public float Width = 0;

	public bool ReplaceFont = true;
	protected TextMesh mainText;
	private TextMesh dropShadow;
	/// <summary>
	/// One hidden TextMesh shared by all instances for measuring characters.
	/// </summary>
	private static TextMesh checker;

	public float DropshadowGap = 0.03f;
	private float fontSizeMultiplier = 1;
	/// <summary>
	/// Negative until Init records the original characterSize, so scaling never compounds.
	/// </summary>
	private float baseCharSize = -1;

	void Init () {
		mainText = GetComponent<TextMesh>();

		Transform ds = transform.FindChild("DropShadow");
		dropShadow = ds ? ds.GetComponent<TextMesh>() : null;
		if(baseCharSize<0) {
			baseCharSize = mainText.characterSize;
		}
	}

	// Use this for initialization
	void Start () {
		Init();
		UpdateFontType();
	}
	// Update is called once per frame
	void Update () {
		if(!Application.isPlaying) { // 에디터에서만 작동하게.
			if(HasDropShadow && !dropShadow) {
				// Cloning the TextMesh copies its whole GameObject, this component included, hence
				// the removal below.
				dropShadow = Object.Instantiate(mainText, mainText.transform.position, Quaternion.identity) as TextMesh;
				dropShadow.name = "DropShadow";
				dropShadow.transform.parent = mainText.transform;
				// Offsets the shadow DropshadowGap right and down in its own space.
				dropShadow.transform.Translate(DropshadowGap, -DropshadowGap, 0.03f);
				dropShadow.transform.localScale = Vector3.one;
				dropShadow.color = DropShadowColor;
				TextCtrl script = dropShadow.transform.GetComponent<TextCtrl>();
				DestroyImmediate(script);
			} else if(!HasDropShadow && dropShadow) {
				DestroyImmediate(dropShadow.gameObject);
			}
		}
	}

	public void UpdateFontType() {
		Init();
		mainText.characterSize = baseCharSize * fontSizeMultiplier;
		if(dropShadow) {
			dropShadow.characterSize = baseCharSize * fontSizeMultiplier;
		}
	}

	public void SetFontSize(float fontSize) {
	}
	public void SetColor(Color mainColor) {
		mainText.color = mainColor;
	}

	public void SetDropShadowColor(Color dsColor) {
		if(dropShadow != null) {
			dropShadow.color = dsColor;
		}
	}

	public string Text {
		get {
			return mainText.text;
		}
		set {
			if(!mainText) { // Text 변경전에 만약 MainText가 존재하지 않으면 초기화해준다.
				Init();
			}
			// Cut before escapes are replaced, so a literal backslash-n counts as two characters.
			if(MaxChar>0 && value.Length>MaxChar) {
				value = value.Substring(0, MaxChar);
			}
			value = value.Replace("\\n", "\n");
			mainText.text = value;
			if(Width>0) {
				FitToWidth(Width);
			}
			if(dropShadow) {
				dropShadow.text = mainText.text;
			}
		}
	}

	#region Wrap
	public void FitToWidth(float wantedWidth)
	{
		string myText = mainText.text;
		mainText.text = string.Empty;
		string wrappedText = string.Empty;
		string[] lines = myText.Split(new char[]{'\n'});
		for(int i = 0; i < lines.Length; i++)
		{
			wrappedText += wrapLine(lines[i], wantedWidth, mainText);
			if(i + 1 < lines.Length)
			{
				wrappedText += "\n";
			}
		}
		mainText.text = wrappedText;
	}
	
	static string wrapLine(string s, float w, TextMesh target)
	{
		if(!checker)
		{
			GameObject go = new GameObject("TextChecker");
			go.transform.position = Vector3.one * - 1000;
			checker = go.AddComponent<TextMesh>();
			checker.transform.localScale = Vector3.one;
		}
		checker.font = target.font;
		checker.characterSize = target.characterSize;
		checker.fontSize = target.fontSize;
		// Font settings are synced first so measured widths match the target.
		if(w == 0 || s.Length <= 0)
		{
			return s;
		}
		char c;
		char[] charray = s.ToCharArray();
		float len = 0;
		float temp_len = 0;
		float line_len = 0;
		string temp_w = string.Empty;
		string ret = string.Empty;
		
		Dictionary<char, float> sizes = new Dictionary<char, float>();
		
		
		for(int i = 0; i < charray.Length; i++)
		{
			c = charray[i];
			
			if(sizes.ContainsKey(c))
			{
				len = sizes[c];
			}
			else
			{
				checker.text = "" + c;
				len = checker.renderer.bounds.size.x;
				sizes.Add(c, len);
			}
			
			// A word ends at a space or the last character; if it fits it is appended, else its
			// leading space becomes a newline and it starts the new line. Example: w=10, letters 3
			// wide, space 1: 'ab cd' keeps 'ab' (6), then ' cd' (7) makes 13, giving 'ab\ncd'.
			if(c == ' ' || i == charray.Length - 1)
			{
				if(c != ' ')
				{
					temp_w += c.ToString();
					temp_len += len;
				}
				if(line_len + temp_len < w)
				{
					line_len += temp_len;
					ret += temp_w;
				}
				else
				{
					line_len = temp_len;
					ret += temp_w.Replace(" ", "\n");
				}
				temp_w = string.Empty;
				temp_len = 0;
			}
			// Each new word starts with its space, which is what gets replaced by the break.
			temp_w += c.ToString();
			temp_len += len;
		}
		return ret;
	}
	#endregion
}
