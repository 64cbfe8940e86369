/*
 * Drives the player dancer and its pause menu. Start loads saved cash, vibrate and color from
 * PlayerPrefs. FixedUpdate bounces the body, adds tilt force, and pushes each shin from touches on
 * its half of the screen. Tapping a collider tagged "Menu" opens a menu drawn in OnGUI, and Update
 * freezes Time.timeScale while it is open; the menu sells a 500 color picker whose choice is saved
 * as a code. Setting the public showit flag shows a Chartboost interstitial over a black fade.
 * Cash is autosaved and saved on destroy.
 */
using UnityEngine;
using System;

public class danceMan : MonoBehaviour {

	/// <summary>
	/// Found by tag; touches on the left half of the screen push ShinL, touches on the right half
	/// push ShinR.
	/// </summary>
	GameObject ShinL;
	GameObject ShinR;
	/// <summary>
	/// Body height at Start; whenever the body is at or below it, FixedUpdate pushes it up, which
	/// keeps it bouncing.
	/// </summary>
	float startHeight;
	Vector2 lForce = Vector2.zero;
	Vector2 rForce = Vector2.zero;
	/// <summary>
	/// Window in unscaled seconds for a second Escape or Menu press; unscaled so it still runs
	/// while the menu holds timeScale at 0.
	/// </summary>
	float restartTimer =.2f;
	float menuTimer= .2f;
	TextMesh money;
	public int Worth;
	bool menu;
	bool mColor;
	GameObject colorChange;
	bool countDown;
	bool started;
	GameObject Cam;
	float moneySave = 2f;
	/// <summary>
	/// Index into the colorChange renderer's materials that is recolored; 3 when the root name
	/// contains "Chick", otherwise 0.
	/// </summary>
	int part;
	/// <summary>
	/// Seconds the ad overlay stays up before the "No Ad" button appears; counted down in
	/// FixedUpdate while showingAd is true.
	/// </summary>
	float pTimer= 3;

	public bool vibrate= false;
	bool showingAd = false;
	bool prompt =false;

	GameObject fadeBlack;

	public bool showit = false;

	// Use this for initialization
	void Start () {

		fadeBlack = GameObject.Find ("fadeBlack");

		// A missing "Vibrate" key also reads as 0, so vibrate stays off until the player turns it
		// on and 1 is saved.
		vibrate= true;
		if(PlayerPrefs.GetInt("Vibrate")==0){
			
			vibrate = false;
		}

		Cam = GameObject.Find ("Main Camera");
		Cam.GetComponent<Camera> ().enabled = true;
		colorChange = GameObject.FindGameObjectWithTag("color");
	
		money =GameObject.Find ("money").GetComponent<TextMesh> ();

		// With no saved cash, the player starts with 10.
		Worth = PlayerPrefs.GetInt ("Cash", 10);
		money.text = "$" + (Worth); 


		ShinL = GameObject.FindGameObjectWithTag ("ShinL");
		ShinR = GameObject.FindGameObjectWithTag ("ShinR");

		startHeight = transform.position.y;


		started = true;

		Chartboost.CBBinding.init ("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");

		// First run stores code 1, which the check below maps to blue.
		if(!PlayerPrefs.HasKey("Color")){
		
			PlayerPrefs.SetInt("Color",1);
		}

		part = 0;

		if(transform.root.name.Contains("Chick")){
			part = 3;
		}

		// Codes are 1 blue, 2 red, 3 green, 4 white, 5 black and 6 magenta, the same mapping the
		// color buttons in OnGUI save; any other code leaves the material as it is.
		if(PlayerPrefs.GetInt("Color")!=1){
		if(PlayerPrefs.GetInt("Color")==2){
			
			colorChange.GetComponent<SkinnedMeshRenderer>().materials[part].color = Color.red;
			
		}
		if(PlayerPrefs.GetInt("Color")==3){
			colorChange.GetComponent<SkinnedMeshRenderer>().materials[part].color = Color.green;
			
		}
		if(PlayerPrefs.GetInt("Color")==4){
			colorChange.GetComponent<SkinnedMeshRenderer>().materials[part].color = Color.white;
			
		}
		if(PlayerPrefs.GetInt("Color")==5){
			colorChange.GetComponent<SkinnedMeshRenderer>().materials[part].color = Color.black;
			
		}
		if(PlayerPrefs.GetInt("Color")==6){
			colorChange.GetComponent<SkinnedMeshRenderer>().materials[part].color = Color.magenta;
			
		}
		}
		if(PlayerPrefs.GetInt("Color")==1){
			colorChange.GetComponent<SkinnedMeshRenderer>().materials[part].color= Color.blue ;
		}
	}
	void OnApplicationPause(bool paused) {
		Chartboost.CBBinding.pause (paused);
	}

