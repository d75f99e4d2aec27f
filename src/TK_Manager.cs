/*
 * Loads tank, upgrade, shell and part-damage specs from a line-based text asset into hashtables
 * during Awake, then restores the saved language choice and builds a translation object from the
 * matching text asset. SpawnTank looks up a spec by ID, clones the named prefab from tankModels,
 * and InitAllSpec copies the spec onto that tank's controller. ApplyUpgradeInfo re-runs
 * InitAllSpec first and then layers each upgrade level on top, so repeated calls start from the
 * base spec rather than stacking. Music plays on this component's own AudioSource, while effects
 * use one-shot or tagged temporary objects, all scaled by the volume fields that PlayerPrefs
 * persists.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
[RequireComponent (typeof(AudioSource))]
public class TK_Manager : MonoBehaviour {
	/// <summary>
	/// Searched by GetGameObjectByName when the path's second segment is "Tank"; each prefab's
	/// object name is matched against the third segment.
	/// </summary>
	public GameObject[] tankModels;
	public GameObject[] damagedTankModels;
	public GameObject[] EtcPrefabs;
	public AudioClip[] soundClip;
	public AudioClip[] bgmClip;
	/// <summary>
	/// Music volume, pushed to the AudioSource only by PlayBGM and SaveVolumes; LoadVolumes sets it
	/// to 0.5 when nothing is stored.
	/// </summary>
	public float currentBGMVol = 1;
	public float currentSFXVol = 1;
	/// <summary>
	/// One text asset per language; SetLanguage indexes this array with languageIdx, so a saved
	/// index must stay within its length.
	/// </summary>
	public TextAsset[] languageSet;
	public IP_i18nUtil ip_I18NObj;
	public int languageIdx = 0;
	public TextAsset tankInfoTextData;
	/// <summary>
	/// Keyed by each TANK section's id value and rebuilt from scratch on every ReadTextConfig call.
	/// </summary>
	public Hashtable tankInfoTable;
	/// <summary>
	/// Keyed by section name; ApplyUpgradeInfo reads step or val from the RELOAD, HAWKEYE, ENGINE,
	/// ARMOR, FUEL, MAGNET and GREASE entries directly, so the config must define each of those
	/// sections.
	/// </summary>
	public Hashtable upgradeInfoTable;
	/// <summary>
	/// Keyed by the id inside each SHELLINFO section; tank controllers look it up as "SHELL" plus
	/// their numeric shellType.
	/// </summary>
	public Hashtable shellInfoTable;
	/// <summary>
	/// Replaced whenever a PARTDAMAGE header is read, so only the last such section's values
	/// remain.
	/// </summary>
	public DamageByPartInfo damageByPartInfo;
	
	
	/// <summary>
	/// Splits the path on '/', ignores segment 0, and treats segment 1 as the category and segment
	/// 2 as the prefab name, e.g. "TankKit Resource/Tank/DummyTank" gives category "Tank" and name
	/// "DummyTank". The path needs at least three segments. The first name match wins, and an
	/// unknown category or name logs the path and returns null.
	/// </summary>
	public virtual GameObject GetGameObjectByName (string name) {
		int idx = 0;
		string[] sa = name.Split('/');
	
		if(sa[1] == "Tank") {
			for(idx = 0; idx < tankModels.Length; idx++) {
				if(sa[2] == tankModels[idx].name) {
					return tankModels[idx];
				}
			}
		}
		
		if(sa[1] == "DamagedTank") {
			for(idx = 0; idx < damagedTankModels.Length; idx++) {
				if(sa[2] == damagedTankModels[idx].name) {
					return damagedTankModels[idx];
				}
			}
		}
		
		if(sa[1] == "Etc") {
			for(idx = 0; idx < EtcPrefabs.Length; idx++) {
				if(sa[2] == EtcPrefabs[idx].name) {
					return EtcPrefabs[idx];
				}
			}
		}
		
		Debug.Log("Huk!" + name);
		return null;
	}
	
	
	/// <summary>
	/// Parses the spec text before anything can query the tables, then restores the language index
	/// (0 when unset). SetLanguage also writes the index back to PlayerPrefs. Volumes are not
	/// loaded here; LoadVolumes has to be called on its own.
	/// </summary>
	public virtual void Awake () {
		ReadTextConfig(tankInfoTextData.text);
		
		if(PlayerPrefs.HasKey("languageIdx"))
			languageIdx = PlayerPrefs.GetInt("languageIdx");
		else
			languageIdx = 0;
		SetLanguage(languageIdx);
	}
	
	
	/// <summary>
	/// Only the music volume goes to the live AudioSource, because effects read currentSFXVol each
	/// time they play; both values are then persisted.
	/// </summary>
	public virtual void SaveVolumes() {
		audio.volume = currentBGMVol;
		
		PlayerPrefs.SetFloat("currentBGMVol", currentBGMVol);
		PlayerPrefs.SetFloat("currentSFXVol", currentSFXVol);
	}
	
	
	/// <summary>
	/// The music key alone decides whether both values are read or both fall back to 0.5. Loaded
	/// values reach the AudioSource only on the next PlayBGM or SaveVolumes.
	/// </summary>
	public virtual void LoadVolumes() {
		if(PlayerPrefs.HasKey("currentBGMVol")) {
			currentBGMVol = PlayerPrefs.GetFloat("currentBGMVol");
			currentSFXVol = PlayerPrefs.GetFloat("currentSFXVol");
		} else {
			currentBGMVol = 0.5f;
			currentSFXVol = 0.5f;
		}
	}

	
	/// <summary>
	/// Replaces whatever clip the shared AudioSource held and loops it at the current music volume;
	/// idx must be within bgmClip.
	/// </summary>
	public virtual void PlayBGM (int idx) {
		audio.clip = bgmClip[idx];
		audio.volume = currentBGMVol;
		
		audio.loop = true;
		audio.Play();
	}
	
	
	public virtual void StopBGM () {
		audio.Stop();
	}
	
		
	/// <summary>
	/// One-shot effect at the current effects volume; nothing is returned, so the caller cannot
	/// stop it early.
	/// </summary>
	public virtual void PlaySoundAtPosition (int idx, Vector3 pos) {
		AudioSource.PlayClipAtPoint(soundClip[idx], pos, currentSFXVol);
	}
	
	
	/// <summary>
	/// Builds a new object at pos that carries the tag, so ClearObjectsByTag can remove it later.
	/// The tag must be defined in the project before it can be assigned. Nothing here destroys the
	/// object when the clip ends; its removal is left to the caller or to ClearObjectsByTag.
	/// </summary>
	public virtual AudioSource PlaySoundAtPositionWithTag (int idx, Vector3 pos, string tag) {
		GameObject go = new GameObject("TempAudio");
		go.transform.position = pos;
		go.tag = tag;
		
		AudioSource source = (AudioSource) go.AddComponent(typeof(AudioSource));
		source.clip = soundClip[idx];
		source.volume = currentSFXVol;
		source.Play();

		return source;
	}
	
	
	/// <summary>
	/// Destroys every active object with the tag, such as the temporary audio objects above; Unity
	/// applies Destroy at the end of the frame.
	/// </summary>
	public virtual void ClearObjectsByTag (string tag) {
		foreach(GameObject go in GameObject.FindGameObjectsWithTag(tag)) {
			Destroy(go);
		}
	}
	
	
	
	
	/// <summary>
	/// Stores and persists the index, then rebuilds the translation object from that language's
	/// text asset.
	/// </summary>
	public virtual void SetLanguage (int idx) {
		this.languageIdx = idx;
		PlayerPrefs.SetInt("languageIdx", this.languageIdx);
		
		if(ip_I18NObj != null) {
			ip_I18NObj = null;
		}
		ip_I18NObj = new IP_i18nUtil(languageSet[languageIdx].text);
	}
	
	
	/// <summary>
	/// Text after "//" is dropped, a line starting with ':' opens a section, and "key = value"
	/// lines fill the object for the current section. Headers and keys may carry an index such as
	/// "name[3]", which is parsed out of the key. For example, ":TANK" starts a new TankInfo, then
	/// "maxSpeed = 45" sets its maxSpeed to 45. All three tables are cleared first, so a second
	/// call replaces the data rather than merging it.
	/// </summary>
	public virtual void ReadTextConfig (string param) {
		string key = null;
		string val = null;
		int array_idx = 0; string session = null;
		string comment = null;
		
		int numLine = 0;
		string thisLine = null;
		
		string[] linesOfTextConfig = param.Split('\n');
		
		
		// These hold the object currently being filled; headers replace them and key-value lines
		// write into the one the current section names.
		TankInfo tankInfo = null;
		UpgradeInfo upgradeInfo = null;
		ShellInfo shellInfo = null;
		
		tankInfoTable = new Hashtable();
		upgradeInfoTable = new Hashtable();
		shellInfoTable = new Hashtable();
		
		
		foreach(string textLine in linesOfTextConfig) {
			thisLine = textLine;
	
			// Line Process...
			numLine++;
			
			key = string.Empty;
			array_idx = -1;
			val = string.Empty;
			comment = string.Empty;
			
			// Everything from the first "//" onward counts as comment, e.g. "gold = 100 // start"
			// becomes "gold = 100"; a value therefore cannot contain "//".
			if(thisLine.IndexOf("//") != -1) {
				comment = thisLine.Substring(thisLine.IndexOf("//"));
				thisLine = thisLine.Replace(comment, string.Empty);
			}
			
			thisLine = thisLine.Trim();
			if(thisLine.IndexOf(":") == 0) {		// Session.
				key = thisLine.Substring(thisLine.IndexOf(":") + 1);
				key = key.Trim();
				
				if(key.IndexOf("[") != -1) {
					// The index is the text between the first '[' and the first ']', e.g.
					// "name[2]" gives 2 and leaves the key "name".
					array_idx = UnityBuiltins.parseInt(key.Substring(key.IndexOf("[")+1, key.IndexOf("]") - key.IndexOf("[") - 1));
					key = key.Replace("[" + array_idx + "]", string.Empty);
				} else {
					array_idx = -1;
				}
				
				session = key;
				// Headers only create objects. GLOBAL builds nothing. An unknown name is logged
				// but still becomes the session, so its key lines later fall to the no-section
				// branch and are ignored.
				switch(session) {
					case "GLOBAL":
					break;
					
					case "PARTDAMAGE":
						damageByPartInfo = new DamageByPartInfo();
					break;
					
					case "SHELL":
					case "RELOAD":
					case "HAWKEYE":
					case "ENGINE":
					case "ARMOR":
					case "FUEL":
					case "MAGNET":
					case "GREASE":
						// Each header makes a fresh entry under its own name, so repeating a
						// header replaces the earlier entry.
						upgradeInfo = new UpgradeInfo();
						upgradeInfoTable[session] = upgradeInfo;
					break;
					
					case "SHELLINFO":
						shellInfo = new ShellInfo();
					break;
					
					case "TANK":
						// The previous tank is stored only when the next TANK header arrives, or
						// after the loop, under whatever id it was given, so each TANK section
						// needs an id line.
						if(tankInfo != null)
							tankInfoTable[tankInfo.id] = tankInfo;
						
						tankInfo = new TankInfo();
					break;
					
					default:
						Debug.Log("Bad Session ID " + session + " at line " + numLine);
					break;
				}
			
			} else if (thisLine.IndexOf("=") != -1) {
				// Text before the first '=' is the key and the rest is the value, both trimmed,
				// e.g. "bodyCenter = 0,1.2,0.5" gives key "bodyCenter" and value "0,1.2,0.5".
				key = thisLine.Substring(0, thisLine.IndexOf("="));
				val = thisLine.Substring(thisLine.IndexOf("=") + 1);
				key = key.Trim();
				val = val.Trim();
				
				if(key.IndexOf("[") != -1) {
					array_idx = UnityBuiltins.parseInt(key.Substring(key.IndexOf("[")+1, key.IndexOf("]") - key.IndexOf("[") - 1));
					key = key.Replace("[" + array_idx + "]", string.Empty);
				} else {
					array_idx = -1;
				}
				// Lines are routed by the last header; lines before any header have a null session
				// and land in the default log.
				switch(session) {
					case "GLOBAL":
					break;
					
					case "PARTDAMAGE":
						switch(key) {
							case "body_front":
								damageByPartInfo.body_front = UnityBuiltins.parseFloat(val);
							break;
							
							case "body_left" :
								damageByPartInfo.body_left = UnityBuiltins.parseFloat(val);
							break;
							
							case "body_right":
								damageByPartInfo.body_right = UnityBuiltins.parseFloat(val);
							break;
							
							case "body_rear":
								damageByPartInfo.body_rear = UnityBuiltins.parseFloat(val);
							break;
							
							case "turret_front":
								damageByPartInfo.turret_front = UnityBuiltins.parseFloat(val);
							break;
							
							case "turret_left" :
								damageByPartInfo.turret_left = UnityBuiltins.parseFloat(val);
							break;
							
							case "turret_right":
								damageByPartInfo.turret_right = UnityBuiltins.parseFloat(val);
							break;
							
							case "turret_rear":
								damageByPartInfo.turret_rear = UnityBuiltins.parseFloat(val);
							break;
							
							case "track":
								damageByPartInfo.track = UnityBuiltins.parseFloat(val);
							break;
							
							default:
								Debug.Log("Bad key-val at line " + numLine + " with sessing " + session + ", ignored");
							break;
						}
					break;
					
					case "SHELL":
					case "RELOAD":
					case "HAWKEYE":
					case "ENGINE":
					case "ARMOR":
					case "FUEL":
					case "MAGNET":
					case "GREASE":
						upgradeInfo = upgradeInfoTable[session] as UpgradeInfo;
						
						switch(key) {
							case "title":
								upgradeInfo.title = val;
							break;
							
							case "name":
								// An unindexed name writes slot 0 and leaves arrayLength alone,
								// while unindexed cost and val reset it to 1. arrayLength ends as
								// the last index read plus one, so indexed lines should come in
								// ascending order: cost[0] to cost[4] gives 5, but cost[4]
								// followed by cost[0] gives 1.
								if(array_idx == -1) {
									upgradeInfo.name[0] = val;
								} else {
									upgradeInfo.name[array_idx] = val;
									upgradeInfo.arrayLength = array_idx+1;
								}
							break;
							
							case "cost":
								if(array_idx == -1) {
									upgradeInfo.cost[0] = UnityBuiltins.parseInt(val);
									upgradeInfo.arrayLength = 1;
								} else {
									upgradeInfo.cost[array_idx] = UnityBuiltins.parseInt(val);
									upgradeInfo.arrayLength = array_idx+1;
								}
							break;
							
							case "step":
								upgradeInfo.step = UnityBuiltins.parseFloat(val);
							break;
							
							case "val":
								if(array_idx == -1) {
									upgradeInfo.val[0] = val;
									upgradeInfo.arrayLength = 1;
								} else {
									upgradeInfo.val[array_idx] = val;
									upgradeInfo.arrayLength = array_idx+1;
								}
							break;
							
							case "max":
								upgradeInfo.max = UnityBuiltins.parseInt(val);
							break;
							
							case "description":
								upgradeInfo.description = val;
							break;
							
							default:
								Debug.Log("Bad key-val at line " + numLine + " with sessing " + session + ", ignored");
							break;
						}
						
					break;
					
					case "SHELLINFO":
						switch(key) {
							case "id":
								shellInfo.id = val;
								// The shell is stored as soon as its id is read; because the table
								// holds this same instance, keys before or after id all end up in
								// the stored shell.
								shellInfoTable[shellInfo.id] = shellInfo;
							break;
							
							case "name":
								shellInfo.name = val;
							break;
							
							case "damage":
								shellInfo.damage = UnityBuiltins.parseFloat(val);
							break;
							
							case "range":
								shellInfo.range = UnityBuiltins.parseFloat(val);
							break;
							
							default:
								Debug.Log("Bad key-val at line " + numLine + " with sessing " + session + ", ignored");
							break;
						}
					break;
					
					case "TANK":
						switch(key) {
							case "id":
								tankInfo.id = val;
							break;
							
							case "name":
								tankInfo.name = val;
							break;
							
							case "prefabName":
								tankInfo.prefabName = val;
							break;
							
							case "maxArmor":
								tankInfo.maxArmor = UnityBuiltins.parseInt(val);
							break;
							
							case "maxSpeed":
								tankInfo.maxSpeed = UnityBuiltins.parseFloat(val);
							break;
							
							case "acceleration":
								tankInfo.acceleration = UnityBuiltins.parseFloat(val);
							break;
							case "reloadTime":
								tankInfo.reloadTime = UnityBuiltins.parseFloat(val);
							break;
							
							case "shellType":
								tankInfo.shellType = UnityBuiltins.parseInt(val);
							break;
							
							case "shellCapacity":
								tankInfo.shellCapacity = UnityBuiltins.parseInt(val);
							break;
							
							case "maxFuel":
								tankInfo.maxFuel = UnityBuiltins.parseFloat(val);
							break;
							
							case "turretSpeed":
								tankInfo.turretSpeed = UnityBuiltins.parseFloat(val);
							break;
							
							case "gunSpeed":
								tankInfo.gunSpeed = UnityBuiltins.parseFloat(val);
							break;
							
							case "hawkeyeRadius":
								tankInfo.hawkeyeRadius = UnityBuiltins.parseFloat(val);
							break;
							
							case "magnetRadius":
								tankInfo.magnetRadius = UnityBuiltins.parseFloat(val);
							break;
							
							case "resupplyTime":
								tankInfo.resupplyTime = UnityBuiltins.parseFloat(val);
							break;
							
							case "gold":
								tankInfo.gold = UnityBuiltins.parseInt(val);
							break;
							
							case "depressionAngleLimit":
								tankInfo.depressionAngleLimit = UnityBuiltins.parseFloat(val);
							break;
							
							case "elevationAngleLimit":
								tankInfo.elevationAngleLimit = UnityBuiltins.parseFloat(val);
							break;
							
							case "weight":
								tankInfo.weight = UnityBuiltins.parseFloat(val);
							break;
							
							case "bodyCenter":
								// Expects three comma-separated numbers in x,y,z order.
								string[] list = val.Split(',');
								tankInfo.bodyCenter = new Vector3(UnityBuiltins.parseFloat(list[0]), UnityBuiltins.parseFloat(list[1]), UnityBuiltins.parseFloat(list[2]));
							break;
							
							case "bodyWidth":
								tankInfo.bodyWidth = UnityBuiltins.parseFloat(val);
							break;
							
							case "bodyHeight":
								tankInfo.bodyHeight = UnityBuiltins.parseFloat(val);
							break;
							
							default:
								Debug.Log("Bad key-val at line " + numLine + " with sessing " + session + ", ignored");
							break;
						}
					break;
					
					default:
						Debug.Log("No Session Assinged at line "+ numLine + ", ignored");
					break;
				}
				
			} else if (comment == string.Empty && thisLine.Length > 0) {
				Debug.Log("Line " + numLine + " have no meaning! : " + thisLine);
						
			}
	
		}
		
		// insert tankInfo last indexed..
		if(tankInfo != null)
			tankInfoTable[tankInfo.id] = tankInfo;
	}
	
	
	/// <summary>
	/// The lookups log and return null for a missing ID instead of throwing. SpawnTank checks for
	/// null, but InitAllSpec expects the ID to exist.
	/// </summary>
	public virtual TankInfo GetTankInfoByID (string id) {
		if(tankInfoTable.ContainsKey(id)) {
			return tankInfoTable[id] as TankInfo;
		} else {
			Debug.Log("In GetTankInfoByID, No such Tank Info : " + id);
			return null;
		}
	}
	
	
	public virtual UpgradeInfo GetUpgradeInfoByID (string id) {
		if(upgradeInfoTable.ContainsKey(id)) {
			return upgradeInfoTable[id] as UpgradeInfo;
		} else {
			Debug.Log("In GetUpgradeInfoByID, No such Upgrade Info : " + id);
			return null;
		}
	}
	
	
	public virtual ShellInfo GetShellInfoByID (string id) {
		if(shellInfoTable.ContainsKey(id)) {
			return shellInfoTable[id] as ShellInfo;
		} else {
			Debug.Log("In GetShellInfoByID, No such Shell Info : " + id);
			return null;
		}
	}
	
	
	/// <summary>
	/// Copies every base spec field onto the controller, fills current armor, fuel and shell count
	/// to their maxima, and derives mass and turning speed.
	/// </summary>
	public virtual void InitAllSpec (TK_TankCtl tankCtl, string tankInfoID) {
		TankInfo tankInfo = GetTankInfoByID(tankInfoID);
		
		tankCtl.maxArmor = tankInfo.maxArmor;
		tankCtl.maxSpeed = tankInfo.maxSpeed;
		tankCtl.acceleration = tankInfo.acceleration;
		tankCtl.reloadTime = tankInfo.reloadTime;
		
		tankCtl.shellType = tankInfo.shellType;
		// Shell spec key is "SHELL" plus the type, e.g. shellType 3 looks up "SHELL3"; a missing
		// entry leaves shellInfo null.
		tankCtl.shellInfo = GetShellInfoByID("SHELL"+tankCtl.shellType);
		tankCtl.shellCapacity = tankInfo.shellCapacity;
		
		tankCtl.maxFuel = tankInfo.maxFuel;
		
		tankCtl.turretSpeed = tankInfo.turretSpeed;
		tankCtl.gunSpeed = tankInfo.gunSpeed;
		
		tankCtl.hawkeyeRadius = tankInfo.hawkeyeRadius;
		tankCtl.magnetRadius = tankInfo.magnetRadius;
		tankCtl.resupplyTime = tankInfo.resupplyTime;
		
		tankCtl.gold = tankInfo.gold;
		
		tankCtl.depressionAngleLimit = tankInfo.depressionAngleLimit;
		tankCtl.elevationAngleLimit = tankInfo.elevationAngleLimit;
		
		tankCtl.weight = tankInfo.weight;
		tankCtl.bodyCenter = tankInfo.bodyCenter;
		tankCtl.bodyWidth = tankInfo.bodyWidth;
		tankCtl.bodyHeight = tankInfo.bodyHeight;
		
		
		// Example: weight 45 gives a mass of 45000.
		tankCtl.rigidbody.mass = tankCtl.weight * 1000;	// weight's unit is '톤'.
		
		// Turning speed is twice maxSpeed, capped at 50: maxSpeed 20 gives 40, and maxSpeed 30
		// gives 60, which is cut to 50.
		tankCtl.rotationSpeed = tankInfo.maxSpeed * 2;
		if(tankCtl.rotationSpeed > 50)
			tankCtl.rotationSpeed = 50;
		
		
		tankCtl.currentArmor = tankInfo.maxArmor;
		
		tankCtl.currentFuel = tankInfo.maxFuel;
		
		tankCtl.currentShellCount = tankInfo.shellCapacity;
		
	}
	
	
	/// <summary>
	/// Returns null when the spec is missing. Otherwise it clones the spec's prefabName from
	/// tankModels, names the clone exactly after the prefab, and sets the IDs before the specs. The
	/// prefab must carry a TK_TankCtl.
	/// </summary>
	public virtual TK_TankCtl SpawnTank (string tankID, string teamID, string tankInfoID, Vector3 pos, Quaternion rot) {
		TankInfo tankInfo = GetTankInfoByID(tankInfoID);
		if(tankInfo == null) return null;
		
		GameObject tankObj = GameObject.Instantiate(GetGameObjectByName("TankKit Resource/Tank/" + tankInfo.prefabName), pos, rot) as GameObject;
		tankObj.name = tankInfo.prefabName;
		
		TK_TankCtl tankCtl = tankObj.GetComponent(typeof(TK_TankCtl)) as TK_TankCtl;
		tankCtl.tankInfoID = tankInfoID;
		tankCtl.tankID = tankID;
		tankCtl.teamID = teamID;
		
		InitAllSpec(tankCtl, tankInfoID);
		
		return tankCtl;
	}
	
	
	/// <summary>
	/// Creates only the DummyTank placeholder and stores the spawn arguments and the callback on
	/// its TK_DummyTankCtl; nothing in this method spawns the real tank or calls the callback.
	/// </summary>
	public virtual void SpawnTankSafe (string tankID, string teamID, string tankInfoID, Vector3 pos, Quaternion rot, ICallable callbackF) {
		
		GameObject dummyTankObj = GameObject.Instantiate(GetGameObjectByName("TankKit Resource/Tank/DummyTank"), pos, rot) as GameObject;
		TK_DummyTankCtl dummyTankCtl = dummyTankObj.GetComponent(typeof(TK_DummyTankCtl)) as TK_DummyTankCtl;
		
		dummyTankCtl.tankID = tankID;
		dummyTankCtl.teamID = teamID;
		
		dummyTankCtl.tankInfoID = tankInfoID;
		
		dummyTankCtl.pos = pos;
		dummyTankCtl.rot = rot;
		
		dummyTankCtl.callbackF = callbackF;
	}
	
	
	/// <summary>
	/// Most categories add level times step to the base value. Example: RELOAD with base 5, level 3
	/// and step 0.5 gives 5 - 1.5 = 3.5, and the result is never allowed below 1.0.
	/// </summary>
	public virtual void ApplyUpgradeInfo (UserUpgradeInfo upInfo, TK_TankCtl tankCtl) {
		string key = null;
		UpgradeInfo upgradeInfo = null;
		int endIdx = 0;
		int idx = 0;
		string[] tList = null;
		
		
		InitAllSpec(tankCtl, tankCtl.tankInfoID);
		
		
		key = "SHELL";
		// For SHELL, the upgrade level itself becomes the shell type, replacing the base type.
		tankCtl.shellType = upInfo.GetUpgradeValByKey(key);
		tankCtl.shellInfo = GetShellInfoByID("SHELL"+tankCtl.shellType);	// need refreshing here.
		
		key = "RELOAD";
		upgradeInfo = GetUpgradeInfoByID(key);
		tankCtl.reloadTime = tankCtl.reloadTime - upInfo.GetUpgradeValByKey(key) * upgradeInfo.step;
		if(tankCtl.reloadTime < 1.0f)
			tankCtl.reloadTime = 1.0f;
		
		
		key = "HAWKEYE";
		upgradeInfo = GetUpgradeInfoByID(key);
		tankCtl.hawkeyeRadius = tankCtl.hawkeyeRadius + upInfo.GetUpgradeValByKey(key) * upgradeInfo.step;
		
		key = "ENGINE";
		upgradeInfo = GetUpgradeInfoByID(key);
		// ENGINE applies val entries 0 to level-1 one after another. Each entry "a,b,c" adds a to
		// acceleration and scales maxSpeed by (1+b) and rotationSpeed by (1+c). Example: maxSpeed
		// 40 with b = 0.1 twice gives 44, then 48.4. The level must not exceed the number of val
		// entries.
		endIdx = upInfo.GetUpgradeValByKey(key);
		for(idx = 0; idx < endIdx; idx++) {
			tList = upgradeInfo.val[idx].Split(',');		// ATTENTION : Seperator for VAL is a COMMA!!
			tankCtl.acceleration = tankCtl.acceleration + UnityBuiltins.parseFloat(tList[0]);
			tankCtl.maxSpeed = tankCtl.maxSpeed + tankCtl.maxSpeed * UnityBuiltins.parseFloat(tList[1]);
			tankCtl.rotationSpeed = tankCtl.rotationSpeed + tankCtl.rotationSpeed * UnityBuiltins.parseFloat(tList[2]);
		}
		
		// Upgraded turning can pass the base cap of 50 but is held at 80.
		if(tankCtl.rotationSpeed > 80)
			tankCtl.rotationSpeed = 80;
		
		key = "ARMOR";
		upgradeInfo = GetUpgradeInfoByID(key);
		// The sum is cut to an int, e.g. 100 + 3 × 2.5 = 107.5 becomes 107, and current armor is
		// refilled to match.
		tankCtl.maxArmor = (int)(tankCtl.maxArmor + upInfo.GetUpgradeValByKey(key) * upgradeInfo.step);
		tankCtl.currentArmor = tankCtl.maxArmor;
		
		key = "FUEL";
		upgradeInfo = GetUpgradeInfoByID(key);
		tankCtl.maxFuel = tankCtl.maxFuel + upInfo.GetUpgradeValByKey(key) * upgradeInfo.step;
		tankCtl.currentFuel = tankCtl.maxFuel;
		
		key = "MAGNET";
		upgradeInfo = GetUpgradeInfoByID(key);
		tankCtl.magnetRadius = tankCtl.magnetRadius + upInfo.GetUpgradeValByKey(key) * upgradeInfo.step;
		
		key = "GREASE";
		upgradeInfo = GetUpgradeInfoByID(key);
		tankCtl.turretSpeed = tankCtl.turretSpeed + upInfo.GetUpgradeValByKey(key) * upgradeInfo.step;
		// Gun speed gets a third of the turret gain, e.g. level 2 and step 3 give turret +6 and
		// gun +2.
		tankCtl.gunSpeed = tankCtl.gunSpeed + upInfo.GetUpgradeValByKey(key) * upgradeInfo.step/3f;
	}
}
