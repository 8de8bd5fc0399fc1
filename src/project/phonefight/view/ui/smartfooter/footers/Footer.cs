/*
 * Defines the base footer and two simple variants. A Footer keeps its FooterData and a white
 * background shape sized to the screen width. Run reports FOOTER_READY at once, and Hide destroys
 * the footer, so a hidden footer cannot be shown again. FooterBlank shows only that white
 * background. FooterDefault is a FooterMil that loads a fixed background asset from the
 * "smartfooter" bundle.
 */
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.model.footer;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.utils;
using UnityEngine;
namespace com.nordevo.project.phonefight.view.ui.smartfooter.footers 
{	
	public class Footer : Container 
	{
		public const string FOOTER_READY = "footer_ready";
		protected static float FOOTER_WIDTH = MainScene.WIDTH;
		protected static float FOOTER_HEIGHT = MobiDisplay.Get(100);
		public static float FooterWidth { get { return FOOTER_WIDTH; } }
		public static float FooterHeight { get { return FOOTER_HEIGHT; } }

		public Footer(FooterData data) 
		{
			this.footerData = data;
			// The white background is created for every footer, even when a subclass never adds it
			// as a child. Destroy releases it in either case.
			this.defaultBg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), FooterWidth, FooterHeight);
		}

		public Footer() : this(null) {
		}

		protected AssetsManager assetsManager 
		{
			get { return MainScene.Scene.AssetsManager; }
		}
		
		protected ItemsManager itemsManager 
		{
			get { return MainScene.Scene.ItemsManager; }
		}

		protected IStringToObject jsonParser 
		{
			get { return StringToObjectFactory.DefaultJsonParser; }
		}

		/// <summary>
		/// Returns "NO FOOTER TYPE" when the footer has no data, as FooterBlank does.
		/// </summary>
		public string Label { get { return footerData == null ? "NO FOOTER TYPE" : footerData.FooterType.ID; } }
		public FooterData footerData;
		protected Shape defaultBg;

		public override void Destroy() 
		{
			if(defaultBg != null) defaultBg.Destroy();
			base.Destroy ();
		}

		public virtual void Hide() 
		{
			Destroy();
		}

		public virtual void Show() 
		{

		}

		public virtual void Run() 
		{
			// Subclasses that need to load content first can override Run and dispatch
			// FOOTER_READY when they are done.
			DispatchNotif(new Notif(FOOTER_READY, true));
		}

		protected void debug(string m) {
			DebugUtils.Channel("jordan").Log("Footer : " + this.footerData.FooterType.ID + " : " + m);
		}
	}

	public class FooterBlank : Footer 
	{
		public FooterBlank() : base(null) 
		{
			AddChild(defaultBg);
			// This ready notification fires inside the constructor, before any listener can be
			// attached. SmartFooterUI picks up the one dispatched by Run instead.
			DispatchNotif(new Notif(FOOTER_READY, true));
		}
	}
	public class FooterDefault : FooterMil 
	{
		public FooterDefault(FooterData data) : base(data) 
		{
		}

		protected override void initBg()
		{
			// Replaces the FooterMil background with a fixed asset. onBgComplete is called once
			// the FooterMilBg reports COMPLETE.
			bg = new FooterMilBg();
			bg.AddNotifListener(Notif.COMPLETE, onBgComplete);
			bg.SetContent(new SpriteAssetID("smartfooter_bg_default", "smartfooter"));
		}
	}
}
