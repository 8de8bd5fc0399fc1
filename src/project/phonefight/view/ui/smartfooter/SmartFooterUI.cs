/*
 * Shows the footer selected by FooterManager at the bottom of the screen and swaps it each time
 * the manager signals a change. For a change, optional background assets are loaded first, then
 * the old footer is hidden and any previous background assets are released. The new footer is then
 * built, run, and added to the container only when it reports FOOTER_READY. A transparent lock
 * cover can be added over the footer, and a forced lock keeps it in place against ordinary unlock
 * requests.
 */
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.model.footer;
using com.nordevo.project.phonefight.model.footer.impl;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.smartfooter.footers;
using com.nordevo.projet.phonefight.view.display;
using System.Collections.Generic;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.smartfooter
{
	public class SmartFooterUI : MobiMasterUI, ILockableUI
	{
		#region CONSTRUCTOR

		public static float HEIGHT = MobiDisplay.Get(116);

		public SmartFooterUI()
		{
			ForcedZValue = -900;
		}

		#endregion

		#region MODELS

		private FooterManager FooterManager 
		{
			get { return MainScene.Scene.FooterManager; }
		}

		#endregion

		#region ELEMENTS

		private FooterData currentFooterData;
		private FooterType currentFooterType;
		private Footer currentFooter;
		private Shape background;
		private Container footerContainer;
		private Shape header;

		#endregion

		#region INITIALISATION

		public override void InitializeUI()
		{
			// The cover starts with Alpha 0, so it is invisible when added by Lock.
			lockCover = new SimpleLockCover (MainScene.WIDTH, MobiDisplay.Get(100));
			lockCover.Alpha = 0;

			background = Pools.Shape.Create (ColorMaterialManager.GetInstance().GetMaterial(Color.white), MainScene.WIDTH, MobiDisplay.Get(100));
			footerContainer = Pools.Container.Create();
			header = Pools.Shape.Create();
			header.SpriteAssetID = new SpriteAssetID("smartfooter_top_separator");
			header.Y = MobiDisplay.Get(100);

			AddChild(background);
			AddChild(footerContainer);
			AddChild(header);
			
			// The footer is built right after the listener is added, so the first footer appears
			// without waiting for a change.
			FooterManager.AddNotifListener(Notif.CHANGE, onFooterChange);

			switchToNextFooter();
		}

		private void onFooterChange( Notif n )
		{
			switchToNextFooter();
		}

		#endregion

		#region SWITCH

		private void switchToNextFooter() 
		{
			currentFooterData = FooterManager.CurrentFooterData;
			// If there is no footer data, the current footer stays as it is.
			if(currentFooterData != null)
			{
				currentFooterType = currentFooterData.FooterType;
				if(currentFooterData.LocalBgSAID != null) {
					loadLocalAssets();
				}else{
					createFooter();
				}
			}
		}

		#endregion

		#region LOCAL ASSETS

		/// <summary>
		/// currentLocalAssetID is the background asset now in use. previousLocalAssetIDToRelease is
		/// the one still to be released after the new footer replaces the old one.
		/// </summary>
		private string currentLocalAssetID;
		private string previousLocalAssetIDToRelease;

		private void loadLocalAssets () 
		{
			// Loading is skipped when the ID is unchanged or is "smartfooter". In that case the
			// callback is called at once with null, so createFooter runs synchronously.
			if(currentFooterData.LocalBgSAID != null && currentFooterData.LocalBgSAID.AssetID != currentLocalAssetID && currentFooterData.LocalBgSAID.AssetID != "smartfooter" ) {
				if(currentLocalAssetID != null) {
					// The old ID is only stored here, not released. destroyFooter releases it
					// after the new assets have loaded and the old footer is gone.
					previousLocalAssetIDToRelease = currentLocalAssetID;
				}
				currentLocalAssetID = currentFooterData.LocalBgSAID.AssetID;
				MainScene.Scene.AssetsManager.StackAssetsForUisAndLoad (new List<string>{currentLocalAssetID}, new List<string> { "uiSmartFooter" }, Priority.LOW, onLocalAssetsLoaded);
			}else{
				onLocalAssetsLoaded (null);
			}
		}

		private void onLocalAssetsLoaded(Notif n) 
		{
			createFooter();
		}

		#endregion

		#region FOOTER

		private void createFooter() 
		{	
			if(currentFooterData != null)
			{
				// The old footer is hidden before the new one is built, which also releases any
				// pending previous background assets.
				destroyFooter();
				currentFooter = getNextFooter();
				if(currentFooter != null)
				{
					// The listener is attached before Run because the base Footer.Run dispatches
					// FOOTER_READY synchronously.
					currentFooter.AddNotifListener(Footer.FOOTER_READY, onFooterReady);
					currentFooter.Run();
				}
			}
		}

		private void destroyFooter() 
		{
			if(currentFooter != null) 
			{
				currentFooter.Hide();
				currentFooter = null;
			}

			// previousLocalAssetIDToRelease is cleared once released, so each ID is released
			// only once.
			if(previousLocalAssetIDToRelease != null) {
				MainScene.Scene.AssetsManager.ReleaseAssetsForUis(new List<string>{previousLocalAssetIDToRelease}, new List<string> { "uiSmartFooter" }); 
				previousLocalAssetIDToRelease = null;
			}
		}

		private void onFooterReady( Notif n ) 
		{
			// Removing the listener stops a second FOOTER_READY from adding and showing the footer
			// again.
			currentFooter.RemoveNotifListener(Footer.FOOTER_READY, onFooterReady);
			footerContainer.AddChild(currentFooter);
			currentFooter.Show();
		}

		private Footer getNextFooter() 
		{
			// Checks run in this order: DEFAULT type, PUB type, shop data, and finally the generic
			// FooterMil for everything else.
			if( currentFooterType.ID == FooterType.DEFAULT.ID)
				return new FooterDefault(currentFooterData);

			if( currentFooterType.ID == FooterType.PUB.ID)
				return new FooterBlank();

			if( currentFooterData is AbstractFooterShop)
				return new FooterMilShop(currentFooterData as AbstractFooterShop);

			return new FooterMil(currentFooterData);
		}

		#endregion

		#region INTERFACE

		override public void SetParams ( object param )
		{

		}

		override public void Destroy() 
		{
			// A footer still waiting for FOOTER_READY is destroyed without ever being shown.
			FooterManager.RemoveNotifListener(Notif.CHANGE, onFooterChange);
			if(currentFooter != null)
			{
				currentFooter.RemoveNotifListener(Footer.FOOTER_READY, onFooterReady);
				currentFooter.Destroy();
			}

			lockCover.Destroy();

			base.Destroy();
		}

		#endregion

		#region Lock

		private SimpleLockCover lockCover;

		/// <summary>
		/// Unlocking is ignored while a forced lock is active. For example, ForceLockUI(true) then
		/// LockUI(false) leaves the cover in place until ForceLockUI(false) is called.
		/// </summary>
		public void Lock(bool isLocked)
		{
			if (isLocked)
			{
				AddChild(lockCover);
			}
			else if (!forcedLock)
			{
				RemoveChild(lockCover);
			}
		}

		public void LockUI(bool isLocked)
		{
			Lock(isLocked);
		}

		private bool forcedLock;

		public void ForceLockUI(bool isLocked)
		{
			// The flag is set before calling LockUI, so ForceLockUI(false) clears it first and the
			// removal can then go through.
			forcedLock = isLocked;
			LockUI(isLocked);
		}

		#endregion
	}
}
