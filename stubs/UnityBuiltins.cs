// Stand-in for UnityScript's runtime library: parseInt reads the integer that the text begins with.
namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(string value)
		{
			string s = value.Trim();
			int end = s.StartsWith("-") || s.StartsWith("+") ? 1 : 0;
			while (end < s.Length && char.IsDigit(s[end])) end++;
			return int.TryParse(s.Substring(0, end), out int n) ? n : 0;
		}
	}
}
