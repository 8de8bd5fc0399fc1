using UnityEngine;
using com.nordevo.fw.unity.utils;

/// <summary>
/// Unity only attaches a MonoBehaviour whose class name matches its file name.
/// </summary>
public class UIConf : MonoBehaviour 
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
