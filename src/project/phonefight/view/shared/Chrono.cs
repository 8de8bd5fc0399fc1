/*
 * Shows a TimeSpan as signed "HH : MM : SS" text in one text field, and flags an emergency when
 * the time falls below a limit in seconds. Owners push values through setTime, Time or reset, and
 * update formats the text. After start, each ON_SECOND tick from the scene's time manager
 * dispatches NEED_UPDATE so the owner can supply a new time. The current time is redrawn on a tick
 * only when AutoUpdate is on. Destroy calls stop, which removes the listener.
 */
using System;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.shared
{
	public class Chrono : Container
	{
		public enum ChronoSign
		{
			None,
			Positive,
			Negative
		}
		
		public const String NEED_UPDATE = "chrono_need_update";
		protected String fontID;
		protected TextField timer;
		protected System.TimeSpan time = System.TimeSpan.Zero;

		protected int emergencySecondsLimit = -1;
		protected bool emergencyMode;
		protected Color emergencyColor = new Color(1, 0, 0);
		protected Color firstColor;
		protected int updateFrameDelay = 1;
		protected int delay = 0;

		protected ChronoSign sign = ChronoSign.None;
		protected bool isInit = false;
		protected bool autoUpdate;

		public Chrono(System.TimeSpan t, String font)
		{
			fontID = font;
			timer = Pools.TextField.Create(fontID);
			firstColor = timer.Color;
			AddChild(timer);
			setTime(t);
		}
		
		public Chrono(System.TimeSpan t)
			: this(t, "font_tekton_25")
		{
		}
		
		public Chrono(String font)
			: this(System.TimeSpan.Zero, font)
		{
		}
		
		public Chrono()
			: this(System.TimeSpan.Zero, "font_tekton_25")
		{
		}

		public TextField TimerTxt {
			get { return timer; }
		}

		/// <summary>
		/// The first call always draws, even for TimeSpan.Zero. Later calls redraw only when the
		/// value changes, so a change to Sign alone needs an explicit update.
		/// </summary>
		public void setTime(System.TimeSpan t)
		{
			if (isInit)
			{
				if (t != time)
				{
					time = t;
					update();
				}
			}
			else
			{
				isInit = true;
				time = t;
				update();
			}
			
		}

		public ChronoSign Sign {
			get { return sign; }
			set { sign = value; }
		}

		public int EmergencySecondsLimit {
			get { return emergencySecondsLimit; }
			set { emergencySecondsLimit = value; }
		}

		public bool EmergencyMode {
			get { return emergencyMode; }
		}

		public bool AutoUpdate {
			get { return autoUpdate; }
			set { autoUpdate = value; }
		}

		public int UpdateFrameDelay {
			get { return updateFrameDelay; }
			set { updateFrameDelay = value; }
		}

		/// <summary>
		/// Left-pads with zeros to the given length: 7 with length 2 gives "07", while a longer
		/// number such as 123 is kept whole.
		/// </summary>
		private static String intToString(int i, int length)
		{
			String s = i.ToString();
			int diff = length - s.Length;
			if (diff > 0)
			{
				for (; diff > 0; diff--)
				{
					s = "0" + s;
				}
			}
			
			return s;
		}

		public System.TimeSpan Time {
			get { return time; }
			set { setTime(value); }
		}

		public double TotalMinutes {
			get { return time.TotalMinutes; }
			set {
				double d = value;
				int min = (int)(d / 60);
				int sec = (int)(d - min * 60);
				int mil = (int)((d - (int) d) * 60);

				Time = new System.TimeSpan (min, sec, mil);
			}
		}

		public String Text {
			get { return timer.Text; }
			set {
				timer.Text = value;
			}
		}
		
		public void reset()
		{
			sign = ChronoSign.None;
			setTime(System.TimeSpan.Zero);
		}
		
		
		public void start()
		{
			MainScene.Scene.TimeManager.AddNotifListener ("ON_SECOND", onSecond);
		}
		
		
		public void stop()
		{
			MainScene.Scene.TimeManager.RemoveNotifListener ("ON_SECOND", onSecond);
		}

		public void onSecond(Notif n)
		{
			DispatchNotif(new Notif(NEED_UPDATE, true));

			if (autoUpdate) {
				update();
			}
		}
		
		/// <summary>
		/// With the default limit of -1, the emergency flag is set only for times below minus one
		/// second. With a limit of 10, a time of 9 seconds sets the flag and 10 seconds clears it.
		/// </summary>
		public void update()
		{
			String sign = string.Empty;
			if (this.sign == ChronoSign.Positive)
				sign = "+ ";

			if (this.sign == ChronoSign.Negative)
				sign = "- ";

			sign += GetTimeSpanString(time);
			if (time.TotalSeconds < emergencySecondsLimit) {
				emergencyMode = true;
			}
			else {
				emergencyMode = false;
			}
			
			timer.Text = sign;
		}

		/// <summary>
		/// Days are folded into hours, so 1 day, 2 h, 3 min and 4 s give "26 : 03 : 04".
		/// </summary>
		public static String GetTimeSpanString(System.TimeSpan t)
		{
			String element = String.Empty;
			element += intToString(t.Hours + t.Days * 24,2)+" : "+intToString(t.Minutes,2)+" : "+intToString(t.Seconds,2);
				
			return element;
		}

		public override void Destroy ()
		{
			stop ();
			base.Destroy ();
		}
	}
}