	void OnGUI(){

		// prompt is raised by FixedUpdate once pTimer runs out; this button removes the black
		// fade, hides the ad label and rearms the timer at 3 seconds.
		if (prompt) {
						if (GUI.Button (new Rect (Screen.width * .2f, Screen.height * .3f, Screen.width * .6f, Screen.height * .3f), "No Ad")) {
				fadeBlack.GetComponent<MeshRenderer> ().materials [0].color = Color.clear;
								showingAd = false;
				pTimer = 3;
				prompt = false;
						}
		}
		if (showingAd == true) {
			GUI.Label (new Rect (Screen.width * .4f, Screen.height * .1f, Screen.width * .6f, Screen.height * .3f), "Check Out This Great Game");
				}

		//Get More Games!
			if(	Chartboost.CBBinding.isImpressionVisible()== false){
			//show info stuff
			if(started == true && menu== true){

				
				// Menu buttons are drawn only while the menu is open and no Chartboost impression
				// is visible.
				if(GUI.Button(new Rect(0,Screen.height * .9f, Screen.width, Screen.height * .1f), "Show Me A Free Game!")){
					Chartboost.CBBinding.showInterstitial(null);
				}

				if(mColor == false){
					// With less than 500 the click does nothing; paying swaps the top row for the
					// six color buttons.
					if(GUI.Button(new Rect(0,0, Screen.width * .5f, Screen.height*.3f), "Change Color $500")){
						if(Worth>= 500){
							Worth -= 500;
							mColor = true;
						}

					}
				}
				// One of these two toggles is drawn; its label shows the current state, and a
				// click flips it and saves 0 or 1.
				if(mColor == false && vibrate ==true){

					if(GUI.Button(new Rect(Screen.width * .5f,0, Screen.width * .5f, Screen.height*.3f), "Vibrate On")){
						vibrate = false;
						PlayerPrefs.SetInt("Vibrate",0);
					}
				}
				if(mColor == false && vibrate ==false){
					
					if(GUI.Button(new Rect(Screen.width * .5f,0, Screen.width * .5f, Screen.height*.3f), "Vibrate Off")){
						vibrate = true;
						PlayerPrefs.SetInt("Vibrate",1);
					}
				}
				// Each color button recolors, saves its code and closes both picker and menu, so
				// the next Update restores timeScale to 1.
				if(mColor == true){
					if(GUI.Button(new Rect(0,0, (Screen.width * .4f), Screen.height*.3f), "Red")){
						colorChange.GetComponent<SkinnedMeshRenderer>().materials[part].color = Color.red;
						PlayerPrefs.SetInt("Color",2);
						mColor = false;
						menu = false;
						
					}if(GUI.Button(new Rect(0,(Screen.height * .3f), (Screen.width * .4f), Screen.height*.3f), "Blue")){
						colorChange.GetComponent<SkinnedMeshRenderer>().materials[part].color = Color.blue;
						PlayerPrefs.SetInt("Color",1);
						mColor = false;
						menu = false;
						
					}if(GUI.Button(new Rect(0,(Screen.height * .6f), (Screen.width * .4f), Screen.height*.3f), "Green")){
						colorChange.GetComponent<SkinnedMeshRenderer>().materials[part].color = Color.green;
						PlayerPrefs.SetInt("Color",3);
						mColor = false;
						menu = false;
						
					}if(GUI.Button(new Rect(Screen.width * .5f,0, (Screen.width * .4f), Screen.height*.3f), "White")){
						colorChange.GetComponent<SkinnedMeshRenderer>().materials[part].color = Color.white;
						PlayerPrefs.SetInt("Color",4);
						mColor = false;
						menu = false;
						
					}if(GUI.Button(new Rect(Screen.width * .5f,(Screen.height * .3f), (Screen.width * .4f), Screen.height*.3f), "Black")){
						colorChange.GetComponent<SkinnedMeshRenderer>().materials[part].color = Color.black;
						PlayerPrefs.SetInt("Color",5);
						mColor = false;
						menu = false;
						
					}if(GUI.Button(new Rect(Screen.width * .5f,(Screen.height * .6f), (Screen.width * .4f), Screen.height*.3f), "Magenta")){
						colorChange.GetComponent<SkinnedMeshRenderer>().materials[part].color = Color.magenta;
						PlayerPrefs.SetInt("Color",6);
						mColor = false;
						menu = false;
						
					}
				}
			}
		}
	}

