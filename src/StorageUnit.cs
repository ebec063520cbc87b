/*
 * Keeps a named set of string values in memory and, when the unit is persistent, mirrors each
 * value into PlayerPrefs under a key built from the unit's key and the value's id. The constructor
 * reloads earlier values through an index entry that lists every id followed by '%'. Each Set
 * rewrites that index. The typed getters parse the stored text and fall back to 0, 0.0 or false.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class StorageUnit  {
	
	private string _key;
	private bool _persistent;
	private Dictionary<string,string> _variables;
	
	public string StorageKey {
		get { 
			return _key;
		}
	}
	
	/////////// CONSTRUCTOR /////////////////
	public StorageUnit (string pKey, bool pPersistent) {
		_key = pKey;
		_persistent = pPersistent;
		_variables = new Dictionary<string, string>();
		Load();
	}
	
	///////////// API /////////////////////
	public bool Has(string pID) {
		return _variables.ContainsKey(pID);
	}
	
	/// <summary>
	/// Values are stored as their ToString text. With overwrite false, an existing id keeps its old
	/// value, and a persistent unit still writes the current value back.
	/// </summary>
	public void Set(string pID, object value, bool overwrite) {
		if (!Has(pID) || overwrite) {
			_variables[pID] = value.ToString();
		}
		
		if (_persistent) {
			SaveValue(pID);
		}
	}
	
	public string GetString(string pID) {
		if (Has (pID)) {
			return _variables[pID];
		}
		return string.Empty;
	}
	
	public int GetInt(string pID) {
		if (!Has(pID)) {
			return 0;
		}
		
		int temp = 0;
		// Text that does not parse leaves temp at 0, so a malformed value reads the same as a
		// missing one.
		int.TryParse(_variables[pID], out temp);
		
		return temp;
	}
	
	public float GetFloat(string pID) {
		if (!Has(pID)) {
			return 0.0f;
		}
		
		float temp = 0.0f;
		float.TryParse(_variables[pID], out temp);
		
		return temp;
	}
	
	public bool GetBool(string pID) {
		if (!Has(pID)) {
			return false;
		}
		
		bool temp = false;
		bool.TryParse(_variables[pID], out temp);
		
		return temp;
	}
	
	public Dictionary<string,string> GetAll() {
		return _variables;
	}
	
	public void Delete() {
		if (!_persistent) {
			return;
		}
		
		foreach (KeyValuePair<string, string> kvp in _variables) {
			PlayerPrefs.DeleteKey(GetSaveKey(kvp.Key));
		}
		
		_variables = new Dictionary<string, string>();
	}
	
	public void Delete(string pID) {
		if (!Has(pID) || !_persistent) {
			return;
		}
		
		PlayerPrefs.DeleteKey(GetSaveKey(pID));
		_variables.Remove(pID);
	}
	
	/////////////////PRIVATE METHODS//////////
	private void SaveValue( string pID ) {		
		if (!_persistent) {
			return;
		}
		
		// Writes the one changed value, then rebuilds the index from all ids; for example, ids "a"
		// and "b" give "a%b%".
		PlayerPrefs.SetString(GetSaveKey(pID), _variables[pID]);
		
		string allKeys = string.Empty;
		
		foreach (KeyValuePair<string, string> var in _variables) {
			allKeys += var.Key + "%";
		}
		
		PlayerPrefs.SetString("_evrira_allkeys_" + _key, allKeys);
	}
	
	private void Load () {
		if (!_persistent) {
			return;
		}
		
		string loadKey = "_evrira_allkeys_" + _key;
		
		if (!PlayerPrefs.HasKey (loadKey)) {
			return;
		}
		
		string[] loadKeys = PlayerPrefs.GetString(loadKey).Split('%');
		
		// Ids whose value entry no longer exists in PlayerPrefs are skipped, so deleted values are
		// not restored.
		foreach(string k in loadKeys) {
			string saveKey = GetSaveKey(k);
			if (PlayerPrefs.HasKey(saveKey)) {
				_variables.Add (k, PlayerPrefs.GetString (saveKey));
			}
		}
	}
	
	////////////// GETTERS & FORMATERS /////////////
	
	private string GetSaveKey(string pID) {
		// Example: unit key "opts" and id "vol" give the fixed prefix followed by "opts_vol".
		return "_evrira_" + _key + "_" + pID;
	}
}
