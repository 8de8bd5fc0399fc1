/*
 * Tutorial overlay that keeps its finger, focus and smart face components in a dictionary keyed by
 * ID and as children of one container. Callers add, update, remove, replace or clear them with
 * lists of TutoComponentParam, whose ComponentType picks the class to build. Covered shows a
 * half-transparent black full-screen shape. InitializeUI must run before any other member, because
 * it creates the dictionary, the container and the cover.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.collections.pools;

using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.utils;

using com.nordevo.project.phonefight.view.ui.smartface;

using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;

namespace com.nordevo.project.phonefight.view.ui.tuto
{
	public class TutoUI : com.nordevo.project.phonefight.view.display.MobiMasterUI
	{
		/// <summary>
		/// Prefix of the IDs given to parameters that arrive without one; GetDefaultID appends a
		/// counter.
		/// </summary>
		private String default_id_prefix = "TutoComponent_DefaultID_";

		private Dictionary<String, TutoComponent> components;
		private int default_id_count;
		
		private Container componentsContainer;

		private ColorMaterial coverScreenMaterial;
		private Shape coverScreen;

		private bool covered;

		public TutoUI () : base ()
		{
			Name = "uiTuto";
		}

		public override void InitializeUI ()
		{
			components = new Dictionary<String, TutoComponent> ();

			componentsContainer = Pools.Container.Create ();

			default_id_count = 0;

			ForcedZValue = ZSortLevel.TUTO_LEVEL;

			AddChild (componentsContainer);

			// The cover is created here, but it becomes a child only when Covered is set to true.
			coverScreenMaterial = ColorMaterialManager.GetInstance ().GetMaterial (Color.black);
			coverScreen = Pools.Shape.Create (coverScreenMaterial, MainScene.WIDTH, MainScene.HEIGHT);
			coverScreen.Interactive = true;
			coverScreen.Alpha = .5f;
			coverScreen.ForcedZValue = -1190f;

			base.InitializeUI ();
		}

		private void initBtTest ()
		{
			BtColor bt = new BtColor (MobiDisplay.Get (50), MobiDisplay.Get (50), ColorEnum.GREEN, ColorEnum.RED);
			bt.AddNotifListener (BtNotif.ACTIVATE, onBtTestActivate);
			AddChild (bt);
		}

		private void onBtTestActivate (Notif n)
		{

		}

		/// <summary>
		/// ClearComponents also sets Covered to false, which removes the cover from the children
		/// before it is destroyed.
		/// </summary>
		public override void Destroy ()
		{
			ClearComponents ();
			coverScreen.Destroy ();
			base.Destroy ();
		}

		/// <summary>
		/// The counter is incremented first, so the first ID is the prefix followed by "1";
		/// InitializeUI resets the counter to 0.
		/// </summary>
		private String GetDefaultID ()
		{
			default_id_count++;
			return default_id_prefix + default_id_count.ToString ();
		}

		/// <summary>
		/// Returns null for ComponentType None; otherwise it builds the matching class and applies
		/// the parameter to it.
		/// </summary>
		private TutoComponent BuildComponent (TutoComponentParam param)
		{
			TutoComponent c = null;

			if (param.ComponentType == TutoComponentParam.TutoComponentType.Finger) {
				c = new TutoFingerComponent ();
			}

			if (param.ComponentType == TutoComponentParam.TutoComponentType.SmartFace) {
				c = new TutoSmartFaceComponent ();
			}
			
			if (param.ComponentType == TutoComponentParam.TutoComponentType.Focus) {
				c = new TutoFocusComponent ();
			}

			if (c != null) c.SetTutoComponentParam (param);

			return c;
		}

		
		/// <summary>
		/// The component built here is neither stored in components nor added to the container.
		/// </summary>
		private TutoComponent GetOrBuildComponent (TutoComponentParam param)
		{
			TutoComponent c = GetComponent (param.TutoComponentID);
			if (c == null) c = BuildComponent (param);
			return c;
		}

		private TutoComponent GetComponent (String id)
		{
			if (components.ContainsKey (id)) return components [id];
			return null;
		}

		/// <summary>
		/// id must be non-null, because Dictionary.ContainsKey throws ArgumentNullException for a
		/// null key; unknown IDs are ignored.
		/// </summary>
		private void RemoveComponent (String id)
		{
			if (components.ContainsKey (id)) {
				GetComponent (id).Destroy ();
				components.Remove (id);
			}
		}
		
		/// <summary>
		/// A null ID is written onto the caller's parameter object, so adding the same object again
		/// counts as a duplicate. An ID that is already present is ignored, and the old component
		/// stays unchanged.
		/// </summary>
		private void AddComponent (TutoComponentParam param)
		{
			if (param.TutoComponentID == null)
				param.TutoComponentID = GetDefaultID ();

			if (components.ContainsKey (param.TutoComponentID)) return;
			
			TutoComponent c = BuildComponent (param);
			components.Add (param.TutoComponentID, c);
			componentsContainer.AddChild (c);
		}

		/// <summary>
		/// Changes only an existing component; a parameter with a null or unknown ID builds
		/// nothing, and each component ignores a parameter of another type.
		/// </summary>
		private void UpdateComponent (TutoComponentParam param)
		{
			if (param.TutoComponentID == null) return;
			
			if (!components.ContainsKey (param.TutoComponentID)) return;
			
			TutoComponent c = components [param.TutoComponentID];
			c.SetTutoComponentParam (param);
		}

		public void ClearComponents()
		{
			// Looping over a copy keeps the enumeration valid even if a Destroy call changes
			// components; null values are skipped.
			Dictionary<String, TutoComponent> temp = new Dictionary<String, TutoComponent> (components);
			
			foreach (KeyValuePair<String, TutoComponent> kvp in temp) {
				if (kvp.Value != null) kvp.Value.Destroy ();
			}

			components.Clear ();

			Covered = false;
		}
		
		public void AddComponents(List<TutoComponentParam> listParams)
		{
			foreach (TutoComponentParam param in listParams) {
				AddComponent (param);
			}
		}
		
		public void RemoveComponents(List<TutoComponentParam> listParams)
		{
			foreach (TutoComponentParam param in listParams) {
				RemoveComponent (param.TutoComponentID);
			}
		}
		
		public void ReplaceComponents(List<TutoComponentParam> listParams)
		{
			ClearComponents ();
			AddComponents (listParams);
		}
		
		public void UpdateComponents(List<TutoComponentParam> listParams)
		{
			foreach (TutoComponentParam param in listParams) {
				UpdateComponent (param);
			}
		}

		public bool Covered
		{
			get { return covered; }
			set {
				covered = value;
				// componentsContainer is added again after coverScreen so that it comes after the
				// cover in child order; false removes only the cover.
				if (covered) {
					AddChild(coverScreen);
					AddChild(componentsContainer);
				} else {
					RemoveChild(coverScreen);
				}
			}
		}

		public bool Cleared
		{
			get {
				if (componentsContainer == null) return true;
				// True before InitializeUI; after it, true only when the screen is uncovered and
				// the container has no children.
				return !Covered && componentsContainer.NumChildren <= 0;
			}
		}
	}
}
