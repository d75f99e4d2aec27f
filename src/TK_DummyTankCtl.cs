using UnityEngine;
using System;

[System.Serializable]
public class TK_DummyTankCtl : MonoBehaviour {
	public string tankID;
	public string teamID;
	public string tankInfoID;
	public Vector3 pos;
	public Quaternion rot;
	
	public Boo.Lang.ICallable callbackF;
	
	public UnityScript.Lang.Array collArray;
	
	private bool failed;
	
	public virtual void Start() {
		collArray = new UnityScript.Lang.Array();
	}
	
	/// <summary>
	/// Once the physics body sleeps, the spot counts as clear only if every recorded contact was
	/// with Terrain.
	/// </summary>
	public virtual void Update(){
		if(this.rigidbody.IsSleeping()){
			for( int i=0; i< collArray.length ; i++){
				Collision coll = collArray[i] as Collision;
				if(coll.gameObject.name != "Terrain"){
					// Callback arguments are ok flag, tankID, teamID, tankInfoID, pos, rot, in
					// that order.
					callbackF.Call(new object[] { false, tankID, teamID, tankInfoID, pos, rot});
					Destroy(this.gameObject);
					return;
				}
			}
			callbackF.Call(new object[] { true, tankID, teamID, tankInfoID, pos, rot} );
			Destroy(this.gameObject);
		}
	}
	
	public virtual void OnCollisionEnter(Collision collision){
		Debug.Log("Huk "+ collision.gameObject.name);
		// Any non-Terrain contact fails the spot at once, calling back only for the first one
		// before Destroy takes effect; Terrain contacts are kept for the check at rest.
		if(failed) return;
		if(collision.gameObject.name != "Terrain") {
			failed = true;
			callbackF.Call(new object[] { false, tankID, teamID, tankInfoID, pos, rot});
			Destroy(this.gameObject);
		}
		else collArray.Push(collision);
	}
}
