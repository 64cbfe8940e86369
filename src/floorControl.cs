/*
 * Every 0.5 seconds sets the rotation to yaw 90, then yaw 180, then the starting rotation,
 * repeating; dir holds the next step and wraps from 3 to 1.
 */
using UnityEngine;

public class floorControl : MonoBehaviour {
	Quaternion one;
	Quaternion two;
	Quaternion three;
	float timer = .5f;
	int dir = 1;
	// Use this for initialization
	void Start () {
		one = transform.rotation;
		two = one;
		two.eulerAngles = new Vector3 (two.eulerAngles.x,90,two.eulerAngles.z);

		three = one;
		three.eulerAngles = new Vector3 (three.eulerAngles.x,180,three.eulerAngles.z);
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {

		timer-= 1 * Time.deltaTime;
		if (timer < 0) {

			if(dir == 1){

				transform.rotation = two;
			}
			if(dir == 2){
				transform.rotation = three;

				}
			if(dir == 3){
			transform.rotation = one;
				dir = 0;
			}
			dir ++;
			timer = .5f;
		}
	
	}
}
