/*
 * Spins a gold pickup and, once given a target, pulls it ever faster toward a point two units
 * above that target. It delivers its gold on arrival.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TK_ItemCtl : MonoBehaviour {
	public int gold;
	
	//--- for follow
	public Transform target;
	public float moveSpeed;
	public float speedSum;
	
	public virtual void Start() {
		moveSpeed = 8;
	}
	
	public virtual void Update(){
		transform.Rotate(0, Time.deltaTime * 50, 0);
		
		if(target){
			speedSum = speedSum + Time.deltaTime * 2;
			
			Vector3 targetPos = new Vector3(target.position.x, target.position.y + 2.0f, target.position.z);
			transform.position = Vector3.Slerp(transform.position, targetPos,  Time.deltaTime * (moveSpeed + speedSum));
			// Within half a unit, the gold goes to the target's TK_TankCtl as a 'gold;N' OnGetItem
			// event, and the pickup is destroyed either way.
			if(Vector3.Distance(transform.position, targetPos) < 0.5f ) {   // done
				// Got Cha!	
				TK_TankCtl targetTankCtl = (TK_TankCtl)target.gameObject.GetComponent(typeof(TK_TankCtl));
				if(targetTankCtl) targetTankCtl.SendEventToMother(TK_EVENT.OnGetItem, this.gameObject, "gold;" + gold);
				else {
					Debug.Log("WE LOST TARGET!!! from Item");
					}
				
				target = null;
				Destroy(this.gameObject);
			}
		}
		
	}
}
