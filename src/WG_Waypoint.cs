using UnityEngine;

/// <summary>
/// Marks a waypoint object for WG_Manager: its collider stands where tanks may pass, and lines of
/// travel go through it.
/// </summary>
[System.Serializable]
public class WG_Waypoint : MonoBehaviour {
}
