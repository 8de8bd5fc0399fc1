/*
 * Notif carrying a SmartFaceParam and an optional list of them. The single-SmartFaceParam
 * constructor fixes the type to NTF_CMD_SMART_FACE.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.view.ui.smartface;

namespace com.nordevo.project.phonefight.notif
{
    public class SmartFaceNotif : Notif
    {
        public const string NTF_CMD_SMART_FACE = "NTF_CMD_SMART_FACE";

        public SmartFaceParam Param;
        /// <summary>
        /// No constructor sets this; callers assign it after construction.
        /// </summary>
        public List<SmartFaceParam> ParamList;

        public SmartFaceNotif(string type, SmartFaceParam param) : base(type, true)
        {
            this.Param = param;
        }

        public SmartFaceNotif(SmartFaceParam param) : this(NTF_CMD_SMART_FACE, param)
        {
        }

        public SmartFaceNotif(string type) : this(type, null)
        {
        }

        public override Notif Clone()
        {
            // The clone shares the same List instance, so adding to one list shows in both.
            return new SmartFaceNotif(this.Type, this.Param) {
                ParamList = this.ParamList
            };
        }
    }
}
