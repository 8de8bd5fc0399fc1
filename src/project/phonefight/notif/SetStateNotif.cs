using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.notif
{

    public class SetStateNotif : Notif
    {
        public const string NTF_CMD_SET_STATE = "NTF_CMD_SET_STATE";
        public const string NTF_CMD_SET_PREVIOUS_STATE = "NTF_CMD_SET_PREVIOUS_STATE";
        public const string NTF_CMD_LOCK_VIEW_FOR_ACTION_ID = "NTF_CMD_LOCK_VIEW_FOR_ACTION_ID";
        public const string NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID = "NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID";
        public const string NTF_CMD_BACK = "NTF_CMD_BACK";

        public string StateID;
        public object StateParam;

        public SetStateNotif(string type, string id, object param) : base(type, true)
        {
            this.StateID = id;
            this.StateParam = param;
        }

        /// <summary>
        /// A set-state notif names its state with the second argument; other types carry it as
        /// their param (e.g. the action id of a view lock).
        /// </summary>
        public SetStateNotif(string type, object param) : base(type, true)
        {
            if (type == NTF_CMD_SET_STATE) this.StateID = param as string;
            else this.StateParam = param;
        }

        public SetStateNotif(string type) : base(type, true)
        {
        }

        /// <summary>
        /// StateParam is shared with the clone, not copied.
        /// </summary>
        public override Notif Clone()
        {
            return new SetStateNotif(this.Type, this.StateID, this.StateParam);
        }
    }

}
