using UnityEngine;
using System.Collections;

/// <summary>
/// Waypoint guide, on the scene object "WaypointGuideManager": finds the chain of WG_Waypoint
/// positions that leads a tank round what stands between it and its target.
/// </summary>
[System.Serializable]
public class WG_Manager : MonoBehaviour {
	
	/// <summary>
	/// Fills list with the points to drive through, ending with to: to alone when the line is
	/// clear, else the shortest chain of waypoints with clear lines between neighbours. Returns
	/// false, with to alone, when no chain reaches it.
	/// </summary>
	public virtual bool GetPath (Vector3 from, Vector3 to, ArrayList list) {
		int idx = 0;
		list.Clear();
		
		if(IsClear(from, to)) {
			list.Add(to);
			return true;
		}
		
		Object[] waypoints = FindObjectsOfType(typeof(WG_Waypoint));
		int count = waypoints.Length;
		Vector3[] pos = new Vector3[count];
		float[] dist = new float[count];
		int[] prev = new int[count];
		bool[] done = new bool[count];
		
		for(idx = 0; idx < count; idx++) {
			pos[idx] = ((Component)waypoints[idx]).transform.position;
			dist[idx] = IsClear(from, pos[idx]) ? Vector3.Distance(from, pos[idx]) : Mathf.Infinity;
			prev[idx] = -1;
		}
		
		// Dijkstra from the start; the chain ends at the waypoint whose distance plus its clear
		// line to the target is shortest.
		int last = -1;
		float bestLength = Mathf.Infinity;
		while(true) {
			int cur = -1;
			for(idx = 0; idx < count; idx++) {
				if(!done[idx] && dist[idx] < bestLength && (cur == -1 || dist[idx] < dist[cur]))
					cur = idx;
			}
			if(cur == -1) break;
			done[cur] = true;
			
			if(dist[cur] + Vector3.Distance(pos[cur], to) < bestLength && IsClear(pos[cur], to)) {
				last = cur;
				bestLength = dist[cur] + Vector3.Distance(pos[cur], to);
			}
			for(idx = 0; idx < count; idx++) {
				float d = dist[cur] + Vector3.Distance(pos[cur], pos[idx]);
				if(!done[idx] && d < dist[idx] && IsClear(pos[cur], pos[idx])) {
					dist[idx] = d;
					prev[idx] = cur;
				}
			}
		}
		
		for(idx = last; idx != -1; idx = prev[idx])
			list.Insert(0, pos[idx]);
		list.Add(to);
		return last != -1;
	}
	
	
	/// <summary>
	/// The furthest index from idx on whose point pos has a clear line to; idx when there is none.
	/// </summary>
	public virtual int CheckShortCut (Vector3 pos, Vector3[] path, int idx) {
		for(int i = path.Length - 1; i > idx; i--) {
			if(IsClear(pos, path[i]))
				return i;
		}
		return idx;
	}
	
	
	/// <summary>
	/// A ray 1.2 above the ground, as TK_TankCtl.CanIGoThere casts, that meets nothing but
	/// waypoints: after each waypoint it goes on from just past the point it met.
	/// </summary>
	private bool IsClear (Vector3 from, Vector3 to) {
		Vector3 f = new Vector3(from.x, from.y + 1.2f, from.z);
		Vector3 t = new Vector3(to.x, to.y + 1.2f, to.z);
		RaycastHit hit;
		
		while(Physics.Raycast(f, t - f, out hit, Vector3.Distance(f, t))) {
			if(hit.transform.gameObject.GetComponent(typeof(WG_Waypoint)) == null)
				return false;
			f = hit.point + (t - f).normalized * 0.01f;
		}
		return true;
	}
}
