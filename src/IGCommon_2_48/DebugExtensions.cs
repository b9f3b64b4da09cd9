/*
 * Formats an array as a bracketed, comma-separated list by appending each element and then
 * trimming the trailing separator.
 */
namespace LordeLix.IGCommon_2_48
{
	public static class DebugExtensions
	{

		public static string ToListString<T>(this T[] value)
		{
			string m_output = "[ ";

			for (int i1 = 0; i1 < value.Length; i1++)
			{
				m_output += value[i1] + ", ";
			}

			return m_output.Substring(0, m_output.Length - 2) + " ]";
		}
	}
}
