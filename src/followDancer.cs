/*
 * Runs a dancer-selection menu and a rival rotation. OnGUI shows four dancer buttons until one is
 * picked, charging stored Cash the first time a locked one is bought, and spawns the chosen prefab
 * at playerStartPos. FixedUpdate finds the spawned object by its Player tag, closes the menu and
 * slides this object along x to follow it. Other code asks for a rival change by setting eSwitch,
 * which FixedUpdate turns into one SwitchEnemy call. That call counts kills in PlayerPrefs,
 * rebuilds the current rival from its prefab in a random colour and activates a different one.
 */
using UnityEngine;

public class followDancer : MonoBehaviour {
	private GameObject Player;
	/// <summary>
	/// Spawn point for rebuilt rivals; the player's spawn point is set in Start instead.
	/// </summary>
	Vector3 startPos = new Vector3(7.0f,-0.7f,-6.4f);
	/// <summary>
	/// Set when a dancer is chosen or the Player tag is found; while false, OnGUI draws the
	/// selection menu.
	/// </summary>
	private bool started;
	public GameObject pDefault;
	public Texture tDefault;
	public GameObject pStickman;
	public Texture tStickman;
	public GameObject pDemon;
	public Texture tDemon;
	public GameObject pChick;
	public Texture tChick;
	Vector3 playerStartPos;
	Quaternion startRot;
	bool ninjaAvailable;
	bool demonAvailable;
	bool chickAvailable;
	/// <summary>
	/// Kills since the last reward, loaded from the Killed preference in Start so the count
	/// survives a restart.
	/// </summary>
	int killed;
	/// <summary>
	/// Selects which SwitchEnemy branch runs: 1 default, 2 ninja, 3 demon, 4 chick. It is not
	/// changed by the shown code, and any other value makes SwitchEnemy only count the kill.
	/// </summary>
	public int enemyType = 1;
	/// <summary>
	/// Live rival objects, of which one is meant to be active at a time; SwitchEnemy replaces them
	/// with fresh copies of the matching prefab fields below.
	/// </summary>
	public GameObject oDefault;
	public GameObject oNinja;
	public GameObject oDemon;
	public GameObject oChick;
	public GameObject defFab;
	public GameObject ninjaFab;
	public GameObject demonFab;
	public GameObject chickFab;
	/// <summary>
	/// Request flag polled in FixedUpdate; setting it true causes exactly one SwitchEnemy call on
	/// the next fixed step.
	/// </summary>
	public bool eSwitch;

