/*
 * Holds game-wide settings and session state in static fields, and draws the settings screen that
 * edits some of them. Each OnGUI pass rebuilds the localized difficulty names and scales the
 * layout to a 1280-wide virtual canvas on narrow or mobile screens. It then draws the difficulty
 * choice, two volume sliders, option toggles, an optional download button and a row of twelve
 * language flags. Every widget writes straight back into the statics, so other scripts such as
 * GameGUI read the new values on their next use. A language change is detected against prevLang
 * and starts one LanguageManager.LoadLanguage coroutine.
 */
using UnityEngine;
using UnityScript.Lang;


[System.Serializable]
public class GUISettingss : MonoBehaviour {
	[System.NonSerialized]
	public static float ballSizeFactor = 1f;
	[System.NonSerialized]
	public static float ballSpeedFactor = 1f;
	/// <summary>
	/// Index of the chosen language flag, 0 to 11; the flag grids in OnGUI assume this range, and
	/// skinFlags needs at least twelve entries.
	/// </summary>
	[System.NonSerialized]
	public static int defaultLanguage = 0;
	[System.NonSerialized]
	public static float horLimit = 30f;
	[System.NonSerialized]
	public static int horSize = 10;
    [System.NonSerialized]
    public static bool isFreezing = false;
	[System.NonSerialized]
	public static bool isNewLevel = false;
	[System.NonSerialized]
	public static bool isStarting = true;
    [System.NonSerialized]
    public static string langsVersions;
    [System.NonSerialized]
	public static int level = 1;
	/// <summary>
	/// Remaining lives. GameGUI draws lives-1 icons, shows Game Over at zero, and acts on the
	/// change from 4 to 3 and on reaching 0.
	/// </summary>
	[System.NonSerialized]
	public static int lives = 4;
    [System.NonSerialized]
    public static bool lite = false;
    [System.NonSerialized]
	public static int maxBlocksPerColumn = 10;
	[System.NonSerialized]
	public static int maxBlocksPerRow = 16;
	[System.NonSerialized]
	public static int MaxHorSize = 16;
	[System.NonSerialized]
	public static int maxNumberOfBalls = 2;
	[System.NonSerialized]
	public static int maxVerSize = 7;
    [System.NonSerialized]
    public static bool mouseControl;
    [System.NonSerialized]
    public static bool netbook = false;
    [System.NonSerialized]
	public static int numBlocksIncPerLevel = 1;
    /// <summary>
    /// Language index seen on the previous OnGUI pass; comparing against it makes a language load
    /// start once per change rather than on every GUI event.
    /// </summary>
    [System.NonSerialized]
    public static int prevLang;
    [System.NonSerialized]
    public static bool relaxMode;
    [System.NonSerialized]
    public static int score = 0;
    /// <summary>
    /// Difficulty index 0, 1 or 2, written by the three stacked one-button grids in OnGUI.
    /// </summary>
    [System.NonSerialized]
    public static int selectionLevel;
    [System.NonSerialized]
    public static bool showInstructions = true;
    [System.NonSerialized]
    public static bool startNewGame = true;
    [System.NonSerialized]
    public static string username;
    [System.NonSerialized]
	public static float verLimit = 25f;
	[System.NonSerialized]
	public static int verSize = 4;
	[System.NonSerialized]
	public static float volumeBG = 0.5f;
	[System.NonSerialized]
	public static float volumeFX = 1f;
	/// <summary>
	/// Reference width of the virtual canvas; below it, or on mobile, the GUI is scaled uniformly
	/// so layouts written for 1280 units span the screen width.
	/// </summary>
	[System.NonSerialized]
	public static int widthLimit = 1280;
	[System.NonSerialized]
    public static bool showControls = true;
    /// <summary>
    /// Drawing area for the current pass in GUI units: the real screen size, or the virtual canvas
    /// size when scaling is on.
    /// </summary>
    public float maxheight;
    public float maxwidth;
    public GUISkin skinbottom;
    public GUISkin[] skinFlags;
    public GUISkin skinmiddle;
    public GUISkin skinrest;
    public GUISkin skintop;
    private string[] gameLevel;
    /// <summary>
    /// Vertical shift for the central widgets; -50 moves them up 50 units.
    /// </summary>
    private int offy;

