/*
 * Startup variant of the framework entry point that, when its scene is created, switches on object
 * pooling and debug output limited to two channels, then builds the project's MainScene.
 * isPopupOpen reads the scene's state manager to tell whether a popup state is current or the
 * message popup still holds content. Debug, DebugBugFlo, DebugBugDisplay and DebugPool send
 * strings to named channels, the last two as errors; the other static helpers do nothing.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using com.nordevo.fw;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.collections.pools;

using com.nordevo.project.phonefight;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui;

///<summary>
///le script Main doit être attachée à une GameObject dans la scène initiale
///</summary>
public class MainAlsarex : com.nordevo.fw.BasicMain 
{
	public static bool SUPER_TEST = false;
	protected override Scene createScene(  )
    {
		// Pool.Create and Pool.Release test Pools.ACTIVATED, so setting it here enables pooling
		// for every pool before MainScene is constructed.
		Pools.ACTIVATED = true;
		DebugUtils.DEBUG_ON = true;
		DebugUtils.OnlyActivateChannels( new List<string>() {
			"fw",
			"cmdBackDev2",
		});

        MainScene scene = new MainScene(this);

		return scene;
    }
    private MainScene MainScene
    {
        get { return scene as MainScene; }
    }
    private void onMainUp( Notif n ) {
    }

	public bool isPopupOpen() {
		bool isPopupOpen = false;
		// Either check alone sets the flag: the current state is listed in
		// States.LIST_OF_POPUP_STATES, or a UI registered as uiPopupMessage exists and is not
		// empty.
		if (States.LIST_OF_POPUP_STATES.Contains(MainScene.Scene.StatesManager.CurrentState) == true) {
			isPopupOpen = true;
		}
		// GetUI is called twice, once for the null test and once for the cast that reads IsEmpty.
		if ( MainScene.Scene.StatesManager.GetUI("uiPopupMessage") != null && (MainScene.Scene.StatesManager.GetUI("uiPopupMessage") as PopupMessageUI).IsEmpty == false) {
			isPopupOpen = true;
		}

		// Logged through the error path on every call, whatever the result.
		DebugFW.ERROR("#### isPopupOpen : "+isPopupOpen);
		return isPopupOpen;
    }

///
/// LOGS
///
    public static void Debug( string m ) {
		DebugUtils.Channel("dev2").Log(m);
	}
    public static void DebugBugFlo( string m ) {
		DebugUtils.Channel("bugDev3").Log("BUG_DEV3 > "+m);
	}
	public static void DebugBugDisplay( string m ) {
		DebugUtils.Channel("bugDisplayDev2").LogError("bugDisplayDev2 > "+m);
	}
	public static void DebugPool( string m ) {
		DebugUtils.Channel("poolDev2").LogError("DebugPool > "+m);
	}
	public static void DebugPoolObject( System.Object obj ) {
	}

	static Dictionary<string, int> dTotalObjectsCounter = new Dictionary<string, int>();
	public static void DebugTotalObjects( string message ) { return; }
	public static void DebugTotalObjectsStack( string message ) { return; }
	public static void DebugTotalObjectsRelease( string message ) { return; }
	private static void logTotalObjects(  ) {
	}

}