	/// <summary>
	/// Handles one defeated rival. It counts the kill in both the field and the Killed preference,
	/// and on the third kill it sets showit on the player's danceMan and resets both counters to
	/// zero. It then destroys the current rival, builds a replacement from its prefab at startPos,
	/// tints it, hides it and activates one of the other three, so the same kind never follows
	/// itself.
	/// </summary>
	void SwitchEnemy()
	{
		// The int overload of Random.Range excludes its upper bound, so type is 1 to 3 and colour
		// is 1 to 6, matching the three other rivals and the six tint branches.
		int type = Random.Range(1,4);
		int colour = Random.Range(1,7);

		killed++;
		PlayerPrefs.SetInt("Killed",PlayerPrefs.GetInt("Killed")+1);
		// Example: with killed at 2 from the previous session, this call makes it 3, triggers the
		// reward and stores 0.
		if(killed == 3)
		{
			Player.GetComponent<danceMan>().showit = true;
			PlayerPrefs.SetInt("Killed",0);
			killed = 0;
		}

		if(enemyType == 1)
		{
			// Destroy is deferred until the end of the frame, and the field is pointed at the new
			// instance straight away, so later code in this call touches only the replacement.
			Destroy(oDefault);
			oDefault = (GameObject)Instantiate(defFab,startPos,Quaternion.identity);

			if(colour == 1) 
			{
				// FindChild looks only at direct children, so the prefab needs a child named Cube
				// directly under its root.
				oDefault.transform.FindChild("Cube").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.blue;
			}
			else if(colour == 2)
			{
				oDefault.transform.FindChild("Cube").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.red;
			}
			else if(colour == 3)
			{
				oDefault.transform.FindChild("Cube").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.green;
			}
			else if(colour == 4)
			{
				oDefault.transform.FindChild("Cube").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.white;
			}
			else if(colour == 5)
			{
				oDefault.transform.FindChild("Cube").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.black;
			}
			else if(colour == 6)
			{
				oDefault.transform.FindChild("Cube").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.magenta;
			}

			// The rebuilt rival is kept hidden as a reserve; with type 2, for example, the demon
			// becomes the active rival.
			oDefault.SetActive(false);
			if(type == 1) oNinja.SetActive(true);
			if(type == 2) oDemon.SetActive(true);
			if(type == 3) oChick.SetActive(true);
		}
		if(enemyType == 2)
		{
			Destroy(oNinja);
			oNinja = (GameObject)Instantiate(ninjaFab,startPos,Quaternion.identity);

			if(colour == 1) 
			{
				oNinja.transform.FindChild("basemesh_male").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.blue;
			}
			else if(colour == 2)
			{
				oNinja.transform.FindChild("basemesh_male").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.red;
			}
			else if(colour == 3)
			{
				oNinja.transform.FindChild("basemesh_male").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.green;
			}
			else if(colour == 4)
			{
				oNinja.transform.FindChild("basemesh_male").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.white;
			}
			else if(colour == 5)
			{
				oNinja.transform.FindChild("basemesh_male").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.black;
			}
			else if(colour == 6)
			{
				oNinja.transform.FindChild("basemesh_male").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.magenta;
			}

			oNinja.SetActive(false);
			// Same mapping with this rival left out: 1 default, 2 demon, 3 chick.
			if(type == 1) oDefault.SetActive(true);
			if(type == 2) oDemon.SetActive(true);
			if(type == 3) oChick.SetActive(true);
		}
		if(enemyType == 3)
		{
			Destroy(oDemon);
			oDemon = (GameObject)Instantiate(demonFab,startPos,Quaternion.identity);

			if(colour == 1) 
			{
				oDemon.transform.FindChild("basemesh_male").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.blue;
			}
			else if(colour == 2)
			{
				oDemon.transform.FindChild("basemesh_male").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.red;
			}
			else if(colour == 3)
			{
				oDemon.transform.FindChild("basemesh_male").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.green;
			}
			else if(colour == 4)
			{
				oDemon.transform.FindChild("basemesh_male").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.white;
			}
			else if(colour == 5)
			{
				oDemon.transform.FindChild("basemesh_male").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.black;
			}
			else if(colour == 6)
			{
				oDemon.transform.FindChild("basemesh_male").GetComponent<SkinnedMeshRenderer>().materials[0].color = Color.magenta;
			}

			oDemon.SetActive(false);
			if(type == 1) oNinja.SetActive(true);
			if(type == 2) oDefault.SetActive(true);
			if(type == 3) oChick.SetActive(true);
		}
		if(enemyType == 4)
		{
			Destroy(oChick);
			oChick = (GameObject)Instantiate(chickFab,startPos,Quaternion.identity);

			if(colour == 1) 
			{
				// The chick is tinted through its fourth material, so its mesh needs at least four
				// materials.
				oChick.transform.FindChild("Female_Base_Mesh_Female_Base_mesh").GetComponent<SkinnedMeshRenderer>().materials[3].color = Color.blue;
			}
			else if(colour == 2)
			{
				oChick.transform.FindChild("Female_Base_Mesh_Female_Base_mesh").GetComponent<SkinnedMeshRenderer>().materials[3].color = Color.red;
			}
			else if(colour == 3)
			{
				oChick.transform.FindChild("Female_Base_Mesh_Female_Base_mesh").GetComponent<SkinnedMeshRenderer>().materials[3].color = Color.green;
			}
			else if(colour == 4)
			{
				oChick.transform.FindChild("Female_Base_Mesh_Female_Base_mesh").GetComponent<SkinnedMeshRenderer>().materials[3].color = Color.white;
			}
			else if(colour == 5)
			{
				oChick.transform.FindChild("Female_Base_Mesh_Female_Base_mesh").GetComponent<SkinnedMeshRenderer>().materials[3].color = Color.black;
			}
			else if(colour == 6)
			{
				oChick.transform.FindChild("Female_Base_Mesh_Female_Base_mesh").GetComponent<SkinnedMeshRenderer>().materials[3].color = Color.magenta;
			}

			oChick.SetActive(false);
			if(type == 1) oNinja.SetActive(true);
			if(type == 2) oDemon.SetActive(true);
			if(type == 3) oDefault.SetActive(true);
		}
	}

	void Start () {
		// Hides three rivals so that the default one is the only rival shown when the scene opens.
		oNinja.SetActive(false);
		oDemon.SetActive(false);
		oChick.SetActive(false);


		playerStartPos = new Vector3(-5.5f,-0.8f,-6.4f);
		startRot = Quaternion.identity;
		// Turns each spawned dancer 180 degrees about the y axis.
		startRot.eulerAngles = new Vector3(0,-180,0);

		killed = PlayerPrefs.GetInt("Killed",0);

		// Only the presence of each key matters, not its stored value; buying in OnGUI writes the
		// key so the unlock persists.
		if(PlayerPrefs.HasKey("Ninja")) ninjaAvailable = true;
		if(PlayerPrefs.HasKey("Demon")) demonAvailable = true;
		if(PlayerPrefs.HasKey("Chick")) chickAvailable = true;

	}

