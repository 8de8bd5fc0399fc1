using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.core
{
/// <summary>
/// L'acteur est une classe qui s'inscrit à sa création auprès de la Scene.
/// </summary>
/// <example>
/// Classe qui étend Acteur ? Tu fais attention de les définir en tant que tels dans tes classes extensions.
/// </example>
/// <code>
/// Tu appelles l'acteur de cette façon :
/// var acteur = new Actor("monIdDacteur");
/// // ou var acteur = new Actor("monIdDacteur","monIdDeScene");
/// All you need is ActorID.
/// L'acteur gère bien les Unregister à la destruction de l'acteur (appel de la méthode destroy() de Actor)
/// </code>
	public class Actor : NotifDispatcher, IDestroyable
	{
		/// <summary>
		/// Registers with a scene on creation and unregisters in Destroy.
		/// </summary>
		private string actorID;
		private Scene scene;
		
		/// <summary>
		/// Actor est un objet inscrit à l'objet Scene par défaut.
		/// </summary>
		/// <param name="actorID">Actor I.</param>
		public Actor(string actorID) {
			this.init(actorID, Scene.DefaultSceneID);
		}
		
		/// <summary>
		/// Actor est un objet inscrit à une certaine Scene donnée.
		/// </summary>
		/// <param name="actorID">Actor I.</param>
		/// <param name="sceneID">Scene I.</param>
		public Actor(string actorID, string sceneID) {
			this.init(actorID, sceneID);
		}
		
		/// <summary>
		/// Initialisation : enregistre l'acteur dans la scene indiqueee.
		/// </summary>
		/// <param name="actorID">Actor I.</param>
		/// <param name="sceneID">Scene I.</param>
		protected virtual void init(string actorID, string sceneID){
			// The id is kept even when the scene lookup fails, leaving an actor with a null Scene.
			this.actorID = actorID;
			this.scene = Scene.GetScene(sceneID);
			if (this.scene == null) {
				DebugFW.ERROR("Impossible d'inscrire l'acteur à la Scene : Scene inexistante avec l'id "+sceneID);
				return;
			}
			this.scene.RegisterActor(this);
		}
		
		/// <summary>
		/// Gets the actor I.
		/// </summary>
		/// <value>The actor I.</value>
		public string ActorID{
			get{
				return actorID;
			}
		}
		
		/// <summary>
		/// Gets the scene.
		/// </summary>
		/// <value>The scene.</value>
		public Scene Scene{
			get{
				return scene;
			}
		}
		
		/// <summary>
		/// Destroy cette instance Actor :
		/// bien appeler cette méthode lors de la destruction de la classe extension.
		/// </summary>
		public override void Destroy () {
			// Skips unregistering when registration failed, then always runs the base destroy.
			if (this.scene is Scene) this.scene.UnregisterActor(this);
			base.Destroy();
		}
		
	}
}