	public GUISettingss() {
	}
	public virtual void OnGUI() {
		offy= -50;
		
		
		// Rebuilt on every pass so the labels follow whichever language is currently loaded.
		gameLevel= new string[] {
		LanguageManager.GetText("Beginner"),
		LanguageManager.GetText("Intermediate"),
		LanguageManager.GetText("Advanced")};
		

		maxwidth= Screen.width;
		maxheight= Screen.height;
		
		// Both axes scale by Screen.width/1280 and the canvas height keeps the screen aspect: an
		// 800x600 screen gives scale 0.625 and maxheight 1280*600/800 = 960, computed in integer
		// division before it is stored.
		if (Screen.width < widthLimit || PlayIntroSound.mobile){
			GUI.matrix=Matrix4x4.TRS(Vector3.zero,Quaternion.AngleAxis(0,new Vector3(0,1,0)),new Vector3(1.0f*Screen.width/widthLimit,1.0f*Screen.width/widthLimit,1));
			maxwidth= widthLimit;
			maxheight= widthLimit*Screen.height/Screen.width;
		}
		
		GUI.skin=skinrest;
		GUI.Label(new Rect(maxwidth/2-440,maxheight/2-80+offy,200,40), LanguageManager.GetText("Difficulty"));
		
		GUI.skin=skintop;
		// Each grid has one button at index 0 and is passed selectionLevel minus its own offset,
		// so only the matching button looks selected. An unclicked grid returns the value it was
		// given, leaving selectionLevel unchanged after the offset is added back; a clicked one
		// returns 0, setting selectionLevel to that offset. With selectionLevel 2 the grids get 2,
		// 1 and 0, and only Advanced is highlighted.
		selectionLevel= GUI.SelectionGrid(new Rect(maxwidth/2-440,maxheight/2-40+offy,160,60), selectionLevel, new string[]{gameLevel[0]}, 1);
		
		GUI.skin=skinmiddle;
		selectionLevel= 1 + GUI.SelectionGrid(new Rect(maxwidth/2-440,maxheight/2+20+offy,160,60), selectionLevel-1, new string[]{gameLevel[1]}, 1);
		
		GUI.skin=skinbottom;
		selectionLevel= 2 + GUI.SelectionGrid(new Rect(maxwidth/2-440,maxheight/2+80+offy,160,60), selectionLevel-2, new string[]{gameLevel[2]}, 1);
		
		GUI.skin=skinrest;
		GUI.Label(new Rect(maxwidth/2-100,maxheight/2-50+offy,200,40), LanguageManager.GetText("Sounds Volume"));
		// Sliders keep both volumes within 0 to 1; volumeFX is read whenever GameGUI or
		// GnomeAudioController starts a sound.
		volumeFX= GUI.HorizontalSlider(new Rect(maxwidth/2-100,maxheight/2-0+offy,200,40),volumeFX,0.0f,1.0f);
		
		GUI.Label(new Rect(maxwidth/2-100,maxheight/2+50+offy,200,40),LanguageManager.GetText("Music Volume"));
		volumeBG= GUI.HorizontalSlider(new Rect(maxwidth/2-100,maxheight/2+100+offy,200,40),volumeBG,0.0f,1.0f);
		
		relaxMode= GUI.Toggle(new Rect(maxwidth/2+240,maxheight/2-80+offy,300,60),relaxMode,LanguageManager.GetText("Relax Mode"));
		
		// Mobile builds offer the on-screen arrow toggle; desktop builds choose mouse or keyboard
		// control, which also picks the instruction text GameGUI shows.
		if (PlayIntroSound.mobile)
			showControls= GUI.Toggle(new Rect(maxwidth/2+240,maxheight/2+0+offy,300,60),showControls,LanguageManager.GetText("Show Controls"));
		else
			mouseControl= GUI.Toggle(new Rect(maxwidth/2+240,maxheight/2+0+offy,300,60),mouseControl,LanguageManager.GetText("Mouse Control"));
		
		showInstructions= GUI.Toggle(new Rect(maxwidth/2+240,maxheight/2+80+offy,300,60),showInstructions,LanguageManager.GetText("Show Instructions"));
		// Called on every GUI event, flushing PlayerPrefs each time.
		PlayerPrefs.Save();
		
		GUI.skin=skinrest;
		// Shown only on non-mobile builds when the published major version differs from the
		// running one and GUIAbout.unibill is off; each desktop platform opens its own archive,
		// Linux through xdg-open.
		if (PlayIntroSound.publmayorversion != PlayIntroSound.mayorversion && !GUIAbout.unibill && !PlayIntroSound.mobile){
			if (GUI.Button(new Rect(maxwidth/2-120,maxheight-140,260,60),LanguageManager.GetText("Download New Version"))){
				if (Application.platform == RuntimePlatform.OSXPlayer)
					Application.OpenURL("http://www.downloads-host.example/CrazyToad/downloads/MacOSX/CrazyToad.zip");
				if (Application.platform == RuntimePlatform.WindowsPlayer)
					Application.OpenURL("http://www.downloads-host.example/CrazyToad/downloads/Windows/CrazyToad.zip");
				if (Application.platform == RuntimePlatform.LinuxPlayer)
					Shell.shell("xdg-open","http://www.downloads-host.example/CrazyToad/downloads/Linux/CrazyToad.zip");
	            
	        }
		}
		
		// Same offset trick as the difficulty grids: flag k is passed defaultLanguage-k, so only
		// the current flag is highlighted and clicking flag k sets defaultLanguage to k. The flags
		// sit 60 units apart, from maxwidth/2-360 to maxwidth/2+300.
		GUI.skin=skinFlags[0];
		defaultLanguage= GUI.SelectionGrid(new Rect(maxwidth/2-360,maxheight-60,60,60), defaultLanguage, new string[]{""}, 1);
		
		GUI.skin=skinFlags[1];
		defaultLanguage= 1 + GUI.SelectionGrid(new Rect(maxwidth/2-300,maxheight-60,60,60), defaultLanguage-1, new string[]{""}, 1);
		
		GUI.skin=skinFlags[2];
		defaultLanguage= 2 + GUI.SelectionGrid(new Rect(maxwidth/2-240,maxheight-60,60,60), defaultLanguage-2, new string[]{""}, 1);
		
		GUI.skin=skinFlags[3];
		defaultLanguage= 3 + GUI.SelectionGrid(new Rect(maxwidth/2-180,maxheight-60,60,60), defaultLanguage-3, new string[]{""}, 1);
		
		GUI.skin=skinFlags[4];
		defaultLanguage= 4 + GUI.SelectionGrid(new Rect(maxwidth/2-120,maxheight-60,60,60), defaultLanguage-4, new string[]{""}, 1);
		
		GUI.skin=skinFlags[5];
		defaultLanguage= 5 + GUI.SelectionGrid(new Rect(maxwidth/2-60,maxheight-60,60,60), defaultLanguage-5, new string[]{""}, 1);
		
		GUI.skin=skinFlags[6];
		defaultLanguage= 6 + GUI.SelectionGrid(new Rect(maxwidth/2-0,maxheight-60,60,60), defaultLanguage-6, new string[]{""}, 1);
		
		GUI.skin=skinFlags[7];
		defaultLanguage= 7 + GUI.SelectionGrid(new Rect(maxwidth/2+60,maxheight-60,60,60), defaultLanguage-7, new string[]{""}, 1);
		
		GUI.skin=skinFlags[8];
		defaultLanguage= 8 + GUI.SelectionGrid(new Rect(maxwidth/2+120,maxheight-60,60,60), defaultLanguage-8, new string[]{""}, 1);
		
		GUI.skin=skinFlags[9];
		defaultLanguage= 9 + GUI.SelectionGrid(new Rect(maxwidth/2+180,maxheight-60,60,60), defaultLanguage-9, new string[]{""}, 1);
		
		GUI.skin=skinFlags[10];
		defaultLanguage= 10 + GUI.SelectionGrid(new Rect(maxwidth/2+240,maxheight-60,60,60), defaultLanguage-10, new string[]{""}, 1);
		
		GUI.skin=skinFlags[11];
		defaultLanguage= 11 + GUI.SelectionGrid(new Rect(maxwidth/2+300,maxheight-60,60,60), defaultLanguage-11, new string[]{""}, 1);
		
		// Because prevLang is updated right after, only the pass on which the index changed starts
		// a load.
		if (defaultLanguage!=prevLang)
			StartCoroutine(LanguageManager.LoadLanguage(defaultLanguage));

		prevLang= defaultLanguage;
	}
	public virtual void Main() {
	}
}
