/*
 * Notif that asks for a remote action by name with a ServerCallsManager urgency. The two-argument
 * constructor fixes its type to NTF_CMD_CALL_REMOTE_ACTION, while the other constructors let the
 * caller choose the type.
 */
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.notif
{
    public class ServiceCallNotif : Notif
    {
        public string RemoteActionName;
        public ServerCallsManager.RemoteActionUrgency Urgency;

        public ServiceCallNotif(string type) : base(type, true)
        {
        }

        public ServiceCallNotif(string type, string actionName, ServerCallsManager.RemoteActionUrgency urgency) : base(type, true)
        {
            this.RemoteActionName = actionName;
            this.Urgency = urgency;
        }

        public ServiceCallNotif(string actionName, ServerCallsManager.RemoteActionUrgency urgency) : this("NTF_CMD_CALL_REMOTE_ACTION", actionName, urgency)
        {
        }

        public override Notif Clone()
        {
            // Builds from the type-only constructor and copies both fields afterwards, so the
            // clone keeps the original type rather than the default one.
            return new ServiceCallNotif(this.Type) {
                RemoteActionName = this.RemoteActionName,
                Urgency = this.Urgency
            };
        }

        public override string ToString()
        {
            return "ServiceCallNotif('" + this.RemoteActionName + "')";
        }
    }
}
