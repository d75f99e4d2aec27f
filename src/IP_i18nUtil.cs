/*
 * Parses a plain-text language table into a Hashtable of strings and looks them up by scene. The
 * constructor stores the text and parses it at once. Lines starting with ':' switch the current
 * section, and a SCENE name line sets a prefix for later UI and INCODE keys. The two getters
 * rebuild that prefix to find a string.
 */
using UnityEngine;
using System.Collections;
using System;

// LANGUAGE ///////////////////////////////////////////////////
/// <summary>
/// i18n Util: Language System
/// </summary>
[System.Serializable]
public class IP_i18nUtil {
	public Hashtable hashtable;
	public string textBuffer;
	public IP_i18nUtil(string lngset){
		hashtable = new Hashtable();
		
		textBuffer = lngset;
		ReadLanguageResource();

	}
	public virtual void ReadLanguageResource(){
	
		string key = null;
		string value = null;
		
		string session = string.Empty;
		string scene = string.Empty;
		
		string[] aryOfText = textBuffer.Split('\n');
		// load Language.tab by id ex) common.eng
		for(int i=0; i< aryOfText.Length; i++){
			
			if(aryOfText[i].Trim() == string.Empty) {continue;}
			key = string.Empty;
			
			// A colon only in the first column marks a section header such as ':UI'. The trimmed
			// text after it becomes the section for the lines that follow.
			if(aryOfText[i].IndexOf(":") == 0) {
				key = aryOfText[i].Substring(aryOfText[i].IndexOf(":")+1);
				key = key.Trim();                 // trim white space
				session = key;
				key = string.Empty;
			}else {
				switch(session){
				case "GLOBAL" :
				case "SCENE" :
				if (aryOfText[i].IndexOf("=") != -1)	{
					key = aryOfText[i].Substring(0, aryOfText[i].IndexOf("="));
					value = aryOfText[i].Substring(aryOfText[i].IndexOf("=")+1);
					key = key.Trim();
					value = value.Trim();
				} else {
					Debug.Log("IP_i18nUtil Bad line : " + aryOfText[i]);
				}
				break;
				case "UI" :
				case "INCODE" :
				// UI and INCODE lines split at the first colon and are not trimmed, so 'start:
				// Start' stores ' Start' with its leading space.
				if (aryOfText[i].IndexOf(":") != -1){
					key = aryOfText[i].Substring(0, aryOfText[i].IndexOf(":"));
					value = aryOfText[i].Substring(aryOfText[i].IndexOf(":")+1);
				}else {
					Debug.Log("IP_i18nUtil Bad line : " + aryOfText[i]);
				}
				break;
				default :
					Debug.Log("IP_i18nUtil Bad Session : " + session);
				break;
				}
			}
			if(key != string.Empty) {
				
				switch(session ){
				case "": Debug.Log("IP_i18nUtil No Session for this line : " + aryOfText[i]); break;
				case "GLOBAL" : 
					switch(key){
					case "font" :  break;
					default :
							Debug.Log("IP_i18nUtil Bad line : " + aryOfText[i] ); 
						break;
					}
				break;
				case "SCENE" : 
					switch(key){
					case "name" :
						scene = value;
						 break;
					default :
							Debug.Log("IP_i18nUtil Bad line : " + aryOfText[i] ); 
						break;
					}
				break;
				case "UI" : 
				case "INCODE" : 
						// Keys are stored as scene + '_' + key. After ':SCENE', 'name = Title' and
						// ':UI', the line 'start:Start' gives 'Title_start'. Lines before any
						// scene name get the bare prefix '_' that GetGlobalString looks for.
						hashtable[scene + "_" + key] = value;				
					break;
				default:
				Debug.Log("IP_i18nUtil Bad Session for this line : " + session+ ", "+aryOfText[i]);
				break;
				}
				
			}
			
		}
	}
	
	
	/// <summary>
	/// Gets the local string.
	/// </summary>
	/// <returns>The local string.</returns>
	/// <param name="key">Key.</param>
	public virtual string GetLocalString(string key){
		// Prefixes the key with the loaded scene's name, matching how ReadLanguageResource stored
		// it, and turns form-feed characters in the value into line breaks. A missing key is
		// logged and yields an empty string.
		if(hashtable.ContainsKey(Application.loadedLevelName + "_" + key) ) {
			return hashtable[Application.loadedLevelName + "_" + key].ToString ().Replace("\u000C",	"\n");
		} else {
			Debug.Log ("IP_i18nUtil GetString, No such key "+ Application.loadedLevelName + "_" + key);
			return string.Empty;
		}
	}
		
	/// <summary>
	/// Gets the global string.
	/// </summary>
	/// <returns>The global string.</returns>
	/// <param name="key">Key.</param>
	public virtual string GetGlobalString(string key){
		if(hashtable.ContainsKey("_" + key) ) {
			return hashtable["_" + key].ToString().Replace("\u000C",	"\n");
		} else {
			Debug.Log ("IP_i18nUtil GetString, No such key "+ "_" + key);
			return string.Empty;
		}
	}
}
