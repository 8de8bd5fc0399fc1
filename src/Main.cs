using UnityEngine;

using com.nordevo.fw;
using com.nordevo.fw.unity.view.display;

using com.nordevo.project.phonefight;

///<summary>
///le script Main doit être attachée à une GameObject dans la scène initiale
///</summary>
public class Main : com.nordevo.fw.BasicMain 
{
    /// <summary>
    /// Returns the game's MainScene instead of the plain framework Scene; BasicMain.Start stores
    /// the result in scene.
    /// </summary>
    protected override Scene createScene(  )
    {
		return new MainScene(this);
    }
    
    /// <summary>
    /// Typed view of the inherited scene field; null if the scene is not a MainScene.
    /// </summary>
    private MainScene MainScene
    {
        get { return scene as MainScene; }
    }
}
