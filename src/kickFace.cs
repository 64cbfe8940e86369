/*
 * Turns fast hits from this body into damage on the current rival. A collision with an Other or
 * eSpine collider above speed 5 subtracts that speed from the rival neck's danceOther health and
 * adds it to the player's Worth. It also flashes a light at the contact point, plays a sound,
 * pushes both bodies apart and drops time to slow motion. FixedUpdate switches the light off after
 * 0.1 s, eases time back toward normal speed, and looks the rival up again every half second once
 * one has been defeated.
 */
using UnityEngine;

public class kickFace : MonoBehaviour {

	private GameObject spine;
	GameObject player;
	public AudioClip punch;
	GameObject hLight;
	bool lOn;
	float lightTimer = 0.1f;
	GameObject enemy;
	bool findEnemy;
	float findTimer = 0.5f;


	// Use this for initialization
	void Start () {
		hLight = GameObject.Find("punchLight");
		player = GameObject.FindGameObjectWithTag("Player");
		spine = GameObject.FindGameObjectWithTag("eSpine");
		enemy = spine.transform.FindChild("chest").FindChild("neck").gameObject;
	}

	void OnCollisionEnter(Collision coll)
	{
		if(coll.collider.tag == "Other" || coll.collider.tag == "eSpine")
		{
			if(coll.relativeVelocity.magnitude > 5)
			{
				// A rival destroyed by the last switch is looked up again before the hit counts.
				if(!enemy)
				{
					spine = GameObject.FindGameObjectWithTag("eSpine");
					enemy = spine.transform.FindChild("chest").FindChild("neck").gameObject;
				}
				// The cast truncates, so a hit at speed 7.8 costs 7 health and adds 7 Worth.
				enemy.GetComponent<danceOther>().eHealth -= (int)coll.relativeVelocity.magnitude;
				if(player.GetComponent<danceMan>().vibrate)Handheld.Vibrate();
				if(enemy.GetComponent<danceOther>().eHealth <= 0)
				{
					findEnemy = true;
				}
				hLight.transform.position = coll.contacts[0].point;
				hLight.GetComponent<Light>().enabled = true;
				lOn = true;
				AudioSource.PlayClipAtPoint(punch,coll.gameObject.transform.position);
				Time.timeScale = 0.2f;
				player.GetComponent<danceMan>().Worth += (int)coll.relativeVelocity.magnitude;
				spine.rigidbody.AddExplosionForce(coll.relativeVelocity.magnitude*420, transform.position, 100);
				coll.gameObject.rigidbody.AddExplosionForce(coll.relativeVelocity.magnitude*420, transform.position, 100);
			}
		}
	}

	void FixedUpdate () {

		if(findEnemy)
		{
			findTimer -= 1*Time.deltaTime;
			if(findTimer < 0)
			{
				spine = GameObject.FindGameObjectWithTag("eSpine");
				enemy = spine.transform.FindChild("chest").FindChild("neck").gameObject;
				findTimer = 0.5f;
			}
		}

		if(lOn)
		{
			lightTimer -= 1*Time.deltaTime;
			if(lightTimer < 0)
			{
				lOn = false;
				lightTimer = 0.1f;
				hLight.GetComponent<Light>().enabled = false;
			}
		}
		// Adds 0.01 per fixed step, so returning from 0.2 to 1 takes 80 steps.
		if(Time.timeScale < 1)Time.timeScale += 0.01f; 
	}
}
