/*
 * Draws a bubble-shaped label: an opening cap, a stretchable middle and a closing cap around one
 * text field. initBullet creates the parts once, and updateBullet lays them out from the message.
 * The bubble points right, or left when the caps are mirrored. The constructor skips layout for an
 * empty or null message, while setting Text always lays out.
 */
using System;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.shared
{
	public class Bullet : Container
	{
		protected Shape bg;
		protected Shape bg_open;
		protected Shape bg_close;
		public TextField txt;
		
		protected String message;
		protected Orientation direction;
		
		public Bullet()
			: this(string.Empty, Orientation.Left)
		{
		
		}
		
		public Bullet(String msg)
			: this(msg, Orientation.Left)
		{
		
		}
		
		public Bullet(Orientation dir)
			: this(string.Empty, dir)
		{
		
		}

		public Bullet(String msg, Orientation dir)
		{
			message = msg;
			direction = dir;
			
			initBullet();
			if (msg != null && msg != string.Empty)
			{
				updateBullet();
			}
		}
		
		public void initBullet()
		{
		
			txt = Pools.TextField.Create("font_tekton_25_white");
			
			bg_open = Pools.Shape.Create("shared_bullet_bg_opening");
			bg_open.Name = "bullet_bg_open";
			
			bg_close = Pools.Shape.Create("shared_bullet_bg_closing");
			bg_close.Name = "bullet_bg_close";
			
			bg = Pools.Shape.Create("shared_bullet_bg");
			bg.Name = "bullet_bg";
			
			Name = "Bullet";
			
			AddChild(bg_open);
			AddChild(bg);
			AddChild(bg_close);
			AddChild(txt);
		}

		/// <summary>
		/// The middle piece is reset to scale 1 and then made MobiDisplay.Get(8) narrower than the
		/// text. If the text is no wider than that, the middle keeps its previous width.
		/// </summary>
		private void updateBullet()
		{
			txt.Text = message;
			
			bg.Scale = 1f;
			
			if (txt.Width > MobiDisplay.Get(8))
			{
				bg.Width = txt.Width - MobiDisplay.Get(8);
			}
			
			if (direction == Orientation.Right)
			{
				// Right: the opening cap, the middle and the closing cap run left to right from X
				// 0.
				bg_open.X = 0f;
				
				bg.X = bg_open.Width;
				bg_close.X = bg.X + bg.Width;
			}
			else
			{
				// Left: both caps are mirrored, so they extend leftward from their X. The middle
				// ends at the opening cap's outer edge, the closing cap starts at the middle's
				// left edge, and the whole bubble lies at negative X.
				bg_open.ScaleX = -1f;
				bg_close.ScaleX = -1f;
				
				bg_open.X = 0f;
				
				bg.X = -bg_open.Width - bg.Width;
				bg_close.X = bg.X;
			}
			
			// The text is centred on the middle piece, then moved 4 display units left.
			UDisplay.align(txt, bg, DisplayAlign.Center).X -= MobiDisplay.Get(4);
		}
		
		public String Text {
			get { return message; }
			set {
				message = value;
				updateBullet();
			}
		}

		public TextField Tf {
			get { return txt; }
		}

		public Shape ShapeClose {
			get { return bg_close; }
		}

		public Shape ShapeOpen {
			get { return bg_open; }
		}

		/// <summary>
		/// One z value is shared by the three background pieces, so the text can sit on its own
		/// layer.
		/// </summary>
		public void SetForcedZValues (int zbg, int ztxt)
		{
			bg.ForcedZValue = zbg;
			bg_open.ForcedZValue = zbg;
			bg_close.ForcedZValue = zbg;
			txt.ForcedZValue = ztxt;
		}

		public override void Destroy ()
		{
			if (bg != null)
			{
				bg.Destroy();
				bg = null;
			}
			if (bg_open != null)
			{
				bg_open.Destroy();
				bg_open = null;
			}
			if (bg_close != null)
			{
				bg_close.Destroy();
				bg_close = null;
			}
			if (txt != null)
			{
				txt.Destroy();
				txt = null;
			}
			base.Destroy ();
		}
	}
}
