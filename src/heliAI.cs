/*
 * Flies heli through the destination waypoints in a loop. Each frame it turns smoothly toward the
 * current target and moves along its forward direction. When it comes within stop distance of the
 * target, it activates Cannon, moves on to the next waypoint, and wraps back to 0 after the last
 * one.
 */
using UnityEngine;

public class heliAI : MonoBehaviour {
    public Transform heli;
    public GameObject[] destination;
    public GameObject currentPoint;
    private Transform targetobj;
    public float stop;
    public GameObject Cannon;
    private int index;
	// Use this for initialization
	void Start () {
        // After this call, Cannon is only ever activated and is never deactivated again.
        Cannon.SetActive(false);        
		currentPoint = destination[0];
        targetobj=currentPoint.transform;
	
	}
	
	// Update is called once per frame
	void Update () {
        float distance = Vector3.Distance(heli.position, targetobj.position);
        if (distance <= stop)
        {
            Debug.Log(distance);
          
            Cannon.SetActive(true);
            // For example, with 3 waypoints, index goes 0 → 1 → 2 → 0.
            if (index < (destination.Length - 1))
            {
                index++;
            }
            else
            {
                index = 0;
            }
            currentPoint = destination[index];
            targetobj = currentPoint.transform;
            // The Slerp factor of 2 * deltaTime turns the helicopter a fraction of the way each
            // frame, so it curves toward the target instead of snapping to it.
            heli.rotation = Quaternion.Slerp(heli.rotation, Quaternion.LookRotation(targetobj.position - heli.position), 2 * Time.deltaTime);
            // In the arrival frame the helicopter moves at 10 units per second, and at 12.5 units
            // per second otherwise.
            heli.position += heli.forward * 10 * Time.deltaTime;

        }
        else 
        {
            
            currentPoint = destination[index];
            targetobj = currentPoint.transform;
            heli.rotation = Quaternion.Slerp(heli.rotation, Quaternion.LookRotation(targetobj.position - heli.position), 2 * Time.deltaTime);
            heli.position += heli.forward * 12.5f * Time.deltaTime;
        }
      
	}
}
