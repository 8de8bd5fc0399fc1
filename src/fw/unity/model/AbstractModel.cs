using com.nordevo.fw.unity.core;

namespace com.nordevo.fw.unity.model
{
	/// <summary>
	/// Base of every model: an Actor registered on its scene under its actor id, so that
	/// Scene.GetModel(actorID) finds it.
	/// </summary>
	public class AbstractModel : Actor
	{
		public AbstractModel( string actorID, string sceneID ) : base( actorID, sceneID )
		{
		}
	}
}
