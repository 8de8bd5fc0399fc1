/*
 * Footer background container that can be filled three ways: from a local sprite asset, from an
 * image downloaded by URL, or with a plain white rectangle of footer size. Each path adds one
 * interactive shape and then dispatches COMPLETE. The local and default paths do so before
 * returning, while the URL path waits for the download to finish. Destroy unhooks and destroys the
 * downloader if one was started.
 */
using UnityEngine;


using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;

using com.nordevo.project.phonefight.view.components;

using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.enums;


namespace com.nordevo.project.phonefight.view.ui.smartfooter.footers
{
	public class FooterMilBg : Container
	{
		public Shape bg;
		DistantFileAvailablerStack distantImgLoader;

		public FooterMilBg () : base()
		{

		}

		public void SetContent (SpriteAssetID s)
		{
			this.bg = Pools.Shape.Create ();
			this.bg.SpriteAssetID = s;
			this.bg.Interactive = true;
			AddChild (this.bg);

			DispatchNotif (new Notif (Notif.COMPLETE));
		}

		public void SetContent (string url)
		{
			distantImgLoader = new DistantFileAvailablerStack (MainScene.Scene, Priority.LOW);
			distantImgLoader.AddNotifListener ("complete", onDistantFileLoaded);
			// The file is stacked under the key "FooterMilImg", and onDistantFileLoaded reads the
			// content back by the loaded file's id.
			distantImgLoader.StackFile ("FooterMilImg", url);
			distantImgLoader.StartLoad ();
		}

		public void SetDefaultContent ()
		{
			this.bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), Footer.FooterWidth, Footer.FooterHeight);
			this.bg.Interactive = true;
			AddChild (this.bg);
			DispatchNotif (new Notif (Notif.COMPLETE));
		}

		private void onDistantFileLoaded (Notif n)
		{
			FileLoadNotif fln = n as FileLoadNotif;

			distantImgLoader.RemoveNotifListener ("complete", onDistantFileLoaded);

			// The downloaded content is taken as a Material and stretched to the fixed footer
			// width and height, whatever the image's own size.
			this.bg = Pools.Shape.Create((Material)distantImgLoader.GetContentOfType(typeof(Material), fln.File.Id), Footer.FooterWidth, Footer.FooterHeight);
			this.bg.Interactive = true;
			AddChild (this.bg);

			DispatchNotif (new Notif (Notif.COMPLETE));
		}

		override public void Destroy ()
		{
			if (this.bg != null) {
				this.bg.Destroy ();
				this.bg = null;
			}

			if (distantImgLoader != null) {
				distantImgLoader.RemoveNotifListener ("complete", onDistantFileLoaded);
				distantImgLoader.Destroy ();
				distantImgLoader = null;
			}

			base.Destroy ();
		}
	}
}
