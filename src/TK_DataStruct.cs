/*
 * Holds the data records for tanks, shells, upgrades and hit damage, plus the player's saved
 * upgrade levels. UserUpgradeInfo keeps upgrade values in a Hashtable and writes the whole table
 * to PlayerPrefs on every change, under a key built from its id. Because of that key, id must be
 * set before loading or saving. DamageByPartInfo scales damage by the part and side struck, and
 * TankInfo copies its fixed stats to another record.
 */
using UnityEngine;
using System.Collections;
using System;

// User's Save Data ///////////////////////////////////////////////////////////
[System.Serializable]
public class UserUpgradeInfo{
	public string id;
	public Hashtable upgradeInfoTable;
	
	public UserUpgradeInfo ()
	{
		upgradeInfoTable = new Hashtable();
	}
	
	public virtual int GetUpgradeValByKey(string key)
	{
		// An upgrade that was never set reads as level 0.
		if(upgradeInfoTable.ContainsKey(key) == false) return 0;
		return int.Parse(upgradeInfoTable[key].ToString());
	}
	
	public virtual void SetUpgradeValByKey( string key, int val)
	{
		upgradeInfoTable[key] = val;
		
		SaveUpgradeInfo();
	}
	
	public virtual void SaveUpgradeInfo()
	{
		string tmpStr = string.Empty;
  		foreach (var k in upgradeInfoTable.Keys){
			if(tmpStr != string.Empty) tmpStr += ";";
  			// Saved as 'key=value' pairs joined by ';', for example 'armor=2;speed=1'. Pair order
  			// follows the Hashtable and is not fixed.
  			tmpStr += k.ToString() + "=" + upgradeInfoTable[k].ToString();
  		}
		PlayerPrefs.SetString("TankKitUserUpgradeInfo_"+id, tmpStr);
	}
	public virtual void LoadUpgradeInfo()
	{
		upgradeInfoTable = new Hashtable();
		
		string[] aryOfStr = PlayerPrefs.GetString("TankKitUserUpgradeInfo_"+id).Split(';');
		for(int i=0; i< aryOfStr.Length;i++){
			
			string[] tmpArray = aryOfStr[i].Split('=');
			// Pieces without exactly one '=' are skipped, so an empty or missing save loads as an
			// empty table. A value that is not an integer makes int.Parse throw.
			if(tmpArray.Length == 2) upgradeInfoTable[tmpArray[0]] = int.Parse(tmpArray[1]);
			
		}
		
	}
	// for Develop: 
	public virtual void ResetAllData()
	{
		upgradeInfoTable = new Hashtable();
		
		PlayerPrefs.DeleteKey("TankKitUserUpgradeInfo_"+id);
	}
}

/// <summary>
/// Shell Info: Info data for TankKit
/// </summary>
[System.Serializable]
public class ShellInfo {
	public string id;
	public string name;
	public float damage;
	public float range;
}

/// <summary>
/// Upgrade info: Info data for TankKit
/// </summary>
[System.Serializable]
public class UpgradeInfo {
	public string title;
	public int arrayLength = 0;
	/// <summary>
	/// Each upgrade has fixed room for 11 entries, while arrayLength starts at 0 and is set
	/// separately from these arrays.
	/// </summary>
	public string[] name = new string[11];
	public int[] cost = new int[11];
	public string[] val = new string[11];
	public float step;
	public int max;
	public string description;
}

/// <summary>
/// Damage by part info.
/// to control hit damage var under internal effect
/// </summary>
[System.Serializable]
public class DamageByPartInfo {
	public float body_front = 1.0f;
	public float body_left = 1.0f;
	public float body_right = 1.0f;
	public float body_rear = 1.0f;
	public float turret_front = 1.0f;
	public float turret_left = 1.0f;
	public float turret_right = 1.0f;
	public float turret_rear = 1.0f;
	public float track = 1.0f;
	
	public DamageByPartInfo(){}
	/// <summary>
	/// Multiplies damage by the factor for the part and side struck, so 40 damage on Turret Front
	/// with turret_front 0.5 gives 20. Either track uses the track factor whatever the side, and
	/// Unknown parts take the damage unchanged. Every factor defaults to 1.
	/// </summary>
	public virtual float CalcDamageByPart(float damage, TK_HIT_PART hitPart, TK_HIT_REGION hitRegion){
		float ret = damage;
		if(hitPart == TK_HIT_PART.Body) 
		{
			switch(hitRegion){
				case TK_HIT_REGION.Front: ret = damage * body_front; break;
				case TK_HIT_REGION.Left: ret = damage * body_left; break;
				case TK_HIT_REGION.Right: ret = damage * body_right; break;
				case TK_HIT_REGION.Rear: ret = damage * body_rear; break;
				default: ret = damage; break;
				}
		}
		if(hitPart == TK_HIT_PART.Turret)
		{
			switch(hitRegion){
				case TK_HIT_REGION.Front: ret = damage * turret_front; break;
				case TK_HIT_REGION.Left: ret = damage * turret_left; break;
				case TK_HIT_REGION.Right: ret = damage * turret_right; break;
				case TK_HIT_REGION.Rear: ret = damage * turret_rear; break;
				default: ret = damage; break;
				}
		}

		if(hitPart == TK_HIT_PART.LeftTrack || hitPart == TK_HIT_PART.RightTrack)
			{ret = damage * track;}
		
		return ret;
	}
}
/// <summary>
/// Tank Info: Info data for TankKit
/// </summary>
[System.Serializable]
public class TankInfo {
	public string id;
	public string name;
	public string prefabName;
	public int maxArmor;
	public float maxSpeed;
	public float acceleration;
	public float reloadTime;
	public int shellType;
	public int shellCapacity;
	public float maxFuel;
	public float turretSpeed;
	public float gunSpeed;
	public float hawkeyeRadius;
	public float magnetRadius;
	public float resupplyTime;
	public int gold;
	public float depressionAngleLimit;
	public float elevationAngleLimit;
	
	public float weight;
	public Vector3 bodyCenter;
	public float bodyWidth;
	public float bodyHeight;
	// GLOBAL STATIC INFO + RESPONSE
	public int hitCount;
	public int reSupplyCount;
	
	public TankInfo(){}
	/// <summary>
	/// Copies every field except hitCount and reSupplyCount, which keep their values on the target.
	/// </summary>
	public virtual void CopyTo(TankInfo obj)
	{
		obj.id = id;
		obj.name = name;
		obj.prefabName = prefabName;
		obj.maxArmor = maxArmor;
		obj.maxSpeed = maxSpeed;
		obj.acceleration = acceleration;
		obj.reloadTime = reloadTime;
		obj.shellType = shellType;
		obj.shellCapacity = shellCapacity;
		obj.maxFuel = maxFuel;
		obj.turretSpeed = turretSpeed;
		obj.gunSpeed = gunSpeed;
		obj.hawkeyeRadius = hawkeyeRadius;
		obj.magnetRadius = magnetRadius;
		obj.resupplyTime = resupplyTime;
		obj.gold = gold;
		obj.depressionAngleLimit = depressionAngleLimit;
		obj.elevationAngleLimit= elevationAngleLimit;
		
		obj.weight = weight;
		obj.bodyCenter = bodyCenter;
		obj.bodyWidth = bodyWidth;
		obj.bodyHeight = bodyHeight;
	}
}
