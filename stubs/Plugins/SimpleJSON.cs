// Stands in for the single-file JSON parser the project carried (a modified copy with a two-argument
// Parse). Parsing is done by System.Text.Json; the tree offers the members the project reads.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual string Value { get { return string.Empty; } }

        /// <summary>
        /// The modified copy's second argument is not explained by any caller; it changes nothing
        /// here.
        /// </summary>
        public static JSONNode Parse(string aJSON, bool aFlag)
        {
            using (JsonDocument document = JsonDocument.Parse(aJSON))
            {
                return FromElement(document.RootElement);
            }
        }

        private static JSONNode FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass node = new JSONClass();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        node.m_Dict[property.Name] = FromElement(property.Value);
                    }
                    return node;
                case JsonValueKind.Array:
                    JSONArray array = new JSONArray();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        array.m_List.Add(FromElement(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return new JSONData(element.GetString());
                default:
                    // Numbers, true, false and null keep their JSON text.
                    return new JSONData(element.GetRawText(), element.GetRawText());
            }
        }
    }

    /// <summary>
    /// A JSON object; enumerates its members as key/node pairs.
    /// </summary>
    public class JSONClass : JSONNode, IEnumerable
    {
        internal Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string, JSONNode> pair in m_Dict)
            {
                yield return pair;
            }
        }

        public override string ToString()
        {
            List<string> members = new List<string>();
            foreach (KeyValuePair<string, JSONNode> pair in m_Dict)
            {
                members.Add(JsonSerializer.Serialize(pair.Key) + ":" + pair.Value.ToString());
            }
            return "{" + string.Join(",", members) + "}";
        }
    }

    public class JSONArray : JSONNode
    {
        internal List<JSONNode> m_List = new List<JSONNode>();

        public override string ToString()
        {
            List<string> items = m_List.ConvertAll(item => item.ToString());
            return "[" + string.Join(",", items) + "]";
        }
    }

    /// <summary>
    /// A single value, held as text.
    /// </summary>
    public class JSONData : JSONNode
    {
        private readonly string m_Data;
        private readonly string m_Json;

        public JSONData(string aData)
        {
            m_Data = aData;
        }

        internal JSONData(string aData, string aJson)
        {
            m_Data = aData;
            m_Json = aJson;
        }

        public override string Value { get { return m_Data; } }

        /// <summary>
        /// Strings come back quoted, other values as their JSON text.
        /// </summary>
        public override string ToString()
        {
            return m_Json ?? JsonSerializer.Serialize(m_Data);
        }
    }
}
