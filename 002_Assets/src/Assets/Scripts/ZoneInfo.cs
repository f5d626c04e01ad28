/*
 * Stores a zone's name, info text and scene name.
 */
using UnityEngine;
using Boo.Lang;
[System.Serializable]
public class ZoneInfo:MonoBehaviour
{
	public string zone_name;
	public string zone_info;
	public string scene;
}
