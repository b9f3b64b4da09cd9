/*
 * Parses the minigame YAML in IG_Paytable._minigameRawData into a static table of field default
 * values and hands them out as integer arrays. LoadData must run before any getter. Every getter
 * reads the same static table, so all callers share the latest load. A missing field logs an error
 * and yields null, or 0 for a single value.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using YamlDotNet.RepresentationModel;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Reads the default values of the minigame YAML (IG_Paytable._minigameRawData) for the
    /// paytable pages. "ForSymbols" reads take the row for that many bonus symbols, as the
    /// minigame client does for "sym" fields: 3 symbols read row 2.
    /// </summary>
    public class IGB_PaytableMinigamePageLoad : MonoBehaviour
    {
        /// <summary>
        /// Set by whichever instance wakes last; IGB_PaytableDataLoader reaches the parse through
        /// it.
        /// </summary>
        public static IGB_PaytableMinigamePageLoad instance { get; protected set; }

        /// <summary>
        /// DefaultValue node of every field by FieldName; the first minigame holding a name wins.
        /// </summary>
        protected static Dictionary<string, YamlNode> _fields = new Dictionary<string, YamlNode>();

        protected virtual void Awake()
        {
            instance = this;
        }

        public void LoadData()
        {
            // Cleared first so a failed or empty load leaves no fields from an earlier one, and
            // every later lookup then fails.
            _fields.Clear();
            if (string.IsNullOrEmpty(IG_Paytable._minigameRawData))
            {
                Debug.LogError("IGB_PaytableMinigamePageLoad: no minigame YAML loaded.");
                return;
            }

            YamlStream stream = new YamlStream();
            stream.Load(new StringReader(IG_Paytable._minigameRawData));
            YamlMappingNode mapping = (YamlMappingNode)stream.Documents[0].RootNode;
            // Expects a root mapping with a MiniGames sequence. Each item is a mapping whose
            // MiniGame sequence lists fields with FieldName and DefaultValue. A missing key
            // throws, and only the first YAML document is read.
            foreach (YamlMappingNode miniGame in ((YamlSequenceNode)mapping.Children[new YamlScalarNode("MiniGames")]).Children)
            {
                foreach (YamlMappingNode field in ((YamlSequenceNode)miniGame.Children[new YamlScalarNode("MiniGame")]).Children)
                {
                    string fieldName = ((YamlScalarNode)field.Children[new YamlScalarNode("FieldName")]).Value;
                    if (!_fields.ContainsKey(fieldName))
                    {
                        _fields.Add(fieldName, field.Children[new YamlScalarNode("DefaultValue")]);
                    }
                }
            }
        }

        public static int[] GetIntArray(string field)
        {
            YamlSequenceNode values = GetSequence(field);
            return values == null ? null : ToIntArray(values);
        }

        public static int[][] Get2DIntArray(string field)
        {
            YamlSequenceNode values = GetSequence(field);
            return values == null ? null : To2DIntArray(values);
        }

        public static int[] GetArrayForSymbols(string field, int symbols)
        {
            YamlSequenceNode values = GetSequence(field);
            return values == null ? null : ToIntArray(values.Children[symbols - 1]);
        }

        public static int[][] Get2DArrayForSymbols(string field, int symbols)
        {
            YamlSequenceNode values = GetSequence(field);
            return values == null ? null : To2DIntArray(values.Children[symbols - 1]);
        }

        public static int GetValueForSymbols(string field, int symbols)
        {
            int[] values = GetIntArray(field);
            // A flat list indexed by count - 1; a missing field gives 0 rather than null.
            return values == null ? 0 : values[symbols - 1];
        }

        /// <summary>
        /// Returns { smallest, largest } of the values.
        /// </summary>
        public static int[] GetMinMaxForArray(int[] values)
        {
            // Min and Max throw on an empty array.
            return new int[] { values.Min(), values.Max() };
        }

        protected static YamlSequenceNode GetSequence(string field)
        {
            YamlNode node;
            if (field != null && _fields.TryGetValue(field, out node))
            {
                // A DefaultValue that is not a sequence also gives null, but without the error
                // log.
                return node as YamlSequenceNode;
            }
            Debug.LogError("IGB_PaytableMinigamePageLoad: no minigame field " + field);
            return null;
        }

        protected static int[] ToIntArray(YamlNode node)
        {
            // Each item must be a scalar holding an integer; anything else throws.
            return ((YamlSequenceNode)node).Children.Select(value => int.Parse(((YamlScalarNode)value).Value)).ToArray();
        }

        protected static int[][] To2DIntArray(YamlNode node)
        {
            // Each child of the node is parsed as one row by ToIntArray.
            return ((YamlSequenceNode)node).Children.Select(ToIntArray).ToArray();
        }
    }
}
