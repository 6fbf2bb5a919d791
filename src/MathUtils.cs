/*
 * Parses comma-separated strings into vectors and colors, and provides easing curves that share
 * one delegate signature taking start, target and progress t. Curves are chosen by name, or by bit
 * flags that GetEaseEquation turns into a name such as EaseInOutCubic and passes to
 * GetEaseEquationByName, with Mathf.Lerp as the fallback for any name without a case. The In, Out
 * and InOut curves return target exactly once t reaches 1 or when start equals target; the Back
 * curves have no such check. Distance and angle helpers work on x and y only.
 */
using UnityEngine;
using System;

public class MathUtils {
	
	public delegate float EaseEquation(float start, float target, float t); 
	
	/// <summary>
	/// LINEAR is checked first, so it overrides every other flag.
	/// </summary>
	public static uint LINEAR = 0x10000000;
	
	/// <summary>
	/// Setting both direction flags yields an InOut name; setting neither yields a name no case
	/// matches, so Lerp is returned.
	/// </summary>
	public static uint EASE_IN = 0x20000000;
	public static uint EASE_OUT = 0x40000000;
	
	/// <summary>
	/// Each shape flag sits in its own hex digit; if several are set, the first match in the order
	/// Quad, Cubic, Quart, Quint, Sine, Expo, Circ wins.
	/// </summary>
	public static uint EASE_QUAD = 0x01000000;
	public static uint EASE_CUBE = 0x00100000;
	public static uint EASE_QRT = 0x00010000;
	public static uint EASE_QNT = 0x00001000;
	public static uint EASE_SIN = 0x00000100;
	public static uint EASE_EXPO = 0x00000010;
	public static uint EASE_CIRC = 0x00000001;
	
	/// <summary>
	/// Splits on commas and parses the first two parts with the current culture's number format;
	/// extra parts are ignored and fewer than two throws.
	/// </summary>
	public static Vector2 ParseVector2 (string str) {
		string[] arr = str.Split (',');
		return new Vector2 (float.Parse (arr [0]), float.Parse (arr [1]));
	}
	
	/// <summary>
	/// The Vector3 built here is converted implicitly to the Vector4 return type, so w is 0.
	/// </summary>
	public static Vector4 ParseVector3 (string str) {
		string[] arr = str.Split (',');
		return new Vector3 (float.Parse (arr [0]), float.Parse (arr [1]), float.Parse (arr [2]));
	}
	
	public static Vector4 ParseVector4 (string str) {
		string[] arr = str.Split (',');
		return new Vector4 (float.Parse (arr [0]), float.Parse (arr [1]), float.Parse (arr [2]), float.Parse (arr [3]));
	}
	
	/// <summary>
	/// Three parts give an opaque color with alpha 1; with four or more the fourth is alpha.
	/// </summary>
	public static Color ParseColor (string str) {
		string[] arr = str.Split (',');
		if (arr.Length == 3) {
			return new Color (float.Parse (arr [0]), float.Parse (arr [1]), float.Parse (arr [2]));	
		} else {
			return new Color (float.Parse (arr [0]), float.Parse (arr [1]), float.Parse (arr [2]), float.Parse (arr [3]));	
		}
	}

	/// <summary>
	/// Only the In, Out and InOut variants of the seven shapes have cases; LinearTween and unknown
	/// names both get Mathf.Lerp, which clamps t to 0..1.
	/// </summary>
	public static EaseEquation GetEaseEquationByName (string name) {
		switch (name) {
		case "EaseInQuad":
			return new EaseEquation (EaseInQuad);
		case "EaseOutQuad":
			return new EaseEquation (EaseOutQuad);
		case "EaseInOutQuad":
			return new EaseEquation (EaseInOutQuad);
		case "EaseInCubic":
			return new EaseEquation (EaseInCubic);
		case "EaseOutCubic":
			return new EaseEquation (EaseOutCubic);
		case "EaseInOutCubic":
			return new EaseEquation (EaseInOutCubic);
		case "EaseInQuart":
			return new EaseEquation (EaseInQuart);
		case "EaseOutQuart":
			return new EaseEquation (EaseOutQuart);
		case "EaseInOutQuart":
			return new EaseEquation (EaseInOutQuart);
		case "EaseInQuint":
			return new EaseEquation (EaseInQuint);
		case "EaseOutQuint":
			return new EaseEquation (EaseOutQuint);
		case "EaseInOutQuint":
			return new EaseEquation (EaseInOutQuint);
		case "EaseInSine":
			return new EaseEquation (EaseInSine);
		case "EaseOutSine":
			return new EaseEquation (EaseOutSine);
		case "EaseInOutSine":
			return new EaseEquation (EaseInOutSine);
		case "EaseInExpo":
			return new EaseEquation (EaseInExpo);
		case "EaseOutExpo":
			return new EaseEquation (EaseOutExpo);
		case "EaseInOutExpo":
			return new EaseEquation (EaseInOutExpo);
		case "EaseInCirc":
			return new EaseEquation (EaseInCirc);
		case "EaseOutCirc":
			return new EaseEquation (EaseOutCirc);
		case "EaseInOutCirc":
			return new EaseEquation (EaseInOutCirc);
		case "LinearTween":
			return new EaseEquation (Mathf.Lerp);
		default:
			return new EaseEquation (Mathf.Lerp);
		}
	}
	
