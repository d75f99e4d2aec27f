/*
 * Moves a shell straight ahead each physics step and explodes it once it has flown its range or
 * hit something. On a hit it works out which named part of the target was struck and from which
 * side: front, rear, left or right. It then passes the shell damage to that target's TK_TankCtl,
 * plays a sound through the scene's TK_Manager and spawns the explosion.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TK_Ball : MonoBehaviour {
	// from TK_Manager which is in GameScene
	public TK_Manager tankMngObj;
	public float speed = 100;
	public float range = 400;
	
	public int shellType;
	public ShellInfo shellInfo;
	//---- gameObjects
	public GameObject ExploPtcl;
	//---- internals
	private float dist = 0;
	public bool doneTrigger;
	public TK_TankCtl motherTankCtl;
	
	public virtual void Awake(){
		doneTrigger = false;
		tankMngObj = (TK_Manager)GameObject.Find("TankKitManager").GetComponent(typeof(TK_Manager));
	}
	
	public virtual void Start()
	{
		((SphereCollider)gameObject.GetComponent(typeof(SphereCollider))).isTrigger = false;
	}
	
	public virtual void FixedUpdate(){
		// Distance flown is summed each step, so with speed 100 and range 400 a shell that hits
		// nothing explodes after 4 seconds.
		transform.Translate(Vector3.forward * Time.deltaTime * speed);
		dist = dist + Time.deltaTime * speed;
		if(dist >= range) {
			Instantiate(ExploPtcl, transform.position, transform.rotation);
			Destroy(gameObject);
		}
	}
	
	public virtual void OnCollisionEnter(Collision collision){
		TK_HIT_PART tkHitPart = TK_HIT_PART.Unknown;
		TK_HIT_REGION tkHitRegion = TK_HIT_REGION.Front;
		
		
		foreach (ContactPoint cp in collision.contacts) {
	        if ( cp.otherCollider.gameObject.GetComponent(typeof(MeshFilter)) != null) {
				Mesh mesh = ((MeshFilter)cp.otherCollider.gameObject.GetComponent(typeof(MeshFilter))).mesh;
				
				Vector3 hitPos = cp.otherCollider.transform.InverseTransformPoint(cp.point);
				Vector3 center = cp.otherCollider.transform.InverseTransformPoint( cp.otherCollider.bounds.center);
				Vector3 extents = mesh.bounds.extents;
				
				// Offsets from the collider centre in the struck object's local space, as a
				// percent of its half size. An x offset of 1 on extent 2 gives 50, and a z offset
				// of 3 on extent 4 gives 75. The larger value wins, and z above the centre means
				// Front.
				float latDist = (hitPos.x - center.x) / extents.x * 100;
				float verDist = (hitPos.z - center.z) / extents.z * 100;
				
				
				if( Mathf.Abs(latDist) <= Mathf.Abs(verDist)){
					if( hitPos.z > center.z){tkHitRegion = TK_HIT_REGION.Front;}
					else {tkHitRegion = TK_HIT_REGION.Rear;}
					}
				else {
					if( hitPos.x > center.x){tkHitRegion = TK_HIT_REGION.Right;}
					else {tkHitRegion = TK_HIT_REGION.Left;} 
				 	}
				
				string colliderName = cp.otherCollider.name;
				
				if(colliderName == "Body") tkHitPart = TK_HIT_PART.Body;
				else if(colliderName == "Turret") tkHitPart = TK_HIT_PART.Turret;
				else if(colliderName == "LeftTrack") tkHitPart = TK_HIT_PART.LeftTrack;
				else if(colliderName == "RightTrack") tkHitPart = TK_HIT_PART.RightTrack;
				else tkHitPart = TK_HIT_PART.Unknown;
				
			}
	    }
		
		TK_TankCtl otherTankCtl = (TK_TankCtl)collision.gameObject.GetComponent(typeof(TK_TankCtl));
		// A shell ignores the tank that fired it, and doneTrigger lets only the first other
		// contact deal damage.
		if(otherTankCtl && otherTankCtl == motherTankCtl) return;
		
		if(doneTrigger){
			Debug.Log( "Got cha! on Enter" );
			return;
		}	
		doneTrigger = true;
		if(otherTankCtl) otherTankCtl.ProcessHit(motherTankCtl, shellInfo.damage, tkHitPart, tkHitRegion);
		tankMngObj.PlaySoundAtPosition(1, transform.position);
		Instantiate(ExploPtcl, transform.position, transform.rotation);
		Destroy(gameObject);
		
	}
}
