/*
 * Spawns a keyboard-driven player tank as the simpler demos do, but also attaches a callback that
 * writes each tank event to the Unity log. A right click casts a ray from the main camera through
 * the cursor. If the ray hits a collider, an enemy tank with a random ID is spawned at the hit
 * point with auto fire on and the same logging callback, so events from both tanks reach the
 * console.
 */
using System;

using UnityEngine;

[System.Serializable]
public class TKD_Tutorial_2 : MonoBehaviour
{
	public TK_Manager tankMngObj;
	public TK_TankCtl myTankCtl;
	
	
	/// <summary>
	/// Logs one line per event. Collision, hit, item and detection events also print go.name and so
	/// read the other object, while the rest use only the tank. Any other id falls to the last
	/// branch, which prints tankID instead of the object name.
	/// </summary>
	public virtual void CallBackFunc(TK_EVENT eid, TK_TankCtl tkCtl, GameObject go, string param)
	{
		string[] paramArr = param.Split(';');
		if (eid == TK_EVENT.OnHello)
		{
			Debug.Log("Tank OnHello : " + tkCtl.gameObject.name);
		}
		else if (eid == TK_EVENT.OnCollision)
		{
			Debug.Log("Tank OnCollision : " + tkCtl.gameObject.name + " with gameObject " + go.name);
		}
		else if (eid == TK_EVENT.OnReadyToFire)
		{
			Debug.Log("Tank OnReadyToFire : " + tkCtl.gameObject.name);
		}
		else if (eid == TK_EVENT.OnOutOfGas)
		{
			Debug.Log("Tank OnOutOfGas : " + tkCtl.gameObject.name);
		}
		else if (eid == TK_EVENT.OnMoveDone)
		{
			Debug.Log("Tank OnMoveDone : " + tkCtl.gameObject.name);
		}
		else if (eid == TK_EVENT.OnHit)
		{
			Debug.Log("Tank OnHit : " + tkCtl.gameObject.name + " hit by " + go.name);
		}
		else if (eid == TK_EVENT.OnOutOfAmmo)
		{
			Debug.Log("Tank OnOutOfAmmo : " + tkCtl.gameObject.name);
		}
		else if (eid == TK_EVENT.OnGetItem)
		{
			Debug.Log("Tank OnGetItem : " + tkCtl.gameObject.name + " with item " + go.name);
		}
		else if (eid == TK_EVENT.OnDetectTank)
		{
			Debug.Log("Tank OnDetectTank : " + tkCtl.gameObject.name + " with tank " + go.name);
		}
		else if (eid == TK_EVENT.OnDetectItem)
		{
			Debug.Log("Tank OnDetectItem : " + tkCtl.gameObject.name + " with item " + go.name);
		}
		else if (eid == TK_EVENT.OnBye)
		{
			Debug.Log("Tank OnBye : " + tkCtl.gameObject.name);
		}
		else
		{
			Debug.Log("Bad EventID : " + eid + " From " + tkCtl.tankID);
		}
	}
	
	public virtual void Start()
	{
		tankMngObj = ((TK_Manager)(GameObject.Find("TankKitManager").GetComponent(typeof(TK_Manager))));
		myTankCtl = tankMngObj.SpawnTank("PlayerTank", "Player", "TANK0", Vector3.zero, Quaternion.Euler(0, 180, 0));
		myTankCtl.CallBackFunction = CallBackFunc;
		myTankCtl.autoFireFlag = false;
	}
	
	public virtual void Update()
	{
		if (Input.GetKey(KeyCode.Space))
		{
			myTankCtl.Fire();
		}
		if (Input.GetKey(KeyCode.W))
		{
			myTankCtl.SetGear(1);
		}
		else if (Input.GetKey(KeyCode.S))
		{
			myTankCtl.SetGear(-1);
		}
		else
		{
			myTankCtl.SetGear(0);
		}
		if (Input.GetKey(KeyCode.A))
		{
			myTankCtl.BodyRotateByDirection(-1);
		}
		else if (Input.GetKey(KeyCode.D))
		{
			myTankCtl.BodyRotateByDirection(1);
		}
		if (Input.GetKey(KeyCode.LeftArrow))
		{
			myTankCtl.TurnTurret(-1);
		}
		else if (Input.GetKey(KeyCode.RightArrow))
		{
			myTankCtl.TurnTurret(1);
		}
		if (Input.GetKey(KeyCode.UpArrow))
		{
			myTankCtl.MoveGun(-1);
		}
		else if (Input.GetKey(KeyCode.DownArrow))
		{
			myTankCtl.MoveGun(1);
		}
		RaycastHit hit;
		// GetMouseButtonDown is true only in the frame the button goes down, so each right click
		// spawns at most one enemy, however long it is held.
		if (Input.GetMouseButtonDown(1))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit))
			{
				// Random.Range with int bounds excludes the upper bound, so the IDs run from TANK0
				// to TANK11.
				TK_TankCtl enemyCtl = tankMngObj.SpawnTank("EnemyTank", "Enemy", "TANK" + UnityEngine.Random.Range(0, 12), hit.point, Quaternion.identity);
				enemyCtl.CallBackFunction = CallBackFunc;
				enemyCtl.autoFireFlag = true;
			}
		}
	}
	
	public virtual void OnGUI()
	{
		if (GUI.Button(new Rect(Screen.width / 2 - 100, 550, 200, 50), "Goto Menu"))
		{
			Application.LoadLevel("Menu");
		}
	}
}
