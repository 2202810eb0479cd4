using System.Text;
using UnityEngine;

[System.Serializable]
public class NIO : MonoBehaviour {
	// Escapes what a URL cannot hold (spaces, other symbols, letters beyond ASCII) as %XX and keeps the URL's own
	// punctuation, so that the result still splits on '/' and '?'.
	public static string ToURLFormat(string text) {
		StringBuilder url = new StringBuilder();
		foreach (byte b in Encoding.UTF8.GetBytes(text)) {
			char c = (char) b;
			if (b < 128 && (char.IsLetterOrDigit(c) || "-._~:/?#[]@!$&'()*+,;=".IndexOf(c) != -1))
				url.Append(c);
			else
				url.Append('%').Append(b.ToString("X2"));
		}
		return url.ToString();
	}
}
