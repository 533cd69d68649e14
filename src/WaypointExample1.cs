/*
 * Moves this object through the waypoints in order, pausing 2 s before each leg. Each leg's
 * oncomplete callback advances the index and starts the next leg until the last waypoint is
 * passed.
 */
using UnityEngine;

public class WaypointExample1 : MonoBehaviour
{

		public Transform[] waypoints;

		private int currentWaypoint;
		private int lookWaypoint;
		private Vector3 lookPoint;
		public Transform player;
		public int rate = 20;

		void Start ()
		{
				MoveToWaypoint ();
		}

		void OnDrawGizmos ()
		{
				iTween.DrawPath (waypoints, Color.yellow);
		}

		void MoveToWaypoint ()
		{
			lookWaypoint = currentWaypoint + 1;
			if (currentWaypoint > waypoints.Length - 2) {
				lookPoint = player.position;
			} else {
			lookPoint = waypoints[lookWaypoint].position;
			}

				//move time
				float move_time = Vector3.Distance (transform.position, waypoints [currentWaypoint].position) / rate;
				Debug.Log ("look" + lookWaypoint);
				Debug.Log ("move" + currentWaypoint);
			
			

				iTween.MoveTo (gameObject, iTween.Hash ("position", waypoints [currentWaypoint],
						"time", move_time,  
						"easetype", "easeInOutQuad",
						"oncomplete", "CheckNextWaypoint", "delay", 2));
		}

		void CheckNextWaypoint ()
		{
				currentWaypoint += 1;

				// Past the last waypoint the chain ends.
				if (currentWaypoint > waypoints.Length - 1) {
					iTween.Stop (this.gameObject);
				}else{
					MoveToWaypoint ();
				}
		}


}
