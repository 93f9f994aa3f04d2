/*
 * Each frame, turns its object to face the scene object named "Target" and moves it there at 2
 * units per second without overshooting.
 */
using UnityEngine;

public class MoveTowardsTaxi : MonoBehaviour {


	private Transform target;
	private float speed = 2;

	void Start () 
	{
		target = GameObject.Find("Target").transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.LookAt (target);
		float steps = speed * Time.deltaTime;
		transform.position = Vector3.MoveTowards(transform.position, target.position, steps);
	}
}
