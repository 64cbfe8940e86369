/*
 * Flashes this object's LineRenderer on for 0.6 seconds at random whole-second intervals.
 */
using UnityEngine;

public class laserControl : MonoBehaviour {

	float laserTime;
	bool lightOn;
	float killIt = 0.6f;

	// Use this for initialization
	void Start () {
		// The int overload yields a gap of 1 to 4 seconds between flashes.
		laserTime = Random.Range(1,5);
	}
	
	// Update is called once per frame
	void Update () {
		laserTime -= 1*Time.deltaTime;
		if(laserTime < 0)
		{
			GetComponent<LineRenderer>().enabled = true;
			lightOn = true;
			laserTime = Random.Range(1,5);
		}
		if(lightOn)
		{
			killIt -= 1*Time.deltaTime;
			if(killIt < 0)
			{
				GetComponent<LineRenderer>().enabled = false;
				lightOn = false;
				killIt = 0.6f;
			}
		}
	}
}
