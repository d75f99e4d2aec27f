using UnityEngine;
using System.Collections;

/// <summary>
/// A guide volume (box collider) round an obstacle. A tank that meets it does not stop, and gets
/// from it a path round the obstacle.
/// </summary>
[System.Serializable]
public class BypassGuide : MonoBehaviour {
	// How far outside the box the path's corners lie.
	private const float margin = 1.0f;
	
	
	/// <summary>
	/// The corners of the box's footprint, just outside it, on the side of the line from-to that
	/// is shorter to go round, in the order of travel.
	/// </summary>
	public virtual Vector3[] GetBypassPath (Vector3 from, Vector3 to) {
		BoxCollider box = (BoxCollider)GetComponent(typeof(BoxCollider));
		Vector3 dir = to - from;
		Vector3[] corners = new Vector3[4];
		int[] side = new int[4];
		int idx = 0;
		
		// Corners in order round the footprint, at the bottom of the box.
		for(idx = 0; idx < 4; idx++) {
			float sx = (idx == 0 || idx == 3) ? -1 : 1;
			float sz = (idx < 2) ? -1 : 1;
			corners[idx] = transform.TransformPoint(box.center + new Vector3(sx * (box.size.x / 2 + margin), -box.size.y / 2, sz * (box.size.z / 2 + margin)));
			side[idx] = Vector3.Cross(dir, corners[idx] - from).y >= 0 ? 1 : -1;
		}
		
		ArrayList right = CornersOnSide(corners, side, 1, dir);
		ArrayList left = CornersOnSide(corners, side, -1, dir);
		ArrayList path = PathLength(from, to, right) <= PathLength(from, to, left) ? right : left;
		return (Vector3[])path.ToArray(typeof(Vector3));
	}
	
	
	/// <summary>
	/// The corners on one side of the line, walked round the footprint from the one nearest the
	/// start of the line.
	/// </summary>
	private ArrayList CornersOnSide (Vector3[] corners, int[] side, int wanted, Vector3 dir) {
		ArrayList list = new ArrayList();
		int start = 0;
		
		for(int idx = 0; idx < 4; idx++) {
			if(side[idx] == wanted && side[(idx + 3) % 4] != wanted)
				start = idx;
		}
		for(int idx = 0; idx < 4 && side[(start + idx) % 4] == wanted; idx++)
			list.Add(corners[(start + idx) % 4]);
		
		if(list.Count > 1 && Vector3.Dot((Vector3)list[0], dir) > Vector3.Dot((Vector3)list[list.Count - 1], dir))
			list.Reverse();
		return list;
	}
	
	
	private float PathLength (Vector3 from, Vector3 to, ArrayList points) {
		float length = 0;
		Vector3 last = from;
		
		foreach(Vector3 p in points) {
			length += Vector3.Distance(last, p);
			last = p;
		}
		return length + Vector3.Distance(last, to);
	}
}
