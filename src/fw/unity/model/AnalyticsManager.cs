/*
 * Builds analytics tag payloads for plain events, timed start and end events, errors and
 * demographics, wraps each in a "SendStatTag" JSON message and passes it to the scene's native
 * bridge, but only when the config var serverEnv is "prod"; otherwise the message is only logged.
 * Timed events keep their UTC start time in a table keyed by tag, or tag and id, saved as JSON
 * through Scene.PPHelper and reloaded in the constructor, so a start and its end can fall in
 * different sessions. Ending a timed event turns the stored time into elapsed minutes sent as
 * DurMn.
 */
using System;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using System.Collections;
using com.nordevo.fw.unity.utils.parsing;
using System.Collections.Generic;

namespace com.nordevo.fw.unity.model {

	public class AnalyticsManager : AbstractModel {
		public const string AnalyticsManagerActorID = "AnalyticsManager";

		/// <summary>
		/// Values are start dates stored as strings made by DateUtils.DateToString, not DateTime
		/// objects, so they survive the JSON round trip.
		/// </summary>
		private Hashtable timedEventsStarted; // pairs (tag => dateTime)

		public AnalyticsManager(string sceneID) : base(AnalyticsManagerActorID, sceneID) {
			// Must run before any timed event call, since the table stays null until it is loaded.
			loadTimedEventsStarted();
		}

		public bool ProcessSimpleEvent(string tag, bool incrementPageView, Hashtable parameters) {
			Hashtable analyticsData = new Hashtable();
			
			// A null tag returns false before anything is dispatched or sent.
			if(tag == null)
				return false;
			
			analyticsData.Add("tagType", "event");
			analyticsData.Add("tag", tag);
			if(incrementPageView)
				analyticsData.Add("incPageViewCount", true);
			
			// adding systematic params
			Hashtable cleanParams = (parameters == null) ? new Hashtable() : parameters;
			// Listeners can add entries to cleanParams; when the caller passed a table, it is that
			// same instance, so the caller's table gets the injected entries too.
			Scene.DispatchNotif(new HashtableNotif("analyticsInjectSystematicEventParams", true, cleanParams));
			// The "params" key is left out entirely when there are no params even after injection.
			if(cleanParams.Count > 0)
				analyticsData.Add("params", cleanParams);
			
			return callNativeWithParam(analyticsData);
		}
		
		public bool ProcessSimpleEvent(string tag, bool incrementPageView, Dictionary<string, string> parameters) {
			return ProcessSimpleEvent(tag, 
				incrementPageView, 
				parameters != null ? parameters.ToHashtable() : null
			);
		}

		public bool ProcessTimedEventStart(string tag, bool incrementPageView, Dictionary<string, string> parameters, string tagId) {
			if(tag == null)
				return false;
			
			// Starting a key that is already running overwrites its start time, so only the latest
			// start counts.
			addStartedEvent(tag, tagId);
			
			return ProcessSimpleEvent(tag + "Start", incrementPageView, parameters);
		}
		
		public bool ProcessTimedEventEnd(string tag, Dictionary<string, string> parameters, string tagId) {
			if(tag == null)
				return false;
			
			// Returns 0 when no start was recorded, and the End event is still sent with DurMn 0.
			double duration = getTimedEventDurationWithEndTag(tag, tagId);
			
			Hashtable parametersWithDuration = (parameters != null) ? parameters.ToHashtable() : new Hashtable();
			// Hashtable.Add throws if the caller's parameters already contain a DurMn key.
			parametersWithDuration.Add("DurMn", duration);

			// The entry is removed and saved before the End event is sent, so a second End for the
			// same key reports 0.
			removeStartedEvent(tag, tagId);
			
			return ProcessSimpleEvent(tag + "End", false, parametersWithDuration);
		}
		
		/**
		 * if exception is not null, its data take priority over error's one
		 */
		public bool ProcessErrorEvent(string name, string message, Exception exception, Error error) {
			Hashtable analyticsData = new Hashtable();
			
			// At least one of error or exception is required; name and message are optional.
			if(error == null && exception == null)
				return false;
			
			analyticsData.Add("tagType", "eventError");
			
			if(name != null)
				analyticsData.Add("errorName", name);
			if(message != null)
				analyticsData.Add("errorMessage", message);
			if(exception != null)
				analyticsData.Add("exception", getExceptionDesc(exception));
			else
				analyticsData.Add("error", getErrorDesc(error));
			
			return callNativeWithParam(analyticsData);
		}
		
		private Hashtable getExceptionDesc(Exception exc) {
			Hashtable obj = new Hashtable();
			
			obj.Add("name", exc.Source);
			obj.Add("reason", exc.ToString());
			
			return obj;
		}
		
		private Hashtable getErrorDesc(Error err) {
			Hashtable obj = new Hashtable();
			
			obj.Add("name", err.Description);
			obj.Add("code", err.Code);
			
			return obj;
		}
		
