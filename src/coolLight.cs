/*
 * Cycles the attached Light through red, blue, green, yellow and magenta, then back to red,
 * advancing one color each time a 1.5 second countdown expires.
 */
using UnityEngine;

public class coolLight : MonoBehaviour {

	Light lights;
	float changeTimer = 1.5f;
	// Use this for initialization
	void Start () {
		lights = GetComponent<Light> ();
		lights.color = Color.red;
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// The timer runs on frame time, so the color changes about every 1.5 seconds whatever the
		// frame rate.
		changeTimer -= 1* Time.deltaTime;
		if (changeTimer <0) {
			changeTimer =1.5f;
			// Colors are compared exactly, so only these five advance the cycle; any other color
			// assigned to the light leaves it unchanged.
			if(lights.color ==Color.red){
			lights.color = Color.blue;
			}
			else if(lights.color ==Color.blue){
			lights.color = Color.green;
			}
			else if(lights.color ==Color.green){
			lights.color = Color.yellow;
			}
			else if(lights.color ==Color.yellow){
			lights.color = Color.magenta;
			}
			else if(lights.color ==Color.magenta){
			lights.color = Color.red;
			}
		}
		
	}
}