	/// <summary>
	/// True only when every bit of id is set in flags.
	/// </summary>
	private static bool IsMarked (uint flags, uint id) {
		return (flags & id) == id;
	}

	/// <summary>
	/// Example: EASE_IN | EASE_OUT | EASE_CUBE builds EaseInOutCubic. EASE_QUAD alone builds
	/// EaseQuad, which has no case and falls back to Lerp, as do flags of 0.
	/// </summary>
	public static EaseEquation GetEaseEquation (uint flags) {
		if (IsMarked (flags, LINEAR)) {
			return new EaseEquation (Mathf.Lerp);
		}

		string name = "Ease";
		if (IsMarked (flags, EASE_IN)) {
			name += "In";
		} 
		if (IsMarked (flags, EASE_OUT)) {
			name += "Out";
		}
		if (IsMarked (flags, EASE_QUAD)) {
			name += "Quad";
		} else if (IsMarked (flags, EASE_CUBE)) {
			name += "Cubic";
		} else if (IsMarked (flags, EASE_QRT)) {
			name += "Quart";
		} else if (IsMarked (flags, EASE_QNT)) {
			name += "Quint";
		} else if (IsMarked (flags, EASE_SIN)) {
			name += "Sine";
		} else if (IsMarked (flags, EASE_EXPO)) {
			name += "Expo";
		} else if (IsMarked (flags, EASE_CIRC)) {
			name += "Circ";
		}

		return GetEaseEquationByName (name);
	}

	/// <summary>
	/// With start 0, target 10, t 0.5: 10 * 0.25 + 0 = 2.5. Values of t below 0 are not clamped.
	/// </summary>
	public static float EaseInQuad(float start, float target, float t) {
		if (t >= 1 || start == target) {
			return target;
		}
		float change = target - start;
		return change * t * t + start;
	}
	
	
	/// <summary>
	/// This function easing the value to target value
	/// </summary>
	public static float EaseOutQuad(float start, float target, float t) {
		if (t >= 1 || start == target) {
			return target;
		}
		float change = target - start;
		return -change * t * (t - 2) + start;
	}
	
	
	/// <summary>
	/// Doubles t to pick a half: t 0.25 becomes 0.5 and gives 1.25; t 0.75 becomes 1.5, is shifted
	/// to 0.5 and gives 8.75 for start 0, target 10.
	/// </summary>
	public static float EaseInOutQuad(float start, float target, float t) {
		if (t >= 1 || start == target) {
			return target;
		}
		float change = target - start;
		t *= 2f;
		if (t < 1) {
			return change * 0.5f * t * t + start;
		}
		
		t -= 1;
		
		return -change * 0.5f * (t * (t - 2) - 1) + start;
	}
	
	public static float EaseInCubic(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		return change * t * t * t + start;
	}
	
	/// <summary>
	/// Shifting t by one puts it in -1..0, so t 0.5 gives 10 * (-0.125 + 1) = 8.75.
	/// </summary>
	public static float EaseOutCubic(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		t--;
		return change * (t * t * t + 1) + start;
	}
	
	/// <summary>
	/// The second half shifts t by 2: t 0.75 becomes -0.5 and gives 5 * 1.875 = 9.375.
	/// </summary>
	public static float EaseInOutCubic(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		t *= 2f;
		if (t < 1f) {
			return change * 0.5f * t * t * t + start;
		}
		t -= 2;
		return change * 0.5f * (t * t * t + 2) + start;
	}
	
	public static float EaseInQuart(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		return change * t * t * t * t + start;
	}
	
	/// <summary>
	/// t 0.5 becomes -0.5, so -10 * (0.0625 - 1) = 9.375.
	/// </summary>
	public static float EaseOutQuart(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		t--;
		return -change * (t * t * t * t - 1) + start;
	}
	
	public static float EaseInOutQuart(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		t *= 2f;
		if (t < 1) {
			return change * 0.5f * t * t * t * t + start;
		}
		t -= 2;
		return -change * 0.5f * (t * t * t * t - 2) + start;
	}
	
	public static float EaseInQuint(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		return change * t * t * t * t * t + start;
	}
	
	public static float EaseOutQuint(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		t--;
		return change * (t * t * t * t * t + 1) + start;
	}
	
	public static float EaseInOutQuint(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		t *= 2f;
		if (t < 1f) {
			return change * 0.5f * t * t * t * t * t + start;
		}
		t -= 2;
		return change * 0.5f * (t * t * t * t * t + 2) + start;
	}
	
	/// <summary>
	/// t 0.5 gives 10 - 10 * cos(pi/4), about 2.93, for start 0, target 10.
	/// </summary>
	public static float EaseInSine(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		return -change * Mathf.Cos(t * Mathf.PI * 0.5f) + change + start;
	}
	
