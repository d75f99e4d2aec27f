/*
 * Spawns one player tank with ID TANK0 at the world origin, turned 180 degrees about the vertical
 * axis, and drives it from the keyboard each frame. Space fires, W/S set forward, reverse or
 * neutral gear, A/D rotate the body, the left/right arrows turn the turret and the up/down arrows
 * move the gun. Auto fire is switched off, leaving firing to Space, and a button loads the Menu
 * scene.
 */
using System;

using UnityEngine;

[System.Serializable]
public class TKD_SimpleDemoCtl : MonoBehaviour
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
