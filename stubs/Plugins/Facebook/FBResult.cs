// Stand-in for the Facebook Unity SDK: FBResult, the answer handed to every callback.
using UnityEngine;

public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }

    /// <summary>Null on success; the reason otherwise.</summary>
    public string Error { get; private set; }

    /// <summary>A downloaded picture; never set by the stand-in.</summary>
    public Texture2D Texture { get; private set; }
}
