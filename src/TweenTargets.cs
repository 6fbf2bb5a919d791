/*
 * Describes one tween step. Its target is either a UIWidget with a float property or a Transform
 * with a Vector3 or Quaternion property, and it also stores a start value, an end value or offset,
 * a duration, a delay and an easing. Each of the three constructors fills only the fields for its
 * kind. The widget reference is checked first, and isVector then tells the two Transform kinds
 * apart. The getters give TweenCreator boxed values of the right type, and AppendedValue reads the
 * live property by reflection when useCurrent is set.
 */
using System;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween;

[Serializable]
public class TweenTargets
{
    /// <summary>
    /// When set, this marks a float step and takes priority over transformTarget in every getter.
    /// </summary>
    [SerializeField]
    private UIWidget widgetTarget;

    [SerializeField]
    private Transform transformTarget;

    /// <summary>
    /// Start value and end value (or offset, when appending) for widget steps; the Vector3 and
    /// Quaternion pairs below serve Transform steps.
    /// </summary>
    [SerializeField]
    private float floatFrom;

    [SerializeField]
    private float floatValue;

    [SerializeField]
    private Vector3 vectorFrom = Vector3.zero;

    [SerializeField]
    private Vector3 vectorValue = Vector3.zero;

    [SerializeField]
    private Quaternion quaternionFrom = Quaternion.identity;

    [SerializeField]
    private Quaternion quaternionValue = Quaternion.identity;

    [SerializeField]
    private string property;

    [SerializeField]
    private float duration;

    [SerializeField]
    private float delay;

    [SerializeField]
    private EaseType easing;

    /// <summary>
    /// When true, TweenCreator does not write the stored start value, so the tween starts from
    /// whatever the property holds; AppendedValue also uses that live value.
    /// </summary>
    [SerializeField]
    private bool useCurrent;

    /// <summary>
    /// When true, the end point is the start plus the stored value rather than the stored value
    /// itself.
    /// </summary>
    [SerializeField]
    private bool appendValues;

    /// <summary>
    /// Only meaningful for Transform steps: true for Vector3, false for Quaternion. Widget steps
    /// leave it at its default of true, which is unused for them because the widget check comes
    /// first.
    /// </summary>
    [SerializeField]
    private bool isVector = true;

    public TweenTargets(UIWidget target, string property, float tvalue, float fvalue, float duration, float delay, EaseType easing, bool useCurrent = false, bool appendValue = false)
    {
        this.widgetTarget = target;
        this.property = property;
        this.floatValue = tvalue;
        this.floatFrom = fvalue;
        this.duration = duration;
        this.delay = delay;
        this.easing = easing;
        this.useCurrent = useCurrent;
        this.appendValues = appendValue;
    }

    public TweenTargets(Transform target, string property, Vector3 tvalue, Vector3 fvalue, float duration, float delay, EaseType easing, bool useCurrent = false, bool appendValue = false)
    {
        this.transformTarget = target;
        this.property = property;
        this.vectorValue = tvalue;
        this.vectorFrom = fvalue;
        this.duration = duration;
        this.delay = delay;
        this.easing = easing;
        this.useCurrent = useCurrent;
        this.appendValues = appendValue;
        isVector = true;
    }

    public TweenTargets(Transform target, string property, Quaternion tvalue, Quaternion fvalue, float duration, float delay, EaseType easing, bool useCurrent = false, bool appendValue = false)
    {
        this.transformTarget = target;
        this.property = property;
        this.quaternionValue = tvalue;
        this.quaternionFrom = fvalue;
        this.duration = duration;
        this.delay = delay;
        this.easing = easing;
        this.useCurrent = useCurrent;
        this.appendValues = appendValue;
        isVector = false;
    }

    /// <summary>
    /// The widget if it is set, otherwise the transform, which may also be null.
    /// </summary>
    public object Target
    {
        get
        {
            return widgetTarget != null ? (object)widgetTarget : (object)transformTarget;
        }
    }

    /// <summary>
    /// Boxed start value whose type matches the property: float, Vector3 or Quaternion.
    /// </summary>
    public object From
    {
        get
        {
            if (widgetTarget != null)
            {
                return floatFrom;
            }

            return isVector ? (object)vectorFrom : (object)quaternionFrom;
        }
    }

