/*
 * Startup variant of the entry point that restricts debug channels to an empty list and turns
 * debug output off, builds MainScene, then enables pooling, bracketing the construction with
 * optimisation start and end logs. Static helpers send messages to the LoadAssets and optim
 * channels only when their matching flag is true, wrapping optim messages in a tagged prefix. The
 * object-counting entry points return immediately; logTotalObjects formats the counter dictionary
 * into one warning line.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using com.nordevo.fw;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.collections.pools;

using com.nordevo.project.phonefight;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.utils;

///<summary>
///le script Main doit être attachée à une GameObject dans la scène initiale
///</summary>
public class MainBen : com.nordevo.fw.BasicMain 
{
	/// <summary>
	/// Gate for the three DebugOptim helpers; false by default, so each call costs only a flag
	/// test.
	/// </summary>
	public static bool B_DEBUG_OPTIM_ON = false;

	/// <summary>
	/// Gate for DebugShortCut and DebugShortCutErr, which log as warning and error respectively.
	/// </summary>
	public static bool B_DEBUG_SHORTCUT = false;
	public static void DebugShortCut( object message ) { if (MainBen.B_DEBUG_SHORTCUT == false) return; DebugUtils.Channel("LoadAssets").LogWarning( message ); }
	public static void DebugShortCutErr( object message ) { if (MainBen.B_DEBUG_SHORTCUT == false) return; DebugUtils.Channel("LoadAssets").LogError( message ); }

	/// <summary>
	/// Example: DebugOptim("load") logs OPTIM.LOG::[ load ] on the optim channel; the Start and End
	/// variants insert START:: or END:: after OPTIM.LOG::.
	/// </summary>
	public static void DebugOptim( string message ) { if (MainBen.B_DEBUG_OPTIM_ON == false) return; message="OPTIM.LOG::[ "+message+" ]"; DebugUtils.Channel("optim").Log( message ); }
	public static void DebugOptimStart( string message ) { if (MainBen.B_DEBUG_OPTIM_ON == false) return; message="OPTIM.LOG::START::[ "+message+" ]"; DebugUtils.Channel("optim").Log( message ); }
	public static void DebugOptimEnd( string message ) { if (MainBen.B_DEBUG_OPTIM_ON == false) return; message="OPTIM.LOG::END::[ "+message+" ]"; DebugUtils.Channel("optim").Log( message ); }

	// TOTAL_OBJECTS_COUNTER:
	static Dictionary<string, int> dTotalObjectsCounter = new Dictionary<string, int>();
	public static void DebugTotalObjects( string message ) { return; }
	public static void DebugTotalObjectsStack( string message ) { return; }
	public static void DebugTotalObjectsRelease( string message ) { return; }
	private static void logTotalObjects(  ) {
		string mess = string.Empty;
		Boolean bFirst = true;
		foreach (KeyValuePair<string,int> item in dTotalObjectsCounter) {
			// The separator goes before every entry but the first, in the dictionary's enumeration
			// order, e.g. entries a=1 and b=2 give "a=1 / b=2"; an empty dictionary logs an empty
			// string.
			if (bFirst == false) mess+=" / ";
			mess+=item.Key+"="+item.Value;
			bFirst=false;
		}
		DebugUtils.Channel("totalObjects").LogWarning(mess);
	}

    protected override Scene createScene(  )
    {
		DebugUtils.OnlyActivateChannels( new List<string>() {
			});
		// Channel restriction and the global switch are both set before the scene is built.
		DebugUtils.DEBUG_ON = false;

		MainBen.DebugOptimStart("CreateScene");
		MainScene scene = new MainScene(this);

		// Pools.ACTIVATED already defaults to true, so this assignment only matters if something
		// cleared it earlier.
		Pools.ACTIVATED = true;
		MainBen.DebugOptimEnd("CreateScene");

		return scene;
    }
    private MainScene MainScene
    {
        get { return scene as MainScene; }
    }
}
