/*
 * Marks a waypoint in the Scene view with a yellow wire sphere of radius one.
 */
using UnityEngine;

public class Waypoint1 : MonoBehaviour
{
		void OnDrawGizmos ()
		{
				Gizmos.color = Color.yellow;
				Gizmos.DrawWireSphere (transform.position, 1);
		}
}
