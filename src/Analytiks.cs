/*
 * Chooses a per-platform folder for the unsent-event log, then starts two uploads: a device
 * profile and a "Start Game" event. LogEvent builds a form from the static session fields and the
 * current scene name. It sends either the whole backlog in lastsent.txt or the current record. If
 * the upload reports an error, it appends the record to that file. All state is static and shared,
 * so LogEvent relies on Start having set logspath and separator before any file path is built.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Analytiks : MonoBehaviour
{
	[NonSerialized]
	public static int totalsessions = 0;
	[NonSerialized]
	public static int runs = 0;
	[NonSerialized]
	public static int session = 1;
	[NonSerialized]
	public static string logDate;
	[NonSerialized]
	public static string gameName = "CazyToad";
	[NonSerialized]
	public static string timeZone;
	[NonSerialized]
	public static bool uploadOk;
	[NonSerialized]
	public static string logspath;
	/// <summary>
	/// Joins logspath to file names; only the Windows branch changes it from a forward slash to a
	/// backslash.
	/// </summary>
	[NonSerialized]
	public static string separator;
	
	public virtual void  Start()
	{
		// Set before the platform checks so that only the Windows branch needs to override them; a
		// platform with no branch of its own keeps the backlog in the persistent data folder.
		separator = "/";
		logspath = Application.persistentDataPath;
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/"+gameName+"/Logs";
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/"+gameName+"/Logs";
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			logspath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library/Caches") + "/" + gameName + "/Logs";
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			logspath = Application.persistentDataPath+"/Logs";
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}
		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			String tempLogsPath = Application.dataPath;
			// Converts dataPath's forward slashes so the whole Windows path uses the same
			// separator as the file names appended later.
			tempLogsPath = tempLogsPath.Replace("/", "\\");
			logspath = tempLogsPath+"\\Logs";
			separator = "\\";
			Directory.CreateDirectory(logspath);
		}
		if (Application.platform == RuntimePlatform.LinuxPlayer)
		{
			// The home folder: on .NET under Linux, Personal is the documents folder, which may not exist.
			logspath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)+"/Library/Application Support/quabeTix Games/"+gameName+"/Logs";
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}
		// Read before LogEvent runs, because LogEvent decides whether to send the firstrun field
		// from this count.
		runs = PlayerPrefs.GetInt("Runs", 0);
		// Both coroutines are static, so they run on this component but use only the shared static
		// fields.
		StartCoroutine(LogEvent("Start Game"));
		StartCoroutine(reportDevice());
	}
	
	/// <summary>
	/// Posts a single form with op "set" describing hardware, screen size, language and build;
	/// nothing reads the response after the yield.
	/// </summary>
	public static  IEnumerator reportDevice()
	{
		String url = "http://analytics.baknogames.com/report_device.php";
		String id = SystemInfo.deviceUniqueIdentifier;
		String platform = Application.platform.ToString();
		String gameversion = Application.version;
		// The free-text OS, GPU and vendor strings are URL-formatted, while the device model and
		// numeric fields are sent unchanged.
		String operatingSystem = NIO.ToURLFormat(SystemInfo.operatingSystem);
		String device = SystemInfo.deviceModel;
		String gpu = NIO.ToURLFormat(SystemInfo.graphicsDeviceName);
		String vendor = NIO.ToURLFormat(SystemInfo.graphicsDeviceVendor);
		String memsize = SystemInfo.systemMemorySize.ToString();
		String gpumem = SystemInfo.graphicsMemorySize.ToString();
		String height = Screen.height.ToString();
		String width = Screen.width.ToString();
		String language = Application.systemLanguage.ToString();
		
		WWWForm form = new WWWForm();
		WWW post;
		form.AddField("id", id);
		form.AddField("op", "set");
		form.AddField("platform", platform);
		form.AddField("game", gameName);
		form.AddField("os", operatingSystem);
		form.AddField("device", device);
		form.AddField("gpu", gpu);
		form.AddField("vendor", vendor);
		form.AddField("memsize", memsize);
		form.AddField("gpumem", gpumem);
		form.AddField("height", height);
		form.AddField("width", width);
		form.AddField("lang", language);
		form.AddField("gameversion", gameversion);
		post = new WWW(url, form);
		yield return post;
	}
	
	public static  IEnumerator LogEvent(String @event)
	{
		String url = "http://analytics.baknogames.com/log.php";
		String id = SystemInfo.deviceUniqueIdentifier;
		String level;
		String levels = NIO.ToURLFormat(Application.loadedLevelName);
		
		// Splits on the single character '/'; exactly two parts keeps the second part cut at '?',
		// so "a/b?x" gives "b", and any other shape gives "N/A".
		String[] aLevels = levels.Split('/');
		
		if (aLevels.Length == 2)
		{
			level = aLevels[1].Split('?')[0];
		}
		
		else
		{
			level = "N/A";
		}
		
		String gameversion;
		String s_time;
		
		// A hidden cursor makes the version carry a "WWW_" prefix; otherwise the platform name is
		// the prefix.
		if (Screen.showCursor == false)
		{
			gameversion = "WWW_"+Application.version;
		}
		
		else
		{
			gameversion = Application.platform.ToString()+"_"+Application.version;
		}
		// Whole seconds since the level loaded, truncated, so 12.9 becomes "12".
		s_time = (Int32)(Time.timeSinceLevelLoad) + "";
		gameversion = NIO.ToURLFormat(gameversion);
		// These fields are always sent with the fixed values below.
		String playerPos = "n/a";
		String playerHealth = "100";
		String socialObj = "n/a";
		String fbuser = "n/a";
		String fbname = "n/a";
		String fbreg = "n/a";
		String error = "n/a";
		String mods = "n/a";
		WWWForm form = new WWWForm();
		String postString;
		String tempString;
		String date;
		String timestamp;
		WWW post;
		
		form.AddField("op", "unity");
		form.AddField("id", id);
		form.AddField("game", gameName);
		form.AddField("response", "1");
		form.AddField("event", @event);
		form.AddField("session", session + "");
		form.AddField("level", level);
		form.AddField("time", s_time);
		form.AddField("gameversion", gameversion);
		form.AddField("pos", playerPos);
		form.AddField("hp", playerHealth);
		form.AddField("socialobj", socialObj);
		form.AddField("fbuser", fbuser);
		form.AddField("fbname", fbname);
		form.AddField("fbreg", fbreg);
		form.AddField("error", error);
		form.AddField("modifiers", mods);
		// One comma-separated record ending in ';', so records appended to the backlog file stay
		// separable when sent together as "entries".
		tempString = level + "," + s_time + "," + @event + "," + session + "," + id + "," + gameName + "," + gameversion + "," + playerPos + "," + playerHealth + "," + socialObj + "," + fbuser + "," + fbname + "," + fbreg + "," + error + "," + mods + ";";
		
		// When a backlog file exists, its full contents replace this record as "entries"; the
		// current event still goes in the individual fields.
		if (File.Exists(logspath+separator+"lastsent.txt"))
		{
			postString = File.ReadAllText(logspath+separator+"lastsent.txt");
			form.AddField("entries", postString);
		}
		
		else
		{
			form.AddField("entries", tempString);
		}
		date = DateTime.Now.ToString("yyyy-MM-dd");
		timestamp = (DateTime.Now.ToString("yyyy-MM-dd h:mm:ss ") + timeZone);
		
		// The firstrun field is added only while the stored run count is at most 1.
		if (runs <= 1)
		{
			form.AddField("firstrun", "1");
		}
		
		// The first event of a new day, including the first while logDate is unset, also sends
		// totalsessions, stores the day under "LastDay" and empties the backlog once the upload
		// has succeeded.
		if (logDate != date)
		{
			form.AddField("totalsessions", totalsessions + "");
			post = new WWW(url, form);
			logDate = date;
			PlayerPrefs.SetString("LastDay", logDate);
			yield return post;
			if (post.error == null)
				File.WriteAllText(logspath+separator+"lastsent.txt", "");
		}
		
		else
		{
			post = new WWW(url, form);
			yield return post;
		}
		// A failed upload keeps this record in the backlog so a later event resends it; success
		// only sets uploadOk.
		if (post.error != null)
		{
			File.AppendAllText(logspath+separator+"lastsent.txt", tempString);
		}
		
		else
		{
			uploadOk = true;
		}
	}
}
