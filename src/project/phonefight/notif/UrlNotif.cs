/*
 * Carries a navigation target, a URL plus two flags, on a notification whose payload can also be
 * JSON or a hashtable. Values given to the five-argument constructor or the setters are used as
 * they are. While sUrl is still null, each getter first tries to fill all three fields from the
 * base HashData. Clone copies the base data and the current field values.
 */
using com.nordevo.fw.unity.notif;
using System.Collections;

namespace com.nordevo.project.phonefight.notif {
    public class UrlNotif : com.nordevo.fw.unity.notif.JsonNotif {
        private bool isDirectOut;
        private bool resetNavHistory;
        private string sUrl;

        public UrlNotif(string type, bool bubbles) : base(type, bubbles) { }
        public UrlNotif(string type, bool bubbles, string json) : base(type, bubbles, json) { }
        public UrlNotif(string type, bool bubbles, Hashtable hashtable) : base(type, bubbles, hashtable) { }

        public UrlNotif(string type, bool bubbles, string url, bool isDirectOut, bool resetNavHistory)
            : base(type, bubbles) {
            this.sUrl = url;
            this.isDirectOut = isDirectOut;
            this.resetNavHistory = resetNavHistory;
        }

        /// <summary>
        /// Returns early once sUrl is set, so any URL already held wins over HashData. While no URL
        /// is held, this runs on every getter call and can overwrite a flag set through a setter
        /// with the value in HashData. A value of the wrong type makes the cast throw.
        /// </summary>
        private void init()
        {
            if(this.sUrl != null)
                return;

            if (this.HashData == null)
                return;

            if (this.HashData["url"] != null)
                this.sUrl = (string)(this.HashData["url"]);

            if (this.HashData["isDirectOut"] != null)
                this.isDirectOut = (bool)(this.HashData["isDirectOut"]);

            if (this.HashData["resetNavHistory"] != null)
                this.resetNavHistory = (bool)(this.HashData["resetNavHistory"]);

        }

        public string Url
        {
            get
            {
                this.init();
                return this.sUrl;
            }
            set
            {
                this.sUrl = value;
            }
        }

        public bool IsDirectOut
        {
            get
            {
                this.init();
                return this.isDirectOut;
            }
            set
            {
                this.isDirectOut = value;
            }
        }

        public bool ResetNavHistory
        {
            get
            {
                this.init();
                return this.resetNavHistory;
            }
            set
            {
                this.resetNavHistory = value;
            }
        }

        /// <summary>
        /// sUrl is copied as it stands, so a clone made before any getter ran resolves its own
        /// values from the copied HashData on first access.
        /// </summary>
        public override Notif Clone() {
            return new UrlNotif(base.type, base.bubbles) {
                HashData = base.HashData,
                JsonData = base.JsonData,
                sUrl = this.sUrl,
                isDirectOut = this.isDirectOut,
                resetNavHistory = this.resetNavHistory
            };
        }
    }
}
