using UnityEngine;

/// <summary>
/// Keeps a GUIText over its target: each frame the label's object is put at the target's viewport
/// point, so a tank's name follows the tank.
/// </summary>
[System.Serializable]
[RequireComponent (typeof(GUIText))]
public class ObjectLabel : MonoBehaviour {
	public Transform target;
	
	public virtual void Update () {
		if(target)
			transform.position = Camera.main.WorldToViewportPoint(target.position);
	}
}
