/*
 * Shows the mobi's face full-screen and keeps it in step with the mobi's current skin.
 * InitializeUI builds a Face on a clone of the live skin and listens to the live skin itself. When
 * a skin notif arrives, the assets the clone lacks are stacked for loading while a loader spins.
 * On completion, the assets only the clone used are released, the clone is overwritten from the
 * live skin, and the face laughs. Close and Destroy cancel any pending stack and remove the skin
 * listeners; Destroy also stops the gesture analyser and destroys the loader.
 */
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.mobis.faces;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.view.ui.mobiface
{
	public class MobiFaceUI : MobiMasterUI, INotifDispatcher, IStepByStepMissionAware
	{
		private MobiManager mobiManager;
		protected MissionStepNotif missionStepNotif;

		private Face face;
		private MobiFaceGestureAnalyser gestureAnalyser;
		private SkinDescription skinDesc;

		/// <summary>
		/// Id of the single pending asset stack, or null when none is pending; it is cleared both
		/// on completion and on cancel.
		/// </summary>
		private string assManagerStackId;
		private MiniLoaderAnim loaderAnim;

		public MobiFaceUI() : base()
		{
			mobiManager = MainScene.Scene.MobiManager;
		}

		public override void InitializeUI()
		{
			SkinDescription skin = mobiManager.MobiState.Skin;
			skinDesc = skin.Clone(); // on utilise un clone pour qu'actuellement les listener de faceManager puissent se rajouter (si déjà sur skin, two heavy)

			face = new Face(skinDesc, MainScene.WIDTH, MainScene.HEIGHT);
			// The listeners sit on the live skin, not on the clone, so the face keeps showing the
			// clone until the new assets are ready.
			skin.AddNotifListener("notifChange", onSkinChanged);
			skin.AddNotifListener("notifChangeAll", onSkinChanged);

			face.Interactive = true;
			AddChild(face);

			face.SetBasicBehavior(Face.BEHAVIOR_BREATHING, true);
			gestureAnalyser = new MobiFaceGestureAnalyser(face);

			loaderAnim = new MiniLoaderAnim(false);
			// Centres the loader on the scene, e.g. a loader 100 wide on a 640-wide scene gets X =
			// 270.
			loaderAnim.X = (MainScene.WIDTH - loaderAnim.Width) * 0.5f;
			loaderAnim.Y = (MainScene.HEIGHT - loaderAnim.Height) * 0.5f;
		}

		private void playLoaderAnim()
		{
			loaderAnim.Play();
			AddChild(loaderAnim);
		}

		private void stopLoaderAnim()
		{
			loaderAnim.Stop();
			RemoveChild(loaderAnim);
		}

		private void cancelAssManagerStack()
		{
			// With nothing pending this is a no-op, so Close, Destroy and every reload can call it
			// freely.
			if (assManagerStackId == null) return;

			assetsManager.CancelStackForUis(assManagerStackId);
			assManagerStackId = null;
		}

		private void processAssManagerStack()
		{
			// Cancelling first means a second skin change before the first load ends supersedes
			// it, since only one stack id is tracked.
			cancelAssManagerStack();

			SkinDescription skin = mobiManager.MobiState.Skin;

			Dictionary<string, object> differences = skinDesc.CompareAssetsIdsWith(skin);

			// Only the ids that CompareAssetsIdsWith reports under "new" are loaded, so assets the
			// clone already uses are not requested again.
			var ids = (List<string>)differences["new"];

			assManagerStackId = assetsManager.StackAssetsForUisAndLoad(ids, new List<string> { this.Name } , Priority.VERY_HIGH, onSkinLoadComplete);
			playLoaderAnim();
		}

		private void onSkinLoadComplete(Notif n)
		{
			// Cleared first so a later cancel does not target a stack that has already finished.
			assManagerStackId = null;

			SkinDescription skin = mobiManager.MobiState.Skin;

			Dictionary<string, object> differences = skinDesc.CompareAssetsIdsWith(skin);

			// The comparison is redone here, before the copy below, because once skinDesc matches
			// the live skin there is nothing left to release.
			var ids = (List<string>)differences["old"];

			assetsManager.ReleaseAssetsForUis(ids, new List<string> { this.Name });
			skinDesc.FromHashtable(skin.ToHashtable());

			Face.PlayBehavior(Face.BEHAVIOR_LAUGH);
			stopLoaderAnim();
		}

		private void onSkinChanged(Notif n)
		{
			// Other notif types sent under these names are ignored.
			if ((n is SkinModelNotif) == false) return;
			processAssManagerStack();
		}

		public override void Destroy()
		{
			gestureAnalyser.stop();
			gestureAnalyser.Destroy();

			cancelAssManagerStack();

			SkinDescription skin = mobiManager.MobiState.Skin;
			skin.RemoveNotifListener("notifChange", onSkinChanged);
			skin.RemoveNotifListener("notifChangeAll", onSkinChanged);

			if (loaderAnim != null)
			{
				loaderAnim.Destroy();
			}

			base.Destroy();
		}

		public override void Close()
		{
			// Does the same skin cleanup as Destroy but keeps the gesture analyser and the loader
			// alive.
			cancelAssManagerStack();

			SkinDescription skin = mobiManager.MobiState.Skin;
			skin.RemoveNotifListener("notifChange", onSkinChanged);
			skin.RemoveNotifListener("notifChangeAll", onSkinChanged);

			base.Close();
		}

		#region Getters / Setters

		public Face Face
		{
			get { return face; }
			private set { this.face = value; }
		}

		private StatesManager statesManager
		{
			get {
				return MainScene.Scene.StatesManager;
			}
		}

		public MobiFaceGestureAnalyser GestureAnalyser
		{
			get { return gestureAnalyser; }
		}

		public string UniqueName
		{
			get { return "uiMobiFace"; }
		}

		#endregion

		public void InitWithMissionsHistory(List<string> successSbsMissionsIds)
		{
		}

		public void SetMissionStep(MissionStepNotif ntf)
		{
		}
	}
}
