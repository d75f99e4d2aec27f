/*
 * Runs a tank selection and upgrade screen. Start loads the saved upgrade levels and the last
 * chosen tank ID from PlayerPrefs, lists the manager's tank IDs and spawns the chosen tank as a
 * demo model. Update lets the keyboard drive, turn, aim and fire that tank. OnGUI steps through
 * the ID list with wrapping arrow buttons and shows the current tank's stats. It also draws one
 * button per upgrade key that spends gold to raise that key's level in upgradeInfo. Every tank
 * change goes through SpawnTank, which keeps myTankIdx, myTankID and myTankCtl in step.
 */
using System;

using UnityEngine;

[System.Serializable]
public class TKD_SettingCtl : MonoBehaviour
{
	public TK_Manager tankMngObj;
	public TK_TankCtl myTankCtl;
	public UserUpgradeInfo upgradeInfo;
	/// <summary>
	/// Tank IDs in the order the manager's table enumerates its keys; myTankIdx indexes into this
	/// list and the arrow buttons cycle through it.
	/// </summary>
	public UnityScript.Lang.Array tankIDarr = new UnityScript.Lang.Array();
	public int myTankIdx = 0;
	public string myTankID;
	
	
	
	
	public virtual void CallBackFunc(TK_EVENT eid, TK_TankCtl tkCtl, GameObject go, string param)
	{
		string[] paramArr = param.Split(';');
	}
	
	public virtual void Start()
	{
		tankMngObj = ((TK_Manager)(GameObject.Find("TankKitManager").GetComponent(typeof(TK_Manager))));
		upgradeInfo = new UserUpgradeInfo();
		upgradeInfo.LoadUpgradeInfo();
		// PlayerPrefs returns an empty string when no ID has been saved, which is treated as a
		// first run: the default tank is picked and 100000 gold is granted.
		myTankID = PlayerPrefs.GetString("myTankID");
		if (myTankID == String.Empty)
		{
			myTankID = "TANK0";
			upgradeInfo.SetUpgradeValByKey("GOLD", 100000);
		}
		int idx = 0;
		// Records where the saved ID sits while filling the list, so the arrows continue from the
		// saved tank; if no key matches, myTankIdx keeps its initial 0 and the first listed tank
		// is shown.
		foreach (object tankKey in tankMngObj.tankInfoTable.Keys)
		{
			tankIDarr.Push(tankKey.ToString());
			if (myTankID == tankKey.ToString())
			{
				myTankIdx = idx;
			}
			idx++;
		}
		// Must come after the loop, since SpawnTank reads tankIDarr at myTankIdx.
		SpawnTank();
		tankMngObj.PlayBGM(0);
	}
	
	/// <summary>
	/// Replaces the shown tank with the one at myTankIdx and saves its ID so the next Start
	/// restores it. The controller is new each time, so the callback and the fixed settings below
	/// are set again on every switch.
	/// </summary>
	public virtual void SpawnTank()
	{
		if (myTankCtl)
		{
			// DestroyImmediate removes the old model at once, before the new one is spawned at the
			// same spot.
			UnityEngine.Object.DestroyImmediate(myTankCtl.gameObject);
		}
		myTankID = tankIDarr[myTankIdx].ToString();
		PlayerPrefs.SetString("myTankID", myTankID);
		TankInfo tankInfo = tankMngObj.GetTankInfoByID(myTankID);
		myTankCtl = tankMngObj.SpawnTank("DemoTank", "Demo", tankIDarr[myTankIdx].ToString(), new Vector3(6, 0, 0.7f), Quaternion.AngleAxis(230, Vector3.up));
		myTankCtl.CallBackFunction = CallBackFunc;
		myTankCtl.reloadTime = 1;
		myTankCtl.autoFireFlag = false;
	}
	
	/// <summary>
	/// GetKey stays true while a key is held, so Fire is requested on every frame that Space is
	/// down. W takes priority over S, and with neither held the gear is set to 0; the body, turret
	/// and gun pairs make no call when neither of their keys is held.
	/// </summary>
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
	
