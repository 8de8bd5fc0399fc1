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
public class MainChristophe : com.nordevo.fw.BasicMain 
{
    protected override Scene createScene(  )
    {
		// Pooling is switched on before the scene is built here, so its constructor already draws
		// from the pools.
		Pools.ACTIVATED = true;
		DebugUtils.DEBUG_ON = true;
		// Only the "dev1" channel is left active; the other channels named below keep their
		// settings but are not switched on by this list.
		DebugUtils.OnlyActivateChannels( new List<string>() {
			"dev1",
		});
		// These channels print without timing information.
		DebugUtils.Channel("dev2").IsTimed = false;
		DebugUtils.Channel("debugDev2").IsTimed = false;

        MainScene scene = new MainScene(this);
		//
		// Réinitialisation de la conf.
		// Très utile pour tester les games flows.
		// Ca réinitialise les high scores, l'argent et les niveaux débloqués.
		//
		if (scene.DebugResetConfOnLaunch == true) {
			// Deletes every PlayerPrefs key, which resets saved scores, money and unlocked levels
			// before the game reads them.
			PlayerPrefs.DeleteAll();
		}

        return scene;
    }

    /// <summary>
    /// Logs the touched target, its name and its parent's name; Target must be a DisplayObject with
    /// a parent or the casts and Parent access throw.
    /// </summary>
    private void onMainUp( Notif n ) {
        TouchNotif touchNotif = n as TouchNotif;
		DebugUtils.Channel("debugDev2").Log("MainAlsarex onMainUp> "+touchNotif.Target.ToString());
		DebugUtils.Channel("debugDev2").Log("MainAlsarex onMainUp> "+(touchNotif.Target as DisplayObject).Name);
		DebugUtils.Channel("debugDev2").Log("MainAlsarex onMainUp> "+(touchNotif.Target as DisplayObject).Parent.Name);
    }

    private MainScene MainScene
    {
        get { return scene as MainScene; }
    }

	private void debug( string m ) {
		DebugUtils.Channel("dev2").Log("MainAlsarex > "+m);
	}
}
