/*
 * Spawns the TANK0 player tank at the origin facing 180 degrees, turns auto fire off and polls
 * keys every frame. Space fires and W/S pick the gear, falling back to 0 when neither is held. A/D
 * rotate the body and the arrow keys turn the turret and raise or lower the gun. A single button
 * returns to the Menu scene.
 */
using System;

using UnityEngine;

[System.Serializable]
public class TKD_Tutorial_1 : MonoBehaviour
{
	public TK_Manager tankMngObj;
	public TK_TankCtl myTankCtl;
	
	
	public virtual void Start()
	{
		tankMngObj = ((TK_Manager)(GameObject.Find("TankKitManager").GetComponent(typeof(TK_Manager))));
		myTankCtl = tankMngObj.SpawnTank("PlayerTank", "Player", "TANK0", Vector3.zero, Quaternion.Euler(0, 180, 0));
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
	}
	
	public virtual void OnGUI()
	{
		if (GUI.Button(new Rect(Screen.width / 2 - 100, 550, 200, 50), "Goto Menu"))
		{
			Application.LoadLevel("Menu");
		}
	}
}
