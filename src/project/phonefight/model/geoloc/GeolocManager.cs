/*
 * Tracks the device position through the native bridge. It sends GetGeoloc requests, receives
 * results as onGeolocResult JSON, keeps the last coordinates and the authorization status in
 * PPHelper, and polls again on a timer. Polling backs off through 2, 5 and 10 minutes while the
 * position stays within 20 metres, and resets to 2 minutes when it moves. After an error it
 * retries in 30 seconds unless access was denied. Position changes are announced as
 * onGeoCoordChanged with the distance moved and also sent to analytics; status changes are
 * announced as onGeoStatusChanged. Timer ticks are handed to the frame loop before a new request
 * is made.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.model.geoloc
{
	public class GeolocManager : AbstractModel
	{
		#region singleton

		public const String GeolocManagerActorID = "GeolocManager";
		#endregion
		
		#region code (not notifications)
		/// <summary>
		/// Poll intervals in minutes, picked by indCheckDelay: 0 gives 2 minutes, and steady
		/// positions step it to 1 and then 2, where it stays at 10 minutes.
		/// </summary>
		private static List<int> _CHECK_DELAYS = new List<int>{ 2, 5, 10 }; // minutes
		/// <summary>
		/// Retry delay after a failed lookup; startTimer receives it as 30 * 1000 = 30000 ms.
		/// </summary>
		private static int _DELAY_AFTER_ERROR = 30; // seconds
		
		private Timer timer;
		private ElapsedEventHandler timerHandler;
		/// <summary>
		/// Moves shorter than 0.02 km, i.e. 20 metres, count as staying put.
		/// </summary>
		private const Double _MIN_DIST_CONSIDERED = 0.02; // kms
		private int indCheckDelay;
		private double lat;
		private double lon;
		private GeoStatus status;
		
		public GeolocManager(String sceneID) 
			: base ("GeolocManager", sceneID) {
			// Coordinates are stored per scene as floats, and 0 for both means no known position;
			// the status key below is not scene specific.
			lon = System.Convert.ToDouble(Scene.PPHelper.GetFloat("GEOLOC_LON_"+Scene.SceneID, 0));
			lat = System.Convert.ToDouble(Scene.PPHelper.GetFloat("GEOLOC_LAT_"+Scene.SceneID, 0));
			timerHandler = new ElapsedEventHandler( onTimer );
			bridge.AddNotifListener("onGeolocResult", onGeolocResult);
			// The saved status is matched by enum name; a missing or unrecognised value leaves
			// status at its default, None.
			String stat = Scene.PPHelper.GetString("GEOLOC_STATUS", GeoStatus.None.ToString());
			foreach(GeoStatus v in Enum.GetValues(typeof(GeoStatus)))
			{
				if(v.ToString()==stat)
					status = v;
			}
			
			// sending the glk used for security...
            Scene.NativeBridge.CallNative(string.Format("{{\"type\":\"{0}\", \"param\":{{\"k\":\"{1}\", \"i\":{2}}}}}", "SetGlk", glk3, 3));

			// Requests start automatically only when access was granted in an earlier run.
			if(status != GeoStatus.Authorized)
				return;
			StartGeoloc();
		}
		
		#region security
		public String Glk3 {
			get {
				return glk3;
			}
		}
		
		private String glk3 {
			get {
				return "YOUR_GLK_KEY";
			}
		}
		#endregion
		
		#region getter / setter
		public Double Lon {
			get {
				return lon;
			}
		}
		public Double Lat {
			get {
				return lat;
			}
		}
		public GeoStatus Status {
			get {
				return status;
			}
		}
		#endregion
		#region privates
        private NativeBridge bridge { get { return Scene.NativeBridge; } }
		private DbManager dbManager { get { return (Scene as MainScene).DbManager; } }
		#endregion
		#region actions from others
		public enum GeoStatus{
			None,
			Denied,
			Authorized
		};
		/// <summary>
		/// Sends {"type":"GetGeoloc"}, adding "param":{"firstTime":true} whenever status is not
		/// Authorized, as when it is still None or is Denied.
		/// </summary>
		public void StartGeoloc()
		{
            String str = string.Format("{{\"type\":\"{0}\"", "GetGeoloc");
			if(status != GeoStatus.Authorized)
                str += ",\"param\":{\"firstTime\":true}";

            str += "}";
            bridge.CallNative(str);
		}
		
		#endregion
		
		#region actions to others(notif, networks, etc...)
		
		// notifications
		private void onGeolocResult(Notif n)
		{
			// Expects a JSON object with a success flag. On failure the auth status sits under
			// error; on success it sits under result together with lng and lat. Those coordinates
			// arrive as strings and are parsed with the invariant culture, so a "." decimal
			// separator is read the same on every locale.
			JsonNotif jnotif = n as JsonNotif;
			String result = jnotif.JsonData;
			System.Collections.Hashtable resultObj = MainScene.Scene.JsonParser.DecodeToHashtable(result);
			if(!((Boolean)resultObj["success"]))
			{
				String notifParam = (String)((System.Collections.Hashtable)resultObj["error"])["authStatus"];
				bool hasChanged = setStatusFromString(notifParam);
				// A denial forgets the stored position, resetting it to 0, 0 and saving that.
				if(status == GeoStatus.Denied && lon != 0 && lat != 0)
				{
					lon= 0;
					lat = 0;
					saveCoords();
				}
				if(status != GeoStatus.Denied)
					startTimer(_DELAY_AFTER_ERROR*1000);
				if(hasChanged)
					DispatchNotif(new GeolocModelNotif("onGeoStatusChanged"));
				return;
			}
			String notifParam2 = (String)((System.Collections.Hashtable)resultObj["result"])["authStatus"];
			bool hasChanged2 = setStatusFromString(notifParam2);
			double lg = System.Convert.ToDouble((String)((System.Collections.Hashtable)resultObj["result"])["lng"], System.Globalization.CultureInfo.InvariantCulture);
			double la = System.Convert.ToDouble((String)((System.Collections.Hashtable)resultObj["result"])["lat"], System.Globalization.CultureInfo.InvariantCulture);
			// The first fix (stored 0, 0) or a move beyond 20 metres updates the coordinates and
			// resets polling to 2 minutes. Otherwise the interval steps up, capped at the last
			// entry of _CHECK_DELAYS.
			if((lon == 0 && lat == 0) || distance(lat, lon, la, lg, "K")>_MIN_DIST_CONSIDERED)
			{
				setCoords(lg, la);
				indCheckDelay = 0;
			}else
				indCheckDelay = Math.Min(indCheckDelay+1, _CHECK_DELAYS.Count-1);
			
			// Passing -1 lets startTimer use the interval chosen above.
			if(status != GeoStatus.Denied)
				startTimer(-1);
			if(hasChanged2)
				DispatchNotif(new GeolocModelNotif("onGeoStatusChanged"));
		}
		
		#endregion
		#region Privates
		private void saveCoords()
		{
			Scene.PPHelper.SetFloat("GEOLOC_LAT_"+Scene.SceneID, (float)lat);
			Scene.PPHelper.SetFloat("GEOLOC_LON_"+Scene.SceneID, (float)lon);
			Scene.PPHelper.Save();
		}
		
		/// <summary>
		/// The distance moved is measured from the position saved in PPHelper, read back before it
		/// is overwritten, and is 0 when no latitude was saved. The new position is saved and
		/// announced first; analytics receive it only when it is not 0, 0.
		/// </summary>
		private void setCoords(double ln, double lt)
		{
			GeolocModelNotif notif = new GeolocModelNotif("onGeoCoordChanged");
			double lt2 = System.Convert.ToDouble(Scene.PPHelper.GetFloat("GEOLOC_LAT_"+Scene.SceneID, 0));
			double ln2 = System.Convert.ToDouble(Scene.PPHelper.GetFloat("GEOLOC_LON_"+Scene.SceneID, 0));
			if(lt2 == 0)
			{
				notif.DistanceInKm = 0;
			}else{
				notif.DistanceInKm = distance(lt2, ln2, lt, ln, "K");
			}
			
			lon = ln;
			lat = lt;
			saveCoords();
			DispatchNotif(notif);
			
			//upload geolocation to analytics
			if(lon == 0 && lat == 0)
				return; // do not send unknown geoloc
			
			fw.unity.notif.AnalyticsNotif notif2 = new fw.unity.notif.AnalyticsNotif();
			notif2.InitDemographicsEvent (null, null, null, null, lon, lat);
			MainScene.Scene.DispatchNotif(notif2);
		}
		
		/// <summary>
		/// Only the denied string maps to Denied; any other value, null included, means Authorized.
		/// It returns true when the status changed and also when it stays Denied, so a repeated
		/// denial still sends onGeoStatusChanged.
		/// </summary>
		private bool setStatusFromString(String s)
		{
			GeoStatus newStatus = GeoStatus.Authorized;
			if(s == "kCLAuthorizationStatusDenied")
				newStatus = GeoStatus.Denied;
			if(newStatus == status)
				return status==GeoStatus.Denied;
			
			status = newStatus;
			Scene.PPHelper.SetString("GEOLOC_STATUS", this.status.ToString());
			Scene.PPHelper.Save();
			return true;
		}
		
		/// <summary>
		/// Spherical law of cosines on degrees. The central angle in degrees times 60 nautical
		/// miles per degree gives nautical miles, times 1.1515 gives statute miles, and unit "K"
		/// converts on to kilometres. One degree of latitude gives 1 * 60 * 1.1515 = 69.09 miles,
		/// about 111.19 km.
		/// </summary>
		private double distance( double lat1, double lon1, double lat2, double lon2, string unit) 
		{
			double theta = lon1 - lon2;
			double dist = Math.Sin(deg2rad(lat1)) * Math.Sin(deg2rad(lat2)) + Math.Cos(deg2rad(lat1)) * Math.Cos(deg2rad(lat2)) * Math.Cos(deg2rad(theta));
			dist = Math.Acos(dist);
			dist = rad2deg(dist);
			dist = dist * 60 * 1.1515;
			if (unit == "K") {
				  dist = dist * 1.609344;
			}
			return (dist);
		}
		
		private double rad2deg(double rad) 
		{
			return (rad / Math.PI * 180.0);
		}
		
		private double deg2rad(double deg) 
		{
			return (deg * Math.PI / 180.0);
		}
		
		/// <summary>
		/// Creates the timer and attaches the handler only once. A positive forcedDelay is used as
		/// milliseconds; otherwise the current poll interval is converted, e.g. 5 minutes gives
		/// 300000 ms.
		/// </summary>
		private void startTimer(int forcedDelay)
		{
			if(timer==null)
			{
				timer = new Timer();
				timer.Elapsed += timerHandler;
			}
			// Stop then Start restarts the countdown from zero with the new interval.
			timer.Stop();
			timer.Interval = (forcedDelay>0?forcedDelay:_CHECK_DELAYS[indCheckDelay]*60*1000);
			timer.Start();
		}
		
		private void destroyTimer()
		{
			if(timer==null)
				return;
			timer.Elapsed -= timerHandler;
			timer.Stop();
			timer.Dispose();
			timer = null;
		}
		
		/// <summary>
		/// Stops the timer so it does not fire again before the next result restarts it. The
		/// request is handed to the frame loop instead of being made from the timer's thread-pool
		/// thread.
		/// </summary>
		private void onTimer(System.Object source, ElapsedEventArgs e)
		{
			((Timer)source).Stop();
			Scene.Framer.DeferCallForNextFrame(this.onTimerDefered);
		}
		private void onTimerDefered(Notif n)
		{
			this.StartGeoloc();
		}
		#endregion
		#endregion
		#region code (for the AbstractModel)
		
		/// <summary>
		/// Detaches the timer and the bridge listener before the base teardown, so no tick or
		/// result reaches this manager afterwards.
		/// </summary>
		public override void Destroy ()
		{
			destroyTimer ();
			bridge.RemoveNotifListener("onGeolocResult", onGeolocResult);
			base.Destroy ();
		}
		#endregion
	}
}
