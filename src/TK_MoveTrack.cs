/*
 * Animates a tank track by cycling its material through a list of textures at a rate tied to
 * speed, and gives the track three wheel colliders and a box collider at Start. Each frame, Update
 * records whether any wheel is grounded. GearStatus 0 brakes the front and rear wheels; 1 or 2
 * releases them and steps the texture forward or backward.
 */
using UnityEngine;

[System.Serializable]
public class TK_MoveTrack : MonoBehaviour {
	public int currentTTIdx = 0;
	public Texture[] trackTexturs;
		
	public float speed = 40f;
	public float moveTick = 0.1f;
	public int GearStatus = 0;
	public bool onGroundFlag = false;
	
	public WheelCollider frontWheel;
	public WheelCollider middleWheel;
	public WheelCollider rearWheel;
	
	
	// Use this for initialization
	public virtual void Start () {
		// Wheels start at the renderer's world-space bounds center and are sized from the mesh's
		// local extents. Radius is the half-height; front and rear sit 70% of the half-length
		// ahead and behind, and all three sit 10% of the half-height lower.
		Mesh m = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		
		GameObject temp = new GameObject(gameObject.name + "_FrontWheel");
		temp.transform.position = renderer.bounds.center;
		temp.transform.parent = transform;
		temp.transform.localEulerAngles = Vector3.zero;
		
		frontWheel = temp.AddComponent(typeof(WheelCollider)) as WheelCollider;
		frontWheel.radius = m.bounds.extents.y;
		frontWheel.center = Vector3.forward * m.bounds.extents.z * 0.7f
						  - Vector3.up * m.bounds.extents.y * 0.1f;
		
		temp = new GameObject(gameObject.name + "_MiddleWheel");
		temp.transform.position = renderer.bounds.center;
		temp.transform.parent = transform;
		temp.transform.localEulerAngles = Vector3.zero;
		
		middleWheel = temp.AddComponent(typeof(WheelCollider)) as WheelCollider;
		middleWheel.radius = m.bounds.extents.y;
		middleWheel.center = -Vector3.up * m.bounds.extents.y * 0.1f;
		
		temp = new GameObject(gameObject.name + "_RearWheel");
		temp.transform.position = renderer.bounds.center;
		temp.transform.parent = transform;
		temp.transform.localEulerAngles = Vector3.zero;
		
		rearWheel = temp.AddComponent(typeof(WheelCollider)) as WheelCollider;
		rearWheel.radius = m.bounds.extents.y;
		rearWheel.center = -Vector3.forward * m.bounds.extents.z * 0.7f
						 - Vector3.up * m.bounds.extents.y * 0.1f;
		
		gameObject.AddComponent(typeof(BoxCollider));
	}
	
	
	public virtual void OnCollisionEnter (Collision collision) {
		
	}
	
	
	public virtual void OnCollisionExit (Collision collision) {
		
	}
	
	
	public virtual void OnTriggerEnter (Collider other) {
		
	}
	
	
	
	public virtual void OnTriggerExit (Collider other) {
		
	}
	
	
	// dir == 1 (fwd), dir == -1 (bwd)
	public virtual void MoveTrackByDir (int dir) {
		// The texture advances only once Time.time passes moveTick, with the next step
		// 4/(speed·1000/3600·100) seconds later; speed 40 gives about 1111, so about 0.0036 s.
		// Speed is floored at 1 to keep the divisor positive, and the index wraps at both ends.
		if(dir == 1) {
			if(speed < 1) speed = 1;
			if(Time.time > moveTick) {
				currentTTIdx++;
				if(currentTTIdx >= trackTexturs.Length)
					currentTTIdx = 0;
				
				renderer.material.mainTexture = trackTexturs[currentTTIdx];
				moveTick = Time.time + 4/(speed * 1000/3600 * 100);
			}
		
		} else if(dir == -1) {
			if(speed < 1) speed = 1;
			if(Time.time > moveTick) {
				currentTTIdx--;
				if(currentTTIdx < 0)
					currentTTIdx = trackTexturs.Length - 1;
				
				if(renderer)
					renderer.material.mainTexture = trackTexturs[currentTTIdx];
				moveTick = Time.time + 4/(speed * 1000/3600 * 100);
			}
			
		}
		
	}
	
	
	public virtual void Update () {
		if(frontWheel.isGrounded == true || rearWheel.isGrounded == true || middleWheel.isGrounded == true)
			onGroundFlag = true;
		else
			onGroundFlag = false;
		
		// Other GearStatus values leave the brakes as they were; the middle wheel is never braked.
		switch(GearStatus) {
			case 0:		// In case of gear is 'P'
				frontWheel.brakeTorque = 1000;
				rearWheel.brakeTorque = 1000;
			break;
			
			case 1:
				frontWheel.brakeTorque = 0;
				rearWheel.brakeTorque = 0;
				
				MoveTrackByDir(1);
			break;
			
			case 2:
				frontWheel.brakeTorque = 0;
				rearWheel.brakeTorque = 0;
				
				MoveTrackByDir(-1);
			break;
		}
	}
}
