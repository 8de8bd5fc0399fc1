/*
 * Notification for a database synchronisation run, with type strings for the whole process, for
 * downloads and for fetching remote versions. It reuses the result, progress and error of
 * AsyncActionNotif through three constructors and adds VersionTo, a string-keyed map of integers.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.notif
{
    public class DbSynchroNotif : AsyncActionNotif
    {
        public const string ON_PROCESS_START = "ON_PROCESS_START";
        public const string ON_PROCESS_END_WITH_SUCCESS = "ON_PROCESS_END_WITH_SUCCESS";
        public const string ON_PROCESS_END_WITH_FATAL_ERROR = "ON_PROCESS_END_WITH_FATAL_ERROR";
        public const string ON_PROCESS_END_WITH_ERROR = "ON_PROCESS_END_WITH_ERROR";
        public const string ON_DOWNLOAD_START = "ON_DOWNLOAD_START";
        public const string ON_DOWNLOAD_PROGRESS = "ON_DOWNLOAD_PROGRESS";
        public const string ON_DOWNLOAD_SUCCESS = "ON_DOWNLOAD_SUCCESS";
        public const string ON_DOWNLOAD_ERROR = "ON_DOWNLOAD_ERROR";
        public const string ON_GET_DISTANT_VERSIONS_SUCCESS = "ON_GET_DISTANT_VERSIONS_SUCCESS";
        public const string ON_GET_DISTANT_VERSIONS_ERROR = "ON_GET_DISTANT_VERSIONS_ERROR";
        /// <summary>
        /// No constructor sets this, so callers assign it after creating the notification.
        /// </summary>
        public Dictionary<string, int> VersionTo;

        public DbSynchroNotif(string type) : base(type)
        {
        }

        public DbSynchroNotif(string type, object result) : base(type, result)
        {
        }

        public DbSynchroNotif(string type, float progress) : base(type, progress)
        {
        }


        /// <summary>
        /// Builds the copy from Type alone and then copies each field, so both notifications share
        /// the same VersionTo dictionary instance.
        /// </summary>
        public override Notif Clone()
        {
            return new DbSynchroNotif(Type)
            {
                VersionTo = VersionTo,
                Result = Result,
                Progress = Progress,
                Error = Error
            };
        }
    }
}
