/*
 * Draws editor gizmo lines from this object, red to its parent and green to segundoPonto; both
 * must be set.
 */
using UnityEngine;

[System.Serializable]
public class DrawDebugLine : MonoBehaviour {
	public Transform segundoPonto;
	
	public void OnDrawGizmos(){
		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position, transform.parent.position);
		Gizmos.color = Color.green;
		Gizmos.DrawLine(transform.position, segundoPonto.position);
	}
	
}
