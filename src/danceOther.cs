/*
 * Keeps a non-player dancer bouncing and on stage. Triggers tagged "EdgeL" and "Edge" push it
 * right or left by 200 each step it stays inside them. When eHealth reaches zero, the camera's
 * followDancer gets an enemyType code chosen by root name plus eSwitch, and health resets to 200.
 */
using UnityEngine;

public class danceOther : MonoBehaviour {
	float otherStart;
	public int eHealth;
	GameObject Cam;
	// Use this for initialization
	void Start () {
		Cam = GameObject.Find ("Main Camera");
		otherStart = transform.position.y;
		eHealth = 200;
	
	}
	void OnTriggerStay(Collider other) {
		if (other.tag == "EdgeL") {
			rigidbody.AddForce(Vector3.right *200);
				}
		if (other.tag == "Edge") {
			rigidbody.AddForce(Vector3.right *-200);

		}
	}
	// Update is called once per frame
	void FixedUpdate () {
		if (eHealth<=0) {
						// Checks run in order, so a name matching several patterns ends with the
						// last match's code.
						if(transform.root.name.Contains("suitOther")){
								Cam.GetComponent<followDancer>().enemyType =1;
						}
						if(transform.root.name.Contains("Ninja")){
							Cam.GetComponent<followDancer>().enemyType =2;
						}
						if(transform.root.name.Contains("evilmesh")){
							Cam.GetComponent<followDancer>().enemyType =3;
						}
						if(transform.root.name.Contains("ChickO")){
							Cam.GetComponent<followDancer>().enemyType =4;
						}
						Cam.GetComponent<followDancer>().eSwitch = true;
			eHealth = 200;
				}
		// A root containing "Chick" but not "suit" gets 170 + 50 + 100 = 320 upward per step.
		if(transform.position.y <=otherStart){
			rigidbody.AddForce(Vector3.up *170);
			if(!transform.root.name.Contains("suit")){
				rigidbody.AddForce(Vector3.up *50);
			}
			if(transform.root.name.Contains("Chick")){
				rigidbody.AddForce(Vector3.up *100);
			}
		}
	}
}
