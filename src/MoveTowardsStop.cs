/*
 * Each frame, turns its object to face a passenger stop and moves it there. The stop is chosen
 * once in Start from the saved "Level" number.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveTowardsStop : MonoBehaviour {

	private Transform target;
	private float speed = 2;

	void Start () 
	{
		// Levels 1, 4, 7, 9, 10 and 13 use stop 2; levels 2, 6, 11 and 19 use stop 3; levels 3, 5,
		// 12, 15 and 16 use stop 4; levels 8, 14, 17, 18 and 20 use stop 1. Any other value leaves
		// target unassigned.
		if (PlayerPrefs.GetInt ("Level") == 1 || PlayerPrefs.GetInt ("Level") == 4 || PlayerPrefs.GetInt ("Level") == 7 ||
			PlayerPrefs.GetInt ("Level") == 9 || PlayerPrefs.GetInt ("Level") == 10 || PlayerPrefs.GetInt ("Level") == 13) 
		{
			target = GameObject.Find ("PasssengerStopAt2").transform;
		} 
		else if (PlayerPrefs.GetInt ("Level") == 2 || PlayerPrefs.GetInt ("Level") == 6 || PlayerPrefs.GetInt ("Level") == 11 || PlayerPrefs.GetInt ("Level") == 19)
		{
			target = GameObject.Find ("PasssengerStopAt3").transform;
		}
		else if (PlayerPrefs.GetInt ("Level") == 3 || PlayerPrefs.GetInt ("Level") == 5 || PlayerPrefs.GetInt ("Level") == 12 ||
				PlayerPrefs.GetInt ("Level") == 15 || PlayerPrefs.GetInt ("Level") == 16) 
		{
			target = GameObject.Find ("PasssengerStopAt4").transform;
		}
		else if (PlayerPrefs.GetInt ("Level") == 8 || PlayerPrefs.GetInt ("Level") == 14 || PlayerPrefs.GetInt ("Level") == 17 ||
				PlayerPrefs.GetInt ("Level") == 18 || PlayerPrefs.GetInt ("Level") == 20) 
		{
			target = GameObject.Find ("PasssengerStopAt1").transform;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.LookAt (target);
		// Vector3.MoveTowards never overshoots. At 2 units per second and 60 fps, each step is
		// about 0.033 units, and movement stops at the stop.
		float steps = speed * Time.deltaTime;
		transform.position = Vector3.MoveTowards(transform.position, target.position, steps);
	}
}
