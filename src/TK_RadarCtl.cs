/*
 * Radar trigger that reports tanks or items entering it to its owning tank controller, chosen by
 * filter, while that owner exists and is not destroyed.
 */
using UnityEngine;

[System.Serializable]
public class TK_RadarCtl : MonoBehaviour {
	public TK_TankCtl motherCtl;
	
	public int filter = 0;
		// 1 = detect tanks (TK_EVENT.OnDetectTank)
		// 2 = detect items (TK_EVENT.OnDetectItem)
	
	
	public virtual void Start () {
		
	}
	
	public virtual void Update () {
		
	}
	

	public virtual void OnTriggerEnter (Collider other) {
		if(motherCtl && motherCtl.destroyedFlag == false) {
			// Only filter values 1 and 2 report anything; an object matching neither check is not
			// reported.
			if(filter == 1 && other.gameObject.GetComponent(typeof(TK_TankCtl))) {
				motherCtl.SendEventToMother(TK_EVENT.OnDetectTank, other.gameObject, "Detect Tank");
			}
			
			if(filter == 2 && other.gameObject.GetComponent(typeof(TK_ItemCtl))) {
				motherCtl.SendEventToMother(TK_EVENT.OnDetectItem, other.gameObject, "Detect Item");
			}
		}
	}
	
	public virtual void OnCollisionEnter (Collision collision) {
		Debug.Log(gameObject.name + " in Radar OnCollisionEnter" + collision.transform.gameObject.name);
	}
}
