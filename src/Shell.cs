using System;
using System.Diagnostics;
using UnityEngine;

[System.Serializable]
public class Shell : MonoBehaviour {
	/// <summary>
	/// The caller owns the returned process and its redirected streams.
	/// </summary>
	public static Process shellp(string filename, string arguments)
	{
	    var p = new Process();
	    p.StartInfo.Arguments =  arguments;
	
		p.StartInfo.CreateNoWindow = true;
		p.StartInfo.UseShellExecute = false;
		p.StartInfo.RedirectStandardOutput = true;
	    p.StartInfo.RedirectStandardInput = true;
		p.StartInfo.RedirectStandardError = true;
	
	    p.StartInfo.FileName = filename;
	    // Start throws if the file cannot be launched.
	    p.Start();
	
	    return p;
	}
	
	public static string shell(string filename, string arguments)
	{
		using var p = shellp(filename, arguments);
		// The program gets no input, and its error output is read and dropped so that it never
		// fills its pipe.
		p.StandardInput.Close();
		p.BeginErrorReadLine();
	
	    // Reading to the end blocks until the process closes its output, before waiting for it to
	    // exit.
	    var so = p.StandardOutput.ReadToEnd();  
	    p.WaitForExit();
	
	    return so;
	}
}