		public bool ProcessDemographicsEvent(string uid, string birthday, string gender, string appVersion, double lng, double lat) {
			Hashtable analyticsData = new Hashtable();
			
			// A longitude and latitude of 0 count as absent, so a call with every field empty or
			// zero sends nothing.
			if(uid == null && birthday == null && gender == null
			   && appVersion == null && lng == 0 && lat == 0)
				return false;
			
			analyticsData.Add("tagType", "eventDemographics");
			
			if(uid != null)
				analyticsData.Add("uid", uid);
			if(birthday != null)
				analyticsData.Add("birthDate", birthday);
			if(gender != null)
				analyticsData.Add("gender", gender);
			if(appVersion != null)
				analyticsData.Add("appVersion", appVersion);
			// The coordinates are always sent as a pair, even when only one of them is nonzero.
			if(lng != 0 || lat != 0) {
				analyticsData.Add("lon", lng);
				analyticsData.Add("lat", lat);
			}
			
			return callNativeWithParam(analyticsData);
		}
		
		private bool callNativeWithParam(Hashtable param) {
			if(param == null)
				return false;

			Hashtable toJsonObj = new Hashtable();
			toJsonObj.Add("type", "SendStatTag");
			toJsonObj.Add("param", param);
			
			string nativeJson = StringToObjectFactory.DefaultJsonParser.EncodeHashtable(toJsonObj);
			
			// The result is true whenever a payload exists, whether or not it was actually sent.
			bool sendInProd = Scene.Config.GetVar("serverEnv") == "prod";
			string log = "AnalyticsManager::callNative( " + nativeJson + " )";
			if(! sendInProd)
				log += " => NOT SENT (env != prod)";
			DebugFW.LOG_ANALYTICS(log);
			
			if(sendInProd)
				nativeBridge.CallNative(nativeJson);

			return true;
		}

		private NativeBridge nativeBridge {
			get {
				return Scene.NativeBridge;
			}
		}

		private double getTimedEventDurationWithEndTag(string tag, string id) {
			double result = 0;
			
			string saveKey = getStartedEventSaveKey(tag, id);
			if(saveKey == null || !timedEventsStarted.ContainsKey(saveKey)) {
				return result;
			}
			
			// computing duration in min
			DateTime startDate = DateUtils.DateFromString((string) timedEventsStarted[saveKey]);
			DateTime endDate = DateTime.UtcNow;
			
			TimeSpan duration = endDate.Subtract(startDate);
			result = duration.TotalMinutes;
			
			// Uses the coarsest rounding that stays above zero, so short durations don't read as
			// 0: 2.36 min gives 2.4, while 0.004 min rounds to 0.0 and then 0.00 before returning
			// 0.004.
			double roundedResult = Math.Round(result, 1);
			if(roundedResult > 0)
				return roundedResult;

			roundedResult = Math.Round(result, 2);
			if(roundedResult > 0)
				return roundedResult;
			
			return Math.Round(result, 3);
		}

		private void addStartedEvent(string tag, string id) {
			string saveKey = getStartedEventSaveKey(tag, id);
			if(saveKey == null)
				return;
			
			DateTime startDate = DateTime.UtcNow;
			string saveStartDate = DateUtils.DateToString(startDate, true);
			
			if(timedEventsStarted.ContainsKey(saveKey))
				timedEventsStarted[saveKey] = saveStartDate;
			else
				timedEventsStarted.Add(saveKey, saveStartDate);
			
			saveTimedEventsStarted();
		}
		
		private void removeStartedEvent(string tag, string id) {
			string saveKey = getStartedEventSaveKey(tag, id);
			if(saveKey == null)
				return;
			
			if(! timedEventsStarted.ContainsKey(saveKey))
				return;
			
			timedEventsStarted.Remove(saveKey);
			
			saveTimedEventsStarted();
		}
		
		/**
		 * Returns a null string if tag is wrong, the complete tag otherwise
		 */
		private string getStartedEventSaveKey(string tag, string id) {
			// Example: tag "level" and id "3" give "level_3", and a null or empty id gives
			// "level"; tag "a_b" without an id gives the same key as tag "a" with id "b".
			if(tag == null || tag.Length == 0)
				return null;
			
			string res = tag;
			if(id != null && id.Length > 0)
				res += "_" + id;
			
			return res;
		}
		
		private void loadTimedEventsStarted() {
			// With nothing saved, the "{}" default decodes to an empty table.
			string savedObject = Scene.PPHelper.GetString("MIL_ANALYTICS_STARTED_TIMED_EVENTS", "{}");
			timedEventsStarted = StringToObjectFactory.DefaultJsonParser.DecodeToHashtable(savedObject);
		}

		private void saveTimedEventsStarted() {
			string savedObject = StringToObjectFactory.DefaultJsonParser.EncodeHashtable(timedEventsStarted);
			Scene.PPHelper.SetString("MIL_ANALYTICS_STARTED_TIMED_EVENTS", savedObject);
			// Saved after every change, so the stored table matches memory if the app stops
			// between a start and its end.
			Scene.PPHelper.Save();
		}
	}
}
