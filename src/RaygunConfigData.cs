/*
 * Settings asset, loaded from Resources, that decides which log levels and which tagged messages
 * are sent to Raygun. Tags are written in square brackets inside messages. GetTagAndMessage
 * separates the tags from the text, and IsActiveTag or HaveActiveTag check them against tagData
 * entries whose sendToRaygun flag is set.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class RaygunConfigData : ScriptableObject {

    public bool					sendLog = false;
    public bool					sendLogWarning = false;
    public bool					sendLogError = false;
    public bool					sendLogException = true;
    public bool					useTagFilters = true;

    [System.Serializable]
    public class TagData
    {
        public string tagName;
        public bool sendToRaygun;
    }
    
    public TagData[] tagData = new TagData[0];

    static RaygunConfigData				inst = null;

   

    /// <summary>
    /// returns a singleton instance.
    /// </summary>
    public static RaygunConfigData GetInstance()
    {
        if (inst == null) {
            inst = Resources.Load<RaygunConfigData>("RaygunConfigData");
        }

        if (inst == null) 
        {
            Debug.LogError("No Raygun Config Data found, must be created in Unity Editor.");
            // The fallback instance is cached with default field values, so later calls reuse it
            // instead of retrying the load.
            inst = ScriptableObject.CreateInstance<RaygunConfigData>();
        }

        return inst;
    }

    public static void GetTagAndMessage(string stringValue, out List<string> tags, out string message)
    {
        string tempString = stringValue;
        // The lazy pattern captures each bracketed tag separately. For example, "[Net][UI]
        // timeout" gives the tags Net and UI and the message " timeout", with its leading space
        // kept.
        Regex regex = new Regex(@"\[(.*?)]");
        MatchCollection mc = regex.Matches(stringValue);
        List<string> tempTags = new List<string>();
        for (int index = 0; index < mc.Count; index++)
        {
            tempTags.Add(mc[index].Groups[1].Value);
            // Removes the first occurrence of the matched bracket text from the message.
            tempString = tempString.Remove(tempString.IndexOf(mc[index].Groups[0].Value), mc[index].Groups[0].Value.Length);
        }

        message = tempString;
        tags = tempTags;
    }

    public bool IsActiveTag(string tagName)
    {
        // The first entry with a matching name decides the result; unknown names return false.
        for (int index = 0; index < tagData.Length; index++)
        {
            if (tagData[index].tagName == tagName)
            {
                return tagData[index].sendToRaygun;
            }
        }
        return false;
    }

    public bool HaveActiveTag(List<string> tags)
    {
        // Returns true as soon as any tag has a matching entry with its flag set; an empty list
        // returns false.
        foreach (var str in tags)
        {
            for (int index = 0; index < tagData.Length; index++)
            {
                if (tagData[index].tagName == str && tagData[index].sendToRaygun)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
