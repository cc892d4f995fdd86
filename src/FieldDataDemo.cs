/*
 * Converts the exp and lvl fields to and from a JSON object keyed "Exp" and "Lvl", using MiniJSON
 * dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

[System.SerializableAttribute]

public class FieldDataDemo {
	public int exp;
	public int lvl;

	public string SerializedValue{
		get{
			
			// Create the container for objects being serialized/deserialized
			Dictionary<string, object> _dictData = new Dictionary<string, object>
			{
				{ "Exp", exp},
				{ "Lvl",  lvl}
			};
		
			return Json.Serialize(_dictData);
		}
	}

	public void Deserialize(string jsonString){
		Dictionary<string, object> data = Json.Deserialize(jsonString) as Dictionary<string, object>;

		// A missing key throws, and JSON that is not an object leaves data null.
		exp = System.Convert.ToInt32 (data ["Exp"]);
		lvl = System.Convert.ToInt32 (data ["Lvl"]);
	}
}
