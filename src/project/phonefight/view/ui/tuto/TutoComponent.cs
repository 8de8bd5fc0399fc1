/*
 * Base class for tutorial overlay components, which TutoUI builds from a TutoComponentParam and
 * keys by TutoComponentID. Subclasses override SetTutoComponentParam to read their own parameter
 * type. Closing shrinks the component to scale 0 over 0.4 s, and a tween command then dispatches a
 * CLOSED notif from the component; the opened command dispatches OPENED in the same way.
 */
using System;

using UnityEngine;

using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;

using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.tuto
{
	public class TutoComponent : Container
	{
		/// <summary>
		/// Notif type strings that the closed and opened tween commands dispatch.
		/// </summary>
		public const string CLOSED = "TutoComponent_CLOSED";
		public const string OPENED = "TutoComponent_OPENED";

		protected String tutoComponentID;

		public TutoComponent()
		{
		}

		public virtual void TutoComponentOpen()
		{
		}

		public virtual void TutoComponentClose()
		{
			Tween.Create(this)
				.To(0.4f, 
					TweenParams.Create()
					.Scale(0f)
					.OnComplete(new TutoComponentClosedCommand(this))
				);
		}

		public virtual String TutoComponentID
		{
			get { return tutoComponentID; }
			set { tutoComponentID = value; }
		}

		/// <summary>
		/// Empty here; each subclass shown checks the parameter's runtime type and ignores any
		/// other type.
		/// </summary>
		public virtual void SetTutoComponentParam(TutoComponentParam p)
		{
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}

	/// <summary>
	/// Runs when the close tween completes; it holds the component it dispatches from.
	/// </summary>
	public class TutoComponentClosedCommand : com.nordevo.fw.unity.tween.TweenCommand
	{
		private TutoComponent comp;

		public TutoComponentClosedCommand(TutoComponent c)
		{
			comp = c;
		}

		public override void Execute()
		{
			comp.DispatchNotif(new com.nordevo.fw.unity.notif.Notif(TutoComponent.CLOSED, true));
		}

		public override void Dispose()
		{
		}
	}

	public class TutoComponentOpenedCommand : com.nordevo.fw.unity.tween.TweenCommand
	{
		private TutoComponent comp;

		public TutoComponentOpenedCommand(TutoComponent c)
		{
			comp = c;
		}

		public override void Execute()
		{
			comp.DispatchNotif(new com.nordevo.fw.unity.notif.Notif(TutoComponent.OPENED, true));
		}

		public override void Dispose()
		{
		}
	}

}