	public static float EaseOutSine(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		return change * Mathf.Sin(t * Mathf.PI * 0.5f) + start;
	}
	
	/// <summary>
	/// At t 0.5 the cosine is 0, so the result is exactly halfway.
	/// </summary>
	public static float EaseInOutSine(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		return -change / 2 * (Mathf.Cos(Mathf.PI * t) - 1) + start;
	}
	
	/// <summary>
	/// At t 0 this returns start + change / 1024, not exactly start.
	/// </summary>
	public static float EaseInExpo(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		return change * Mathf.Pow(2f, (10 * (t - 1))) + start;
	}
	
	/// <summary>
	/// At t 0 the result is exactly start; t 0.5 gives 10 * (1 - 1/32) = 9.6875.
	/// </summary>
	public static float EaseOutExpo(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		return change * (-Mathf.Pow(2f, -10 * t) + 1) + start;
	}
	
	public static float EaseInOutExpo(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		t *= 2f;
		if (t < 1) {
			return change * 0.5f * Mathf.Pow(2f, 10 * (t - 1)) + start;
		}
		t--;
		return change / 2 * (-Mathf.Pow(2f, -10 * t) + 2) + start;
	}
	
	/// <summary>
	/// t 0.5 gives -10 * (sqrt(0.75) - 1), about 1.34; t below -1 makes Sqrt return NaN.
	/// </summary>
	public static float EaseInCirc(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		return -change * (Mathf.Sqrt(1f - t * t) - 1) + start;
	}
	
	/// <summary>
	/// t 0.5 shifts to -0.5 and gives 10 * sqrt(0.75), about 8.66.
	/// </summary>
	public static float EaseOutCirc(float start, float target, float t) {
		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		t--;
		return change * Mathf.Sqrt(1f - t * t) + start;
	}
	
	public static float EaseInOutCirc(float start, float target, float t) {

		if (t >= 1f || start == target) {
			return target;
		}
		float change = target - start;
		t *= 2f;
		if (t < 1) {
			return -change * 0.5f * (Mathf.Sqrt(1f - t * t) - 1) + start;
		}
		t -= 2f;
		return change * 0.5f * (Mathf.Sqrt(1f - t * t) + 1) + start;
	}
	
	/// <summary>
	/// Mathf.Lerp clamps t to 0..1; no name or flag in GetEaseEquationByName returns this method.
	/// </summary>
	public static float Linear(float start, float target, float t) {
		return Mathf.Lerp(start, target, t);
	}
	
	/// <summary>
	/// No check on t; t 0.5 gives 2.5 * (1.35079 - 1.70158), about -0.88, dipping below start 0
	/// before reaching 10 at t 1.
	/// </summary>
	public static float EaseInBack(float start, float target, float t) {
		float s = 1.70158f;
		float change = target - start;
		return change * t * t * ((s + 1f) * t - s) + start;
	}
	
	/// <summary>
	/// t 0.5 shifts to -0.5 and gives 10 * 1.0877, about 10.88, past target.
	/// </summary>
	public static float EaseOutBack(float start, float target, float t) {
		float s = 1.70158f;
		float change = target - start;
		t--;
		return change * (t * t * ((s + 1) * t + s) + 1) + start;
	}
	
	/// <summary>
	/// Both halves scale s by 1.525 to about 2.595 before use.
	/// </summary>
	public static float EaseInOutBack(float start, float target, float t) {
		float s = 1.70158f;
		float change = target - start;
		t *= 2f;
		if (t < 1f) {
			s *= 1.525f;
			return change * 0.5f * (t * t * ((s + 1) * t - s)) + start;
		}
		t -= 2;
		s *= 1.525f;
		
		return change * 0.5f * (t * t * ((s + 1) * t + s) + 2) + start;
	}
	
	public static float DistanceVector2d (Vector2 pos1, Vector2 pos2) {
		return Mathf.Sqrt (Mathf.Pow (pos1.x - pos2.x, 2) + Mathf.Pow (pos1.y - pos2.y, 2));
	}
	
	/// <summary>
	/// Measures in the x,y plane only; z is ignored and the -1 starting value is always replaced.
	/// </summary>
	public static float GetDistanceBetweenPosition (Vector3 originPosition, Vector3 targetposition) {
		float result = -1f;
		result = Mathf.Sqrt (Mathf.Pow (originPosition.x - targetposition.x, 2) + Mathf.Pow (originPosition.y - targetposition.y, 2));
        

		return result;
	}

	/// <summary>
	/// Uses Atan of the slope, so results lie in -90..90 degrees and direction is lost: (0,0) to
	/// (1,1) and to (-1,-1) both give 45. Equal x gives plus or minus 90, and identical points give
	/// NaN.
	/// </summary>
	public static float GetAngleBetweenPosition (Vector2 startPos, Vector2 targetPos) {

		double result = 0f;

		result = Mathf.Atan ((startPos.y - targetPos.y) / (startPos.x - targetPos.x)) * (180.0 / Math.PI);
		return (float)result;
	}
}
