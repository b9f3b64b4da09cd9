using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public static class LORVARENUtils
{
    /// <summary>
    /// The rect's area in screen pixels, origin bottom-left. The rect must sit on a screen-space
    /// overlay canvas, where world corners are screen positions.
    /// </summary>
    public static Rect GetScreenRect(RectTransform rectTransform)
    {
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);

        // Corner 0 is bottom-left and corner 2 top-right.
        return new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
    }

    /// <summary>
    /// Base64 text to the UTF-8 string it encodes. Invalid Base64 throws FormatException.
    /// </summary>
    public static string Base64Decode(string encoded)
    {
        return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(encoded));
    }

    /// <summary>
    /// Copies a JSON object's members into target (a new dictionary when target is null) and
    /// returns it. Plain values are stored as their text, objects and arrays as JSON. Anything but
    /// an object adds nothing.
    /// </summary>
    public static Dictionary<string, string> StoreJSONData(JSONNode node, Dictionary<string, string> target)
    {
        if (target == null)
        {
            target = new Dictionary<string, string>();
        }

        JSONClass jsonObject = node as JSONClass;
        if (jsonObject != null)
        {
            foreach (KeyValuePair<string, JSONNode> pair in jsonObject)
            {
                target[pair.Key] = (pair.Value is JSONData) ? pair.Value.Value : pair.Value.ToString();
            }
        }

        return target;
    }
}
