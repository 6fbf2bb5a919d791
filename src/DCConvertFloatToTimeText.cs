/*
 * Turns a duration in seconds into short text by rounding to whole seconds. For example, 3725.4
 * becomes 3725, which gives "1h 2m"; seconds are dropped once hours show, and zero gives an empty
 * string.
 */
using UnityEngine;

public class DCConvertFloatToTimeText {
    public static string Convert(float timeInSeconds) {
        string resultTimeText = string.Empty;
        var timeFloatToInt = Mathf.RoundToInt(timeInSeconds);
        var seconds = timeFloatToInt % 60;
        var minutes = timeFloatToInt / 60;
        var hours = minutes / 60;
        minutes = minutes % 60;

        if (hours > 0) {
            resultTimeText += hours + "h";
        }

        if (minutes > 0) {
            resultTimeText += (resultTimeText.Length > 0 ? " " : string.Empty) + minutes + "m";
        }

        if (seconds > 0 && hours <= 0) {
            resultTimeText += (resultTimeText.Length > 0 ? " " : string.Empty) + seconds + "s";
        }

        return resultTimeText;
    }
}
