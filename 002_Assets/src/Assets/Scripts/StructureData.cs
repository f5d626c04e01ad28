/*
 * Stores a structure type string that starts as a placeholder until SetStructure replaces it.
 */
using UnityEngine;

[System.Serializable]
public class StructureData : MonoBehaviour {
	public string structure_type;

	public StructureData () {}

	public void Awake () {
		structure_type = "Starting Value";
	}
	
	public void SetStructure ( string st ){
		structure_type = st;
	}
}