    /// <summary>
    /// End point for appending steps. The origin is the live property value when useCurrent is set
    /// and the property exists; otherwise it is the stored start. Floats and vectors add the
    /// offset, so floatFrom 0.2 with floatValue 0.5 gives 0.7. Quaternions compose as origin *
    /// offset.
    /// </summary>
    public object AppendedValue
    {
        get
        {
            if (widgetTarget != null)
            {
                PropertyInfo info = widgetTarget.GetType().GetProperty(property);
                // The named property must really be a float here (a Vector3 or Quaternion in the
                // branches below), or the unboxing cast throws.
                float originValue = useCurrent && info != null ? (float)info.GetValue(widgetTarget, null) : floatFrom;

                return originValue + floatValue;
            }
            else if (isVector)
            {
                PropertyInfo info = transformTarget.GetType().GetProperty(property);
                Vector3 originValue = useCurrent && info != null ? (Vector3)info.GetValue(transformTarget, null) : vectorFrom;

                return originValue + vectorValue;
            }
            else
            {
                PropertyInfo info = transformTarget.GetType().GetProperty(property);
                Quaternion originRotation = useCurrent && info != null ? (Quaternion)info.GetValue(transformTarget, null) : quaternionFrom;

                return originRotation * quaternionValue;
            }
        }
    }

    public object Value
    {
        get
        {
            return widgetTarget != null ? (object)floatValue : (isVector ? (object)vectorValue : (object)quaternionValue);
        }
    }

    public string Property
    {
        get { return property; }
    }

    public float Duration
    {
        get { return duration; }
    }

    public float Delay
    {
        get { return delay; }
    }

    public EaseType Easing
    {
        get { return easing; }
    }

    public bool UseCurrent
    {
        get { return useCurrent; }
    }

    public bool AppendValues
    {
        get { return appendValues; }
    }

    /// <summary>
    /// Rebuilds the step through the matching constructor so the copy has the same kind and
    /// settings. Returns null when neither target is set, as after Dispose.
    /// </summary>
    public TweenTargets Clone()
    {
        if (widgetTarget != null)
        {
            return new TweenTargets(widgetTarget, property, floatValue, floatFrom, duration, delay, easing, useCurrent, appendValues);
        }
        else if (transformTarget != null)
        {
            if (isVector)
            {
                return new TweenTargets(transformTarget, property, vectorValue, vectorFrom, duration, delay, easing, useCurrent, appendValues);
            }
            else
            {
                return new TweenTargets(transformTarget, property, quaternionValue, quaternionFrom, duration, delay, easing, useCurrent, appendValues);
            }
        }

        return null;
    }

    /// <summary>
    /// Starts from the float text and replaces it with component-by-component text for Transform
    /// steps; a missing target is shown as "null".
    /// </summary>
    public string GetDetails()
    {
        Component targetComponent = Target as Component;
        string name = targetComponent != null ? targetComponent.name : "null";
        string from = useCurrent ? "current value" : floatFrom.ToString();
        string to = floatValue.ToString();

        if (widgetTarget == null)
        {
            if (isVector)
            {
                from = useCurrent ? from : "x: " + vectorFrom.x + ", y: " + vectorFrom.y + ", z: " + vectorFrom.z;
                to = "x: " + vectorValue.x + ", y: " + vectorValue.y + ", z: " + vectorValue.z;
            }
            else
            {
                from = useCurrent ? from : "x: " + quaternionFrom.x + ", y: " + quaternionFrom.y + ", z: " + quaternionFrom.z + ", w: " + quaternionFrom.w;
                to = "x: " + quaternionValue.x + ", y: " + quaternionValue.y + ", z: " + quaternionValue.z + ", w: " + quaternionValue.w;
            }
        }

        return name + " - " + Property + " from " + from + (appendValues ? " appending" : string.Empty)
            + " to " + to + ". Duration = " + duration + " with Delay = " + delay + " with Easing = " + easing;
    }

    /// <summary>
    /// Keeps the values but clears both targets, so Target returns null and TweenCreator skips this
    /// step when building.
    /// </summary>
    public void Dispose()
    {
        widgetTarget = null;
        transformTarget = null;
    }
}