	/// <summary>
	/// Immediate-mode GUI runs several times per frame, but each GUI.Button returns true only on
	/// the event where it is clicked, so the actions inside run once per click.
	/// </summary>
	public virtual void OnGUI()
	{
		GUI.Label(new Rect(Screen.width / 2 - 120, 10, 240, 50), tankMngObj.ip_I18NObj.GetLocalString("ST0000"));
		if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height - 60, 200, 50), "Back to Menu"))
		{
			Application.LoadLevel("Menu");
		}
		if (GUI.Button(new Rect(100, 50, 100, 50), "<=="))
		{
			// Wraps below zero to the last entry: with 3 tanks, index 0 becomes -1 and then 2.
			myTankIdx--;
			if (0 > myTankIdx)
			{
				myTankIdx = tankIDarr.length - 1;
			}
			SpawnTank();
		}
		if (GUI.Button(new Rect(Screen.width - 200, 50, 100, 50), "==>"))
		{
			myTankIdx++;
			// Wraps past the end to the first entry: with 3 tanks, index 2 becomes 3 and then 0.
			if (myTankIdx > tankIDarr.length - 1)
			{
				myTankIdx = 0;
			}
			SpawnTank();
		}
		// SpawnTank keeps myTankID current, so the stats match the tank on screen.
		TankInfo tankInfo = tankMngObj.GetTankInfoByID(myTankID);
		GUI.Label(new Rect(120, 100, 240, 50), tankMngObj.ip_I18NObj.GetGlobalString(tankInfo.name));
		// The arguments fill the localized format string by position, so their order must match
		// its placeholders {0} to {11}.
		string labelText = String.Format(tankMngObj.ip_I18NObj.GetGlobalString("ST2001"), tankInfo.maxArmor, upgradeInfo.GetUpgradeValByKey("ARMOR"), tankInfo.maxSpeed, upgradeInfo.GetUpgradeValByKey("ENGINE"), tankInfo.reloadTime, upgradeInfo.GetUpgradeValByKey("RELOAD"), upgradeInfo.GetUpgradeValByKey("SHELL"), tankInfo.shellCapacity, tankInfo.resupplyTime, tankInfo.maxFuel, upgradeInfo.GetUpgradeValByKey("FUEL"), tankInfo.gold);
		GUI.Label(new Rect(120, 120, 840, 50), labelText);
		GUI.Label(new Rect(120, 140, 240, 50), String.Format(tankMngObj.ip_I18NObj.GetLocalString("ST2000"), upgradeInfo.GetUpgradeValByKey("GOLD")));
		UpgradeInfo upgradeItem = null;
		// Left column layout: each button sits 44 px below the previous one (40 + 40 * 0.1, cast
		// to int), giving tops at 170, 214, 258 and so on, down to 478 for the eighth key.
		int width = 400;
		int button_height = 40;
		int start_y = 170;
		int margin = 10;
		int offset_y = 0;
		int currentLevelVal = 0;
		string upgradeKey = "SHELL";
		upgradeItem = tankMngObj.GetUpgradeInfoByID(upgradeKey);
		currentLevelVal = upgradeInfo.GetUpgradeValByKey(upgradeKey);
		if (GUI.Button(new Rect(margin, start_y, width, button_height), GetUpgradeButtonText(upgradeKey)))
		{
			// The level check runs first, so cost is indexed only while the level is below max;
			// cost[level] is the price of the next level, and gold must be strictly greater than
			// it. Example: level 2 of max 5, cost[2] = 3000 and 100000 gold gives 97000 gold and
			// level 3.
			if (upgradeItem.max > currentLevelVal && upgradeInfo.GetUpgradeValByKey("GOLD") > upgradeItem.cost[currentLevelVal])
			{
				upgradeInfo.SetUpgradeValByKey("GOLD", upgradeInfo.GetUpgradeValByKey("GOLD") - upgradeItem.cost[currentLevelVal]);
				currentLevelVal++;
				upgradeInfo.SetUpgradeValByKey(upgradeKey, currentLevelVal);
			}
		}
		// Repeats the SHELL block for the next key, one row lower.
		upgradeKey = "RELOAD";
		offset_y = (int)(offset_y + (button_height + button_height * 0.1f));
		upgradeItem = tankMngObj.GetUpgradeInfoByID(upgradeKey);
		currentLevelVal = upgradeInfo.GetUpgradeValByKey(upgradeKey);
		if (GUI.Button(new Rect(margin, start_y + offset_y, width, button_height), GetUpgradeButtonText(upgradeKey)))
		{
			if (upgradeItem.max > currentLevelVal && upgradeInfo.GetUpgradeValByKey("GOLD") > upgradeItem.cost[currentLevelVal])
			{
				upgradeInfo.SetUpgradeValByKey("GOLD", upgradeInfo.GetUpgradeValByKey("GOLD") - upgradeItem.cost[currentLevelVal]);
				currentLevelVal++;
				upgradeInfo.SetUpgradeValByKey(upgradeKey, currentLevelVal);
			}
		}
		upgradeKey = "HAWKEYE";
		offset_y = (int)(offset_y + (button_height + button_height * 0.1f));
		upgradeItem = tankMngObj.GetUpgradeInfoByID(upgradeKey);
		currentLevelVal = upgradeInfo.GetUpgradeValByKey(upgradeKey);
		if (GUI.Button(new Rect(margin, start_y + offset_y, width, button_height), GetUpgradeButtonText(upgradeKey)))
		{
			if (upgradeItem.max > currentLevelVal && upgradeInfo.GetUpgradeValByKey("GOLD") > upgradeItem.cost[currentLevelVal])
			{
				upgradeInfo.SetUpgradeValByKey("GOLD", upgradeInfo.GetUpgradeValByKey("GOLD") - upgradeItem.cost[currentLevelVal]);
				currentLevelVal++;
				upgradeInfo.SetUpgradeValByKey(upgradeKey, currentLevelVal);
			}
		}
		upgradeKey = "ENGINE";
		offset_y = (int)(offset_y + (button_height + button_height * 0.1f));
		upgradeItem = tankMngObj.GetUpgradeInfoByID(upgradeKey);
		currentLevelVal = upgradeInfo.GetUpgradeValByKey(upgradeKey);
		if (GUI.Button(new Rect(margin, start_y + offset_y, width, button_height), GetUpgradeButtonText(upgradeKey)))
		{
			if (upgradeItem.max > currentLevelVal && upgradeInfo.GetUpgradeValByKey("GOLD") > upgradeItem.cost[currentLevelVal])
			{
				upgradeInfo.SetUpgradeValByKey("GOLD", upgradeInfo.GetUpgradeValByKey("GOLD") - upgradeItem.cost[currentLevelVal]);
				currentLevelVal++;
				upgradeInfo.SetUpgradeValByKey(upgradeKey, currentLevelVal);
			}
		}
		upgradeKey = "ARMOR";
		offset_y = (int)(offset_y + (button_height + button_height * 0.1f));
		upgradeItem = tankMngObj.GetUpgradeInfoByID(upgradeKey);
		currentLevelVal = upgradeInfo.GetUpgradeValByKey(upgradeKey);
		if (GUI.Button(new Rect(margin, start_y + offset_y, width, button_height), GetUpgradeButtonText(upgradeKey)))
		{
			if (upgradeItem.max > currentLevelVal && upgradeInfo.GetUpgradeValByKey("GOLD") > upgradeItem.cost[currentLevelVal])
			{
				upgradeInfo.SetUpgradeValByKey("GOLD", upgradeInfo.GetUpgradeValByKey("GOLD") - upgradeItem.cost[currentLevelVal]);
				currentLevelVal++;
				upgradeInfo.SetUpgradeValByKey(upgradeKey, currentLevelVal);
			}
		}
		upgradeKey = "FUEL";
		offset_y = (int)(offset_y + (button_height + button_height * 0.1f));
		upgradeItem = tankMngObj.GetUpgradeInfoByID(upgradeKey);
		currentLevelVal = upgradeInfo.GetUpgradeValByKey(upgradeKey);
		if (GUI.Button(new Rect(margin, start_y + offset_y, width, button_height), GetUpgradeButtonText(upgradeKey)))
		{
			if (upgradeItem.max > currentLevelVal && upgradeInfo.GetUpgradeValByKey("GOLD") > upgradeItem.cost[currentLevelVal])
			{
				upgradeInfo.SetUpgradeValByKey("GOLD", upgradeInfo.GetUpgradeValByKey("GOLD") - upgradeItem.cost[currentLevelVal]);
				currentLevelVal++;
				upgradeInfo.SetUpgradeValByKey(upgradeKey, currentLevelVal);
			}
		}
		upgradeKey = "MAGNET";
		offset_y = (int)(offset_y + (button_height + button_height * 0.1f));
		upgradeItem = tankMngObj.GetUpgradeInfoByID(upgradeKey);
		currentLevelVal = upgradeInfo.GetUpgradeValByKey(upgradeKey);
		if (GUI.Button(new Rect(margin, start_y + offset_y, width, button_height), GetUpgradeButtonText(upgradeKey)))
		{
			if (upgradeItem.max > currentLevelVal && upgradeInfo.GetUpgradeValByKey("GOLD") > upgradeItem.cost[currentLevelVal])
			{
				upgradeInfo.SetUpgradeValByKey("GOLD", upgradeInfo.GetUpgradeValByKey("GOLD") - upgradeItem.cost[currentLevelVal]);
				currentLevelVal++;
				upgradeInfo.SetUpgradeValByKey(upgradeKey, currentLevelVal);
			}
		}
		upgradeKey = "GREASE";
		offset_y = (int)(offset_y + (button_height + button_height * 0.1f));
		upgradeItem = tankMngObj.GetUpgradeInfoByID(upgradeKey);
		currentLevelVal = upgradeInfo.GetUpgradeValByKey(upgradeKey);
		if (GUI.Button(new Rect(margin, start_y + offset_y, width, button_height), GetUpgradeButtonText(upgradeKey)))
		{
			if (upgradeItem.max > currentLevelVal && upgradeInfo.GetUpgradeValByKey("GOLD") > upgradeItem.cost[currentLevelVal])
			{
				upgradeInfo.SetUpgradeValByKey("GOLD", upgradeInfo.GetUpgradeValByKey("GOLD") - upgradeItem.cost[currentLevelVal]);
				currentLevelVal++;
				upgradeInfo.SetUpgradeValByKey(upgradeKey, currentLevelVal);
			}
		}
		// Restarts the offset so the right column begins at the same height as the upgrade list.
		offset_y = 0;
		if (GUI.Button(new Rect(Screen.width - 110, start_y, 100, button_height), tankMngObj.ip_I18NObj.GetLocalString("ST0100")))
		{
			// Toggles between language indexes 0 and 1; any index other than 0 goes to 0.
			if (tankMngObj.languageIdx == 0)
			{
				tankMngObj.SetLanguage(1);
			}
			else
			{
				tankMngObj.SetLanguage(0);
			}
		}
		offset_y = (int)(offset_y + (button_height + button_height * 0.1f));
		if (GUI.Button(new Rect(Screen.width - 110, start_y + offset_y, 100, button_height), tankMngObj.ip_I18NObj.GetLocalString("ST0101")))
		{
			// Clears every stored upgrade level, then grants the same 100000 starting gold as a
			// first run.
			upgradeInfo.ResetAllData();
			upgradeInfo.SetUpgradeValByKey("GOLD", 100000);
		}
	}
	
	/// <summary>
	/// Builds a two-line caption from the localized title and description. It shows the next
	/// level's cost, or "max" once the level reaches upgradeItem.max, which also keeps cost from
	/// being indexed at max. Example: level 1 of 3 with cost[1] = 500 gives "(Cost : 500)" and
	/// "(1/3)".
	/// </summary>
	public virtual string GetUpgradeButtonText(string upgradeName)
	{
		UpgradeInfo upgradeItem = tankMngObj.GetUpgradeInfoByID(upgradeName);
		int currentLevelVal = upgradeInfo.GetUpgradeValByKey(upgradeName);
		return tankMngObj.ip_I18NObj.GetLocalString(upgradeItem.title) + " (Cost : " + (currentLevelVal >= upgradeItem.max ? "max" : upgradeItem.cost[currentLevelVal].ToString()) + ")\n" + tankMngObj.ip_I18NObj.GetLocalString(upgradeItem.description) + " (" + currentLevelVal + "/" + upgradeItem.max + ")";
	}
}
