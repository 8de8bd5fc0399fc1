/*
 * A horizontal bar of skin category buttons (eye, nose, mouth, hair, bg) with separators,
 * per-category "new" counters and an animated tooltip under the category currently being
 * generated. The buttons send their own "skinNotifLoadList" notifs when tapped. When the skin
 * manager reports "ON_SKIN_ITEM_WON", the counters refresh and the tooltip stops and shrinks away.
 * Show staggers the button icon pop-ins and, on the last button, sends OpenEndCommand to the
 * parent.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.skins.list;
using com.nordevo.project.phonefight.view.ui.skins.notifs;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.skins.menu
{
    public class SkinMenu : Container
	{
		//--------------------------------------
		// PRIVATE VARIABLES
		//--------------------------------------

		private Dictionary<string, SkinMenuBt> btsByCategID;
		private Container cntBts;

		private MovieClip tooltipGenerating;
		private CenteredContent cntTooltip;

		private Container cntNewCounters;
		private Container cntLastIcon;
		private List<string> iconIDs;
		Dictionary<string,Bullet> newCounters;

		//--------------------------------------
		// CONSTRUCTOR
		//--------------------------------------

		/**
		 * Constructor
		 */
		public SkinMenu () : base()
		{
			init();
		}

		SkinManager skinManager
		{
			get
			{
				return MainScene.Scene.SkinManager;
			}
		}

		//--------------------------------------
		// HANDLERS
		//--------------------------------------

		private void btUpHandler(Notif ntf)
		{
			SkinMenuBt bt = (SkinMenuBt)ntf.CurrentTarget;
			SkinNotif ntfListLoad = new SkinNotif("skinNotifLoadList");
			ntfListLoad.Part = bt.ID;
			DispatchNotif(ntfListLoad);
		}

		private void skinUpHandler(Notif ntf)
		{
			SkinNotif ntfListLoad = new SkinNotif("skinNotifLoadList");
			ntfListLoad.Part = "bg";
			// Send event
			DispatchNotif(ntfListLoad);
		}


		private void generateSkinHandler(Notif ntf)
		{
			updateNewCounters();

			tooltipGenerating.Stop();

			Tween.Create(cntTooltip)
			.To(0.25f,
				TweenParams.Create()
				.Scale(0));
		}

		//--------------------------------------
		// PRIVATE METHODS
		//--------------------------------------

		private void init()
		{
			// initBts must run first, because both later steps look buttons up in btsByCategID and
			// the counters also walk iconIDs.
			initBts();
			initGeneratingTooltip();
			initNewCounters();
		}

		private void initBts()
		{
			cntBts = Pools.Container.Create();
			AddChild(cntBts);

			btsByCategID = new Dictionary<string, SkinMenuBt>();

			Container cntSeparators = Pools.Container.Create();
			AddChild(cntSeparators);

			// List order sets left-to-right layout, and the last entry gets the end-bar button
			// with no separator after it.
			iconIDs = new List<string>();			// 1st : display order
			iconIDs.Add("eye");
			iconIDs.Add("nose");
			iconIDs.Add("mouth");
			iconIDs.Add("hair");
			iconIDs.Add("bg");
			
			SkinMenuBt bt;
			Shape separator;
			// offset is the running X: each button starts where the previous one ended.
			int offset = 0;
			ColorMaterial colorMaterial= ColorMaterialManager.GetInstance().GetMaterial(Color.white);

			for(int i=0, lit = iconIDs.Count; i<lit; i++)
			{
				string iconId = iconIDs[i];

				bt = new SkinMenuBt(iconId, colorMaterial, (i==lit-1 ? true : false));
				bt.X = offset;
				cntBts.AddChild(bt);
				btsByCategID[iconId] = bt;
				
				offset += (int)bt.Width;

				if(i!=lit-1)
				{
					separator = Pools.Shape.Create("skin_separator");
					// Once offset has moved past the button, this right-aligns the separator to
					// that button's right edge; for a 150-wide first button, X = 150 - separator
					// width.
					separator.X = offset - separator.Width;
					cntSeparators.AddChild(separator);
				}
				
				// only hair stays active until the skin tutorial is achieved
				if( !MainScene.Scene.MobiManager.MobiState.HasAchievedSbsMission("Mission_Tuto_Skin") && iconId != "hair")
				{
					// Deactivated buttons stay in btsByCategID, so the tooltip and counters still
					// find them.
					bt.Deactivate();
				}
			}
		}

		private void initGeneratingTooltip()
		{
			// A null category means nothing is being generated, so any tooltip still attached is
			// stopped and removed.
			string categ = MainScene.Scene.SkinManager.GeneratingSkinCateg;

			if (categ == null)
			{
				if (tooltipGenerating != null && tooltipGenerating.Parent != null)
				{
					tooltipGenerating.Stop();
					RemoveChild(tooltipGenerating);
				}
				return;
			}

			if (tooltipGenerating == null)
			{
				tooltipGenerating = new MovieClip("skin_anim_generation", 1, 2);
				tooltipGenerating.Loop = true;
				tooltipGenerating.Exposition = 8;
			}

			// categ must be one of the iconIDs keys; any other value makes the indexer throw
			// KeyNotFoundException.
			SkinMenuBt skinMenuBt = btsByCategID[categ];

			cntTooltip = Pools.CenteredContent.Create();
			// The tooltip sits 35% across the button and MobiDisplay.Get(150) below its top.
			cntTooltip.X = (int)(skinMenuBt.realX + skinMenuBt.Width * .35f);
			cntTooltip.Y = (int)(skinMenuBt.realY + MobiDisplay.Get(150));
			AddChild(cntTooltip);
			
			tooltipGenerating.Play(0);
			cntTooltip.AddChild(tooltipGenerating);

			// The listener is added only while a skin is generating, and Destroy removes it in
			// every case.
			MainScene.Scene.SkinManager.AddNotifListener("ON_SKIN_ITEM_WON", generateSkinHandler);
		}

		private void initNewCounters()
		{
			cntNewCounters = Pools.Container.Create();
			AddChild(cntNewCounters);

			newCounters = new Dictionary<string, Bullet>();

			SkinMenuBt skinMenuBt;
			Bullet bullet;
			// ic starts at 1, so the bullets pop in after 0.28, 0.36, 0.44, 0.52 and 0.60 s in
			// display order.
			int ic = 1;
			foreach(string iconId in iconIDs)
			{
				skinMenuBt = btsByCategID[iconId];

				bullet = new Bullet();
				bullet.X = (int)(skinMenuBt.realX + skinMenuBt.Width - MobiDisplay.Get(8f));
				bullet.Y = MobiDisplay.Get(90);
				bullet.Scale = 0;
				Tween.Create(bullet)
				.Delay(.2f + .08f * ic)
				.To(.3f,
					TweenParams.Create()
					.Scale(1)
					.Easing(Back.EaseOut));

				// Add throws if iconIDs ever holds the same id twice.
				newCounters.Add(iconId, bullet);

				cntNewCounters.AddChild(bullet);
				ic++;
			}

			updateNewCounters();
		}

		private void updateNewCounters()
		{
			int count = 0;
			Bullet bullet;
			
			foreach(string iconId in iconIDs)
			{
				count = skinManager.GetSkinItemsNewCountForCateg(iconId);
				bullet = newCounters[iconId];
				// The text is set even for zero, and alpha alone hides the bullet when there is
				// nothing new.
				bullet.Text = count.ToString();

				if (count > 0)
				{
					bullet.Alpha = 1;
				}
				else
				{
					bullet.Alpha = 0;
				}
			}
		}

		//--------------------------------------
		// PUBLIC METHODS
		//--------------------------------------

		public void Show()
		{
			float baseDelay = 0.2f;
			SkinMenuBt bt = null;
			
			// i runs over all children of cntBts, which holds only buttons, so i == lit-1 picks
			// the last button. baseDelay grows by 0.1/(i+1): 0.2, 0.3, 0.35, about 0.383 and about
			// 0.408 s.
			for(int i=0, lit = cntBts.NumChildren; i<lit; i++)
			{
				if( !(cntBts.GetChildAt(i) is SkinMenuBt) ) continue;
				
				bt = (SkinMenuBt)cntBts.GetChildAt(i);
				
				if(i != lit-1)
				{
					Tween.Create(bt)
					.Delay(baseDelay)
					.Apply(TweenParams.Create().OnComplete(new ShowBtCommand(bt)));
				}
				else
				{
					// The cast throws unless the parent is a MobiMasterUI, so the menu must be
					// added to such a UI before Show runs.
					Tween.Create(bt)
					.Delay(baseDelay)
					.Apply(TweenParams.Create().OnComplete(new ShowBtCommand(bt)))
					.Apply(TweenParams.Create().OnComplete(new OpenEndCommand((MobiMasterUI)this.parent)), false);
				}
				
				baseDelay += 0.1f/(i+1);
			}
		}

		override public void Destroy()
		{
			// Removing is harmless when initGeneratingTooltip returned early and never added the
			// listener.
			MainScene.Scene.SkinManager.RemoveNotifListener("ON_SKIN_ITEM_WON", generateSkinHandler);

			if (newCounters != null)
			{
				foreach(KeyValuePair<string, Bullet> bullet in newCounters)
				{
					bullet.Value.Destroy();
				}
			}

			if (tooltipGenerating != null)
			{
				tooltipGenerating.Destroy();
			}
			
			base.Destroy();
		}
	}
}
