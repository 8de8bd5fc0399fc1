/*
 * Carries one analytics request as a Notif whose AnalyticsType decides which group of public
 * fields matters: event tag and parameters, error details, or demographics. A caller creates an
 * instance and then calls an Init method. The shorter overloads fill missing arguments with false
 * or null and forward to a full overload, which sets the type and the fields. Init methods write
 * only their own group, so fields set by an earlier Init on the same instance keep their values.
 * Clone runs the Init that matches the current type on a new instance.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.utils;
using System;

namespace com.nordevo.fw.unity.notif
{
    /// <summary>
    ///
    ///     Analytics Notif to deal with analytics requests -
    ///     send a simple or timed event request, report an error,
    ///     send demographics
    /// </summary>
    public class AnalyticsNotif : Notif
    {
        public AnalyticsType AnalyticsType;

        // event params
        public string Tag;
        /// <summary>
        /// Only the simple-event and timed-start Inits set this; InitTimedEventEnd leaves whatever
        /// value it already had.
        /// </summary>
        public bool IncrementPageView;
        public string TagID = null;
        public Dictionary<string, string> Parameters;

        //error params

        public string ErrorName = null;
        public string ErrorMessage = null;
        /// <summary>
        /// Each InitErrorEvent overload sets only one of Error or Exception, and the other keeps
        /// its previous value, which is null on a fresh instance.
        /// </summary>
        public Error Error = null;
        public Exception Exception = null;
        
        //demographics params
        public string UserID = null;
        public string Birthday = null;
        public string Gender = null;
        public string AppVersion = null;
        public double GeoLng = 0.0;
        public double GeoLat = 0.0;
        
        public AnalyticsNotif(string type, bool bubbles) : base(type, bubbles)
        {
        }

        /// <summary>
        /// Uses the fixed type name "sendAnalytics" with bubbles true; Clone uses the two-argument
        /// constructor instead so that it keeps the original's type and flag.
        /// </summary>
        public AnalyticsNotif() : base("sendAnalytics", true)
        {
        }

        /// <summary>
        /// Every shorter InitSimpleEvent forwards here; Parameters keeps the caller's dictionary
        /// reference, so later changes to that dictionary show up in this notif.
        /// </summary>
        public void InitSimpleEvent(string tag, bool incrementPageView,
                                    Dictionary<string, string> parameters)
        {
            this.AnalyticsType = AnalyticsType.SimpleEvent;
            this.Tag = tag;
            this.IncrementPageView = incrementPageView;
            this.Parameters = parameters;
        }

        public void InitSimpleEvent(string tag, bool incrementPageView)
        {
            this.InitSimpleEvent(tag, incrementPageView, null);
        }

        public void InitSimpleEvent(string tag, Dictionary<string, string> parameters)
        {
            this.InitSimpleEvent(tag, false, parameters);
        }

        public void InitSimpleEvent(string tag)
        {
            this.InitSimpleEvent(tag, false, null);
        }

        public void InitTimedEventStart(string tag, bool incrementPageView,
                                        Dictionary<string, string> parameters)
        {
            this.InitTimedEventStart(tag, incrementPageView, parameters, null);
        }

        /// <summary>
        /// Every other InitTimedEventStart ends here, passing false or null for omitted arguments.
        /// Example: InitTimedEventStart("level", "7") sets Tag "level", TagID "7",
        /// IncrementPageView false and Parameters null.
        /// </summary>
        public void InitTimedEventStart(string tag, bool incrementPageView, 
                                        Dictionary<string, string> parameters,
                                        string tagID)
        {
            this.AnalyticsType = AnalyticsType.TimedEventStart;
            this.Tag = tag;
            this.TagID = tagID;
            this.IncrementPageView = incrementPageView;
            this.Parameters = parameters;
        }

        public void InitTimedEventStart(string tag, bool incrementPageView)
        {
            this.InitTimedEventStart(tag, incrementPageView, null, null);
        }

        public void InitTimedEventStart(string tag, bool incrementPageView, string tagID)
        {
            this.InitTimedEventStart(tag, incrementPageView, null, tagID);
        }

        public void InitTimedEventStart(string tag, Dictionary<string, string> parameters)
        {
            this.InitTimedEventStart(tag, false, parameters, null);
        }

        public void InitTimedEventStart(string tag, Dictionary<string, string> parameters, 
                                        string tagID)
        {
            this.InitTimedEventStart(tag, false, parameters, tagID);
        }

        public void InitTimedEventStart(string tag)
        {
            this.InitTimedEventStart(tag, false, null, null);
        }

        public void InitTimedEventStart(string tag, string tagID)
        {
            this.InitTimedEventStart(tag, false, null, tagID);
        }

        public void InitTimedEventEnd(string tag, Dictionary<string, string> parameters)
        {
            this.InitTimedEventEnd(tag, parameters, null);
        }

        /// <summary>
        /// Does not touch IncrementPageView, so that field keeps any earlier value.
        /// </summary>
        public void InitTimedEventEnd(string tag, Dictionary<string, string> parameters, 
                                      string tagID)
        {
            this.AnalyticsType = AnalyticsType.TimedEventEnd;
            this.Tag = tag;
            this.TagID = tagID;
            this.Parameters = parameters;
        }

        public void InitTimedEventEnd(string tag)
        {
            this.InitTimedEventEnd(tag, null, null);
        }

        public void InitTimedEventEnd(string tag, string tagID)
        {
            this.InitTimedEventEnd(tag, null, tagID);
        }

        public void InitErrorEvent(string name, string message, Error error)
        {
            this.AnalyticsType = AnalyticsType.ErrorEvent;
            this.ErrorName = name;
            this.ErrorMessage = message;
            this.Error = error;
        }

        public void InitErrorEvent(string name, string message, Exception exception)
        {
            this.AnalyticsType = AnalyticsType.ErrorEvent;
            this.ErrorName = name;
            this.ErrorMessage = message;
            this.Exception = exception;
        }

        /// <summary>
        /// These need distinct names because a second InitErrorEvent(string, Error) overload for
        /// the message would have the same signature as this one.
        /// </summary>
        public void InitErrorEventWithName(string name, Error error)
        {
            this.InitErrorEvent(name, null, error);
        }

        public void InitErrorEventWithName(string name, Exception exception)
        {
            this.InitErrorEvent(name, null, exception);
        }

        public void InitErrorEventWithMessage(string message, Error error)
        {
            this.InitErrorEvent(null, message, error);
        }

        public void InitErrorEventWithMessage(string message, Exception exception)
        {
            this.InitErrorEvent(null, message, exception);
        }

        public void InitErrorEvent(Error error)
        {
            this.InitErrorEvent(null, null, error);
        }

        public void InitErrorEvent(Exception exception)
        {
            this.InitErrorEvent(null, null, exception);
        }

        /// <summary>
        /// Has no shorter overloads, so values a caller lacks must be passed explicitly, for
        /// example null or 0.0.
        /// </summary>
        public void InitDemographicsEvent(string userId, string birthday, string gender,
                                          string appVersion, double lng, double lat)
        {
            this.AnalyticsType = AnalyticsType.DemographicsEvent;
            this.UserID = userId;
            this.Birthday = birthday;
            this.Gender = gender;
            this.AppVersion = appVersion;
            this.GeoLng = lng;
            this.GeoLat = lat;
        }

        /// <summary>
        /// Builds the copy with the same Type and Bubbles, then replays the matching Init;
        /// Parameters, Error and Exception references are shared with the original, not duplicated.
        /// </summary>
        public override Notif Clone()
        {
            AnalyticsNotif clone = new AnalyticsNotif(this.Type, this.Bubbles);
            if (this.AnalyticsType == AnalyticsType.SimpleEvent)
            {
                clone.InitSimpleEvent(this.Tag, this.IncrementPageView, this.Parameters);
                return clone;
            }

            if (this.AnalyticsType == AnalyticsType.TimedEventStart)
            {
                clone.InitTimedEventStart(this.Tag, this.IncrementPageView, this.Parameters, this.TagID);
                return clone;
            }

            if (this.AnalyticsType == AnalyticsType.TimedEventEnd)
            {
                // IncrementPageView is not an argument of InitTimedEventEnd, so the clone's value
                // stays false even when the original's is true.
                clone.InitTimedEventEnd(this.Tag, this.Parameters, this.TagID);
                return clone;
            }

            if (this.AnalyticsType == AnalyticsType.ErrorEvent)
            {
                // this.Error has the static type Error, so this call picks the Error overload;
                // Exception is copied on the next line so that a notif holding both keeps both.
                clone.InitErrorEvent(this.ErrorName, this.ErrorMessage, this.Error);
                clone.Exception = this.Exception;
                return clone;
            }

            if (this.AnalyticsType == AnalyticsType.DemographicsEvent)
            {
                clone.InitDemographicsEvent(this.UserID, this.Birthday, this.Gender, this.AppVersion, this.GeoLng, this.GeoLat);
                return clone;
            }

            // Reached for any AnalyticsType outside these five cases, so the clone has only Type
            // and Bubbles set.
            return clone;
        }

    }
}