	void OnGUI()
	{
		if(!started)
		{
			// Cash reads as 10 when no value has been stored, and the purchase checks below use
			// the same default.
			GUI.Label(new Rect(Screen.width*0.3f, 0, Screen.width, 200), "Choose Your Dancer! - Cash:$" + PlayerPrefs.GetInt("Cash",10));
			GUI.Label(new Rect(Screen.width*0.34f, Screen.height*0.5f, Screen.width, 100), "Can Play Your Own Music!");

			GUI.Label(new Rect(Screen.width*0.1f, Screen.height*0.05f, Screen.width*0.4f, Screen.height*0.4f), "Default"); 
			if(GUI.Button(new Rect(0, Screen.height*0.1f, Screen.width*0.4f, Screen.height*0.4f), tDefault))
			{
				Instantiate(pDefault,playerStartPos,startRot);
				started = true;
			}
			if(!ninjaAvailable) GUI.Label(new Rect(Screen.width*0.6f, Screen.height*0.05f, Screen.width*0.4f, Screen.height*0.4f), "Locked - $20,000"); 
			if(ninjaAvailable) GUI.Label(new Rect(Screen.width*0.6f, Screen.height*0.05f, Screen.width*0.4f, Screen.height*0.4f), "Ninja"); 
			// A locked button acts only when Cash covers the price; otherwise the click is ignored
			// and the menu stays open. Example: with 25,000 stored, buying the ninja leaves 5,000
			// and spawns it at once.
			if(!ninjaAvailable && GUI.Button(new Rect(Screen.width*0.5f, Screen.height*0.1f, Screen.width*0.4f, Screen.height*0.4f), tStickman))
			{
				if(PlayerPrefs.GetInt("Cash",10) >= 20000)
				{
					// The Cash key must exist here, because its default of 10 could never pass the
					// check, so reading it without a default returns the stored amount.
					PlayerPrefs.SetInt("Cash",PlayerPrefs.GetInt("Cash")-20000);
					PlayerPrefs.SetInt("Ninja",1); ninjaAvailable = true;
					Instantiate(pStickman,playerStartPos,startRot);
					started = true;
				}
			}
			// Once unlocked, the same button spawns the ninja with no charge.
			if(ninjaAvailable && GUI.Button(new Rect(Screen.width*0.5f, Screen.height*0.1f, Screen.width*0.4f, Screen.height*0.4f), tStickman))
			{
					Instantiate(pStickman,playerStartPos,startRot);
					started = true;
			}

			// Demon and chick repeat the ninja pattern in the lower half of the screen, priced at
			// 100,000 and 125,000.
			if(!demonAvailable) GUI.Label(new Rect(Screen.width*0.1f, Screen.height*0.55f, Screen.width*0.4f, Screen.height*0.4f), "Locked - $100,000");
			if(demonAvailable) GUI.Label(new Rect(Screen.width*0.1f, Screen.height*0.55f, Screen.width*0.4f, Screen.height*0.4f), "Demon");
			if(!demonAvailable && GUI.Button(new Rect(0, Screen.height*0.6f, Screen.width*0.4f, Screen.height*0.4f), tDemon))
			{
				if(PlayerPrefs.GetInt("Cash",10) >= 100000)
				{
					PlayerPrefs.SetInt("Cash",PlayerPrefs.GetInt("Cash")-100000);
					PlayerPrefs.SetInt("Demon",1); demonAvailable = true;
					Instantiate(pDemon,playerStartPos,startRot);
					started = true;
				}
			}
			if(demonAvailable && GUI.Button(new Rect(0, Screen.height*0.6f, Screen.width*0.4f, Screen.height*0.4f), tDemon))
			{
					Instantiate(pDemon,playerStartPos,startRot);
					started = true;
			}

			if(!chickAvailable) GUI.Label(new Rect(Screen.width*0.6f, Screen.height*0.55f, Screen.width*0.4f, Screen.height*0.4f), "Locked - $125,000");
			if(chickAvailable) GUI.Label(new Rect(Screen.width*0.6f, Screen.height*0.55f, Screen.width*0.4f, Screen.height*0.4f), "Chick");
			if(!chickAvailable && GUI.Button(new Rect(Screen.width*0.5f, Screen.height*0.6f, Screen.width*0.4f, Screen.height*0.4f), tChick))
			{
				if(PlayerPrefs.GetInt("Cash",10) >= 125000)
				{
					PlayerPrefs.SetInt("Cash",PlayerPrefs.GetInt("Cash")-125000);
					PlayerPrefs.SetInt("Chick",1); chickAvailable = true;
					Instantiate(pChick,playerStartPos,startRot);
					started = true;
				}
			}
			if(chickAvailable && GUI.Button(new Rect(Screen.width*0.5f, Screen.height*0.6f, Screen.width*0.4f, Screen.height*0.4f), tChick))
			{
					Instantiate(pChick,playerStartPos,startRot);
					started = true;
			}
		}
	}

	void FixedUpdate () {

		// Handled before the player lookup, so a requested switch runs even before a dancer
		// exists.
		if(eSwitch)
		{
			SwitchEnemy();
			eSwitch = false;
		}


		// The tag search repeats every fixed step until a dancer is spawned, after which the
		// cached reference is reused.
		if(!Player)
		{
			Player = GameObject.FindGameObjectWithTag("Player");
		}
		
		if(Player)
		{
			// Closing the menu here also covers a Player-tagged object that was not spawned
			// through the menu.
			started = true;
			// Covers 10% of the remaining x gap per fixed step while keeping y and z; from x 0
			// toward a player at 10 it goes to 1, then 1.9.
			transform.position = Vector3.Lerp(transform.position, new Vector3(Player.transform.position.x, transform.position.y, transform.position.z), 0.1f);	
		}
	}
}
