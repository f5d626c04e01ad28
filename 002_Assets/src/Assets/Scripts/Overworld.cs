/*
 * Holds four zone names in the LEVEL_NAMES list. Start and Update do nothing.
 */
using UnityEngine;

[System.Serializable]
public class Overworld : MonoBehaviour {
	// constants
	protected readonly Boo.Lang.List LEVEL_NAMES;

	public Overworld () {
		LEVEL_NAMES = new Boo.Lang.List(new object[] {"Gate of Origin", "Shore of Void", "Fruitflower Peaks", "Outlaws' Marsh"}, true);
	}



	public void Start ( ){
	}
	
	public void Update ( ){
		
	}
}
