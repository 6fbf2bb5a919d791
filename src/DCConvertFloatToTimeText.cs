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
            resultTimeText += " " + minutes + "m";
        }

        if (seconds > 0 && hours <= 0) {
            resultTimeText += " " + seconds + "s";
        }

        return resultTimeText;
    }
}