	void OnDestroy(){
		
		// Cash is also saved here so spending since the last autosave is kept.
		PlayerPrefs.SetInt("Cash",Worth);
		Chartboost.CBBinding.destroy ();
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)){
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Physics.Raycast(ray, out hit);
			// Only a click that hits a collider tagged "Menu" opens the menu.
			if (hit.collider && hit.collider.tag == "Menu")
			{
				menu =true;
			}
		}
		if (menu == false) {
			if(Time.timeScale ==0){
				Time.timeScale = 1;
			}
				}
		if (menu) {
						if (Time.timeScale >0) {
				Time.timeScale = 0;
						}
						// Inside the menu a single press closes it.
						if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)) {
								menu = false;
				// Leaving before a colour is picked gives back the 500 paid for the picker.
				if(mColor) Worth += 500;
				mColor = false;
						}
				}
		// Time.deltaTime is 0 while timeScale is 0, so autosave and the cash display pause while
		// the menu is open.
		moneySave -= 1*Time.deltaTime;
		if (moneySave< 0) {
			
			PlayerPrefs.SetInt("Cash",Worth);
			money.text = "$" + (Worth); 
			moneySave = 2;
		}


		// The first press arms countDown and skips the rest of this Update; a second press within
		// 0.2 s reloads scene 0. An Escape that just closed the menu above also arms this.
		if (Input.GetKeyDown (KeyCode.Escape) && menu == false) {
						if(countDown == false){
				countDown = true;
				return;
						}
						else if(countDown == true){
							Application.LoadLevel(0);
			}
				}
		if(started == true){
		// Same double-press pattern as Escape, but the second press opens the menu.
		if (Input.GetKeyDown (KeyCode.Menu) && menu == false) {
			if(countDown == false){
				countDown = true;
				return;
			}else if(countDown == true){
				menu = true;
			}
		}
		}
		if (countDown == true) {
			restartTimer-= 1*Time.unscaledDeltaTime;
			menuTimer-= 1*Time.deltaTime;
			if(restartTimer<0){
			countDown = false;
				restartTimer = .2f;
				menuTimer = .2f;
			}
		}

		// Request set from outside; handled once, then cleared.
		if (showit == true) {
						Chartboost.CBBinding.showInterstitial (null);
				fadeBlack.GetComponent<MeshRenderer> ().materials [0].color = Color.black;
				showingAd = true;
				showit = false;

				}

	}
	void FixedUpdate(){
	

		// Touching the screen while an impression is visible removes the fade and rearms the timer
		// at 2 seconds.
		if(showingAd == true){
			pTimer -= 1*Time.deltaTime;

			if(pTimer< 0){
				prompt = true;
				
			}

			if(Input.touchCount>=1){
				if(Chartboost.CBBinding.isImpressionVisible() == true){
					fadeBlack.GetComponent<MeshRenderer>().materials[0].color = Color.clear;
					showingAd = false;
					prompt = false;
					pTimer = 2;
					
				}
				
			}
			
		}

		// Upward force of 170 per physics step while at or below the start height, 180 in total
		// when part is 3.
		if (transform.position.y <= startHeight) {
						rigidbody.AddForce (Vector3.up * 170);
			if(part ==3){
				rigidbody.AddForce (Vector3.up * 10);
			}
				}
//------------------------Accl------------

		Vector2 	tiltForce = new Vector2(Input.acceleration.x*75, 0);


		// Tilt only counts beyond 0.5 either way; for x = 0.6 the body gets 45 sideways and each
		// shin gets 22.5.
		if( Input.acceleration.x <-.5f||Input.acceleration.x>.5f ){
			if(Input.acceleration.x < .9f || Input.acceleration.x >-.9f){
				if (started == true) {
					if(menu ==false){
						rigidbody.AddForce(tiltForce);
						tiltForce/=2;
						ShinL.rigidbody.AddForce(tiltForce);
						ShinR.rigidbody.AddForce(tiltForce);
					
					}
				}
			}

		}

//-------------'-Touch Screen---------------

		if (started == true) {
			if (Input.touchCount > 0) {
			if(menu == false){
					Touch[] myTouches = Input.touches;
					lForce = rForce = Vector2.zero;
				
					// The last touch on each half wins; a touch exactly on the center line moves
					// neither shin.
					for(int i = 0; i < myTouches.Length; i++)
					{
						
						if(myTouches[i].position.x < Screen.width * .5f){
							lForce = new Vector2(myTouches[i].deltaPosition.x,myTouches[i].deltaPosition.y);
						}
						if(myTouches[i].position.x > Screen.width * .5f){
							rForce = new Vector2(myTouches[i].deltaPosition.x,myTouches[i].deltaPosition.y);
						}
					}
				// Each axis of the drag is clamped to ±60 and scaled by 8, so a delta of (90, -20)
				// becomes (60, -20) and a force of (480, -160).
				if(rForce.x >=60){
					rForce.x = 60;
				}if(rForce.y >=60){
					rForce.y = 60;
				}if(rForce.x <=-60){
					rForce.x = -60;
				}if(rForce.y <=-60){
					rForce.y = -60;
				}
					ShinR.rigidbody.AddForce(rForce*8);
				if(lForce.x >=60){
					lForce.x = 60;
				}if(lForce.y >=60){
					lForce.y = 60;
				}if(lForce.x <=-60){
					lForce.x = -60;
				}if(lForce.y <=-60){
					lForce.y = -60;
				}
					ShinL.rigidbody.AddForce(lForce*8);
				}
			}
		}
	}
}
