using System.IO;
using YamlDotNet.RepresentationModel;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Small queries on YAML text.
	/// </summary>
	public static class YAMLHelpers
	{
		/// <summary>
		/// True when the first document's root mapping has the given key.
		/// </summary>
		public static bool YamlContainsKey(string yaml, string key)
		{
			if (string.IsNullOrEmpty(yaml))
			{
				return false;
			}

			YamlStream stream = new YamlStream();
			stream.Load(new StringReader(yaml));

			if (stream.Documents.Count == 0)
			{
				return false;
			}

			YamlMappingNode root = stream.Documents[0].RootNode as YamlMappingNode;
			return root != null && root.Children.ContainsKey(new YamlScalarNode(key));
		}
	}
}
