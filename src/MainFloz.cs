using System.Collections.Generic;

using UnityEngine;

using com.nordevo.fw;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.collections.pools;

using com.nordevo.project.phonefight;
using com.nordevo.project.phonefight.conf;

///<summary>
///le script Main doit être attachée à une GameObject dans la scène initiale
///</summary>
public class MainFloz : com.nordevo.fw.BasicMain 
{
    protected override Scene createScene(  )
    {
		// Limits logging to these three channels; DEBUG_ON is left as it stands.
		DebugUtils.OnlyActivateChannels( new List<string>() {
			"dev3",
			"MobiMasterUI",
			"fw"
		});
		DebugUtils.Channel("MobiMasterUI").IsTimed = false;

        MainScene scene = new MainScene(this);

		// Pooling starts after scene construction, as in MainBen.
		Pools.ACTIVATED = true;

		return scene;
    }

    private MainScene MainScene
    {
        get { return scene as MainScene; }
    }
}
