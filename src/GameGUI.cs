/*
 * Draws the in-game overlay and drives the end of a game. Start sizes the touch zones for
 * PlayerController and resets per-game flags. OnGUI draws, on the same 1280-wide virtual canvas as
 * GUISettingss, an instructions panel, level and score, life icons, level and game-over banners, a
 * brief chomp image and mobile arrow buttons. Update compares GUISettingss.lives with the previous
 * frame and launches either checkPPPRegister, which after the first lost life charges one coin
 * through two web requests, or gameOver, which loads the next scene after three seconds.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class GameGUI : MonoBehaviour {
	[System.NonSerialized]
	public static float maxwidth;
    public GUIStyle bannerStyle;
    public Texture2D bt_leftButton;
    public Rect rec_leftRect;
    public Texture2D bt_rightButton;
    public Rect rec_rightRect;
    public Texture2D chompImg;
    public Texture2D heroImg;
    public Texture2D instructionsTexture;
    public AudioClip Koin;
    public GUIStyle levelStyle;
    public Font fontGameOver;
    /// <summary>
    /// Lives from the previous Update; starting at 4 lets the first drop from 4 to 3 register as a
    /// transition.
    /// </summary>
    public int prevlives;
    public Transform radio;
    public GUIStyle scoreStyle;
    public GUISkin skinRest;
    public GUISkin skinInst;
    public GUISkin skinGameOver;
    private Vector2 bannerCoord;
    private bool isChomp;
    private float maxheight;
    private float offsetTime;
    private bool showInst;
    private float timer;
    private string instructions1;
    private string instructions2;
    /// <summary>
    /// Arrow button size, 200 on mobile and 20 otherwise; it also insets the level and score labels
    /// from the screen edges.
    /// </summary>
    private int butsize;
    private int upOffset;

    public GameGUI() {
		prevlives= 4;
	}
	public virtual void Start() {
		// Touch zones are set in real screen pixels, not canvas units: on a 1920-wide screen the
		// factor is 1.5, so each side zone is 300 wide and the center zone spans x 300 to 1620
		// with the full screen height.
		if (PlayIntroSound.mobile){
			butsize= 200;
			upOffset= 50;
			float factor = 1.0f * Screen.width / GUISettingss.widthLimit;
			
			PlayerController.leftRect.x= 0;
			PlayerController.leftRect.y= 0;
			PlayerController.leftRect.width= butsize*factor;
			PlayerController.leftRect.height= butsize+upOffset+60*factor;
			
			PlayerController.rightRect.x= Screen.width-butsize*factor;
			PlayerController.rightRect.y= 0;
			PlayerController.rightRect.width= butsize*factor;
			PlayerController.rightRect.height= butsize+upOffset+60*factor;
			
			PlayerController.centerRect.x= butsize*factor;
			PlayerController.centerRect.y= 0;
			PlayerController.centerRect.width= Screen.width-2*butsize*factor;
			PlayerController.centerRect.height= Screen.height;
		}else
			butsize= 20;
		
		// Copied so that dismissing the panel in Update does not change the stored setting.
		showInst= GUISettingss.showInstructions;
		prevlives= 4;
		// Cleared so at most one coin is charged per game; checkPPPRegister sets it again after a
		// successful charge.
		GUIAbout.coincharged= false;
		// GUIScores.posted is preset to true in relax mode and to false otherwise.
		if (GUISettingss.relaxMode) GUIScores.posted= true;
									else	GUIScores.posted= false;
	}
	public virtual void OnGUI(){
		
		maxwidth= Screen.width;
		maxheight= Screen.height;
		
		if (Screen.width < GUISettingss.widthLimit || PlayIntroSound.mobile){
			GUI.matrix=Matrix4x4.TRS(Vector3.zero,Quaternion.AngleAxis(0,new Vector3(0,1,0)),new Vector3(1.0f*Screen.width/GUISettingss.widthLimit,1.0f*Screen.width/GUISettingss.widthLimit,1));
			maxwidth= GUISettingss.widthLimit;
			maxheight= GUISettingss.widthLimit*Screen.height/Screen.width;
		}
		
		// Arrow images are placed in canvas units at the bottom corners, raised upOffset above the
		// lower edge.
		if (PlayIntroSound.mobile){
			rec_leftRect.x= 0;
			rec_leftRect.y= maxheight-butsize-upOffset;
			rec_leftRect.width= butsize;
			rec_leftRect.height= butsize;
			
			rec_rightRect.x= maxwidth-butsize;
			rec_rightRect.y= maxheight-butsize-upOffset;
			rec_rightRect.width= butsize;
			rec_rightRect.height= butsize;
		}
		
		if (showInst){
			GUI.skin=skinInst;
			// The 820x450 panel is centred horizontally and sits 35 units above the vertical
			// centre.
			int posx= (int) (maxwidth*0.5f-410);
			int posy= (int) (maxheight*0.5f-260);
			int boxw= 820;
			int boxh= 450;
			
			GUI.Box(new Rect(posx,posy,boxw,boxh),instructionsTexture,"");

			if (PlayIntroSound.mobile){
				instructions1= LanguageManager.GetText("instMobile1");
				instructions2= LanguageManager.GetText("instMobile2");
			}else
				if (GUISettingss.mouseControl){
					instructions1= LanguageManager.GetText("instMouse1");
					instructions2= LanguageManager.GetText("instMouse2");
				}else{
					instructions1= LanguageManager.GetText("instKeyboard1");
					instructions2= LanguageManager.GetText("instKeyboard2");
				}
			
			// These edits change skinInst itself and persist into later frames; the text colour is
			// saved and restored so the body text keeps the skin's own colour.
			GUI.skin.label.alignment= TextAnchor.UpperCenter;
			Color tempcolor = GUI.skin.label.normal.textColor;
			GUI.skin.label.normal.textColor= Color.yellow;
			GUI.skin.label.fontSize= 36;
			GUI.Label(new Rect(posx+25,posy+30,boxw-30,60), LanguageManager.GetText("Instructions"));
			GUI.skin.label.alignment= TextAnchor.UpperCenter;
			GUI.skin.label.fontSize= 22;
			GUI.skin.label.fontStyle= FontStyle.Normal;
			GUI.skin.label.normal.textColor= tempcolor;
			GUI.Label(new Rect(posx+20,posy+90,boxw-40,480),instructions1+"\n\n"+instructions2+"\n\n"+LanguageManager.GetText("instructions3")+"\n\n"+LanguageManager.GetText("instructions4"));
			
			GUI.skin=skinRest;
		}
		
		if (!GUISettingss.relaxMode){
			levelStyle.fontSize= 30;
			GUI.Label(new Rect(butsize,maxheight-40,200,25), LanguageManager.GetText("Level")+": "+GUISettingss.level,levelStyle);
			
			scoreStyle.fontSize= 30;
			GUI.Label(new Rect(maxwidth-200-butsize,maxheight-40,200,25), LanguageManager.GetText("Score")+": "+GUISettingss.score,scoreStyle);
		}
		// Shows lives-1 icons 50 units apart from maxwidth/2-75; with 4 lives, three icons sit at
		// offsets -75, -25 and +25.
		for (int i = 0; i < GUISettingss.lives - 1; i++) 
			GUI.DrawTexture(new Rect(maxwidth/2-75+i*50, maxheight-35, 32, 32), heroImg);
		
		if (GUISettingss.isNewLevel){
			bannerStyle.fontSize= 100;
			// Languages with index above 5 keep bannerStyle's own font; the others switch it to
			// fontGameOver, which then stays on the style.
			if (LanguageManager.loadedLang >5)
				GUI.Label(new Rect(maxwidth/2-300,maxheight/2-40,600,80), LanguageManager.GetText("Entering Level")+" "+GUISettingss.level,bannerStyle);
			else{
				bannerStyle.font= fontGameOver;
				GUI.Label(new Rect(maxwidth/2-300,maxheight/2-40,600,80), LanguageManager.GetText("Entering Level")+" "+GUISettingss.level,bannerStyle);
				
			}
			// The style is left at size 60 after each banner.
			bannerStyle.fontSize= 60;
		}
		
		if (GUISettingss.lives <= 0){
			bannerStyle.fontSize= 100;
			if (LanguageManager.loadedLang >5)
				GUI.Label(new Rect(maxwidth/2-600,maxheight/2-200,1200,200), LanguageManager.GetText("Game Over"),bannerStyle);
			else{
				bannerStyle.font= fontGameOver;
				GUI.Label(new Rect(maxwidth/2-600,maxheight/2-200,1200,200), LanguageManager.GetText("Game Over"),bannerStyle);
				
			}
			bannerStyle.fontSize= 60;
		}
		if (isChomp){
			// Elapsed time since SetChomp; the image is cleared on the first frame after an eighth
			// of a second has passed.
			timer= Time.time- offsetTime;
			// The image is 256x256 and centred on bannerCoord, whose y is measured from the
			// bottom, hence maxheight minus y.
			GUI.Label(new Rect(bannerCoord.x-128, maxheight-bannerCoord.y-128, 256, 256), chompImg);
			if (timer % 60 > 0.125f)
				isChomp= false;
		}
		if (PlayIntroSound.mobile){
			GUI.skin=skinRest;
			if (GUISettingss.showControls){
				GUI.Label(rec_leftRect, bt_leftButton);
				GUI.Label(rec_rightRect, bt_rightButton);
			}
		}
	}
	public virtual void SetChomp(Vector2 coord) {
		isChomp= true;
		bannerCoord= coord;
		offsetTime= Time.time;
	}
	public virtual void Update() {
		// Any key press closes the instructions for the rest of this game.
		if (showInst && Input.anyKeyDown) 
			showInst= false;
		

		if (GUIAbout.unlocked || GUIAbout.koins > 0){
			// The coin check starts only on the frame lives drop from 4 to 3, and only while no
			// coin has been charged this game.
			if (!GUIAbout.coincharged && GUIAbout.koins > 0 && GUISettingss.lives==3 && prevlives==4)
				StartCoroutine(checkPPPRegister());

			// Comparing with prevlives starts gameOver once, on the frame lives reach 0.
			if (GUISettingss.lives == 0 && prevlives != 0)
				StartCoroutine(gameOver());
		}else
			if (GUISettingss.lives == 3)
				StartCoroutine(gameOver());
		
		// Recorded last so the next frame can detect transitions.
		prevlives= GUISettingss.lives;
	}
	public System.Collections.IEnumerator gameOver() {
		// Zero lives makes OnGUI show the Game Over banner during the three-second wait.
		GUISettingss.lives = 0;
		yield return new WaitForSeconds(3);
		// Unlocked players go to Scores unless in relax mode, where the scene stays loaded; others
		// lose their score and are sent to About.
		if (GUIAbout.unlocked){
			if (!GUISettingss.relaxMode)
				Application.LoadLevel("Scores");
		}else{
			GUISettingss.score= 0;
			Application.LoadLevel("About");
		}
	}
	public System.Collections.IEnumerator checkPPPRegister() {
		int tempkoins=0;
		string theresult=string.Empty;
		WWWForm myform = new WWWForm();
		myform.AddField("id","null");
		// The request carries the key stored under "KeyCode", or an empty string when none is
		// stored.
		myform.AddField("Key",PlayerPrefs.GetString("KeyCode",string.Empty));
		WWW macaddress_post= new WWW(GUIAbout.thepaddress,myform);

		yield return macaddress_post;
		
		string[] lines;
		if(string.IsNullOrEmpty(macaddress_post.error)){
			theresult= macaddress_post.text;
			if (theresult!=null && theresult != string.Empty){
				// The reply is read as fields separated by line breaks: after "<br" is removed,
				// splitting on '>' turns "a<br>b<br>3" into ["a", "b", "3"], giving the identifier
				// b and 3 coins. Fewer than three fields ends the coroutine without charging.
				theresult= theresult.Replace("<br",string.Empty);
				lines= theresult.Split(">"[0]);
				if (lines.Length < 3)
					yield break;
				theresult= lines[1];
				tempkoins= UnityBuiltins.parseInt(lines[2]);
			}
		}else{
			theresult= "Error";
		}
		
		// A second attempt is made after two seconds only when the reply text itself was null.
		if (theresult==null){
			yield return new WaitForSeconds(2.0f);
			macaddress_post= new WWW(GUIAbout.thepaddress,myform);

			yield return macaddress_post;
			if(string.IsNullOrEmpty(macaddress_post.error)){
				theresult= macaddress_post.text;
				if (theresult!=null && theresult != string.Empty){
					theresult= theresult.Replace("<br",string.Empty);
					lines= theresult.Split(">"[0]);
					if (lines.Length < 3)
						yield break;
					theresult= lines[1];
					tempkoins= UnityBuiltins.parseInt(lines[2]);
				}
			}else{
				theresult= "Error";
			}
		}
		
		
		// A failed request takes away all coins.
		if (theresult == "Error")	GUIAbout.koins= 0;
		
		string[] themacaddress = null;
		// On mobile the list holds a single null entry, so only the device identifier can match.
		if (PlayIntroSound.mobile)
			themacaddress = new string[1];
		else
			themacaddress = MacFinder.GetMacAddress();
		
		
		// The coin is charged only when the returned identifier matches one of this machine's MAC
		// addresses (compared upper-cased) or the device identifier; a balance below 1 is zeroed
		// instead.
		if (Containss(themacaddress,theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier){
			if (tempkoins < 1)
				GUIAbout.koins= 0;
			else{
				myform = new WWWForm();
				myform.AddField("id","null");
				myform.AddField("Key",PlayIntroSound.thecode);
				macaddress_post= new WWW(GUIAbout.theppaddress,myform);

				yield return macaddress_post;

				// On success the local balance becomes the server count minus one, the game is
				// marked charged and the coin sound plays at the effects volume.
				if(string.IsNullOrEmpty(macaddress_post.error)){
					GUIAbout.koins= tempkoins-1;
					GUIAbout.coincharged= true;
					GetComponent<AudioSource>().clip= Koin;
					GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
					GetComponent<AudioSource>().Play();
				}
			}
		}
	}
	/// <summary>
	/// Linear scan with exact, case-sensitive comparison, always running through the whole array;
	/// returns true if any element equals the word.
	/// </summary>
	public bool Containss(string[] arreglo, string palabra) {
		bool salida = false;
		for (int i = 0; i < (arreglo.Length); i++) {
			if (arreglo[i] == palabra) {
				salida = true;
			}
		}
		return salida;
	}

	public virtual void Main() {
	}
}
