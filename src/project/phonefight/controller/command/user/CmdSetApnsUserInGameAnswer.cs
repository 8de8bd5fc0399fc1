/*
 * Records the player's in-game answer to the push-notification prompt and, when the answer is yes,
 * asks the native side for an APNs token. The answer comes from either a BoolNotif or the "answer"
 * entry of a JsonNotif's HashData.
 */
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.controller.command.user
{
    public class CmdSetApnsUserInGameAnswer : com.nordevo.fw.unity.controller.command.impl.Command
    {
        #region instance variables
		#endregion
     
        #region constructors
        public CmdSetApnsUserInGameAnswer() : base()
        {
        }
		#endregion

        #region public static methods

        #endregion

        #region public properties
        #endregion

        #region public methods
        public override bool Execute(Notif n)
        {
            // Any other notif type returns false before base.Execute runs.
            if (!(n is JsonNotif) && !(n is BoolNotif))
            {
                return false;
            }
            base.Execute(n);

            bool value;
            if (n is BoolNotif)
            {
                value = (n as BoolNotif).TheBool;
            }
            else
            {
                // The unboxing cast needs the stored value to be a boxed bool; any other type
                // throws InvalidCastException.
                value = (bool)((n as JsonNotif).HashData["answer"]);
            }

            MainScene.Scene.MobiManager._____setApnsUserInGameAnswer(value);

            // A false answer is still stored, but no token request is sent.
            if (value)
            {
                // The request is a JSON string naming the AskApnsToken action, handed to the
                // native bridge.
                mNative.CallNative("{\"type\":\"AskApnsToken\"}");
            }
			
            return true;
        }
        #endregion

        #region private properties
        private UserModel mUser
        {
            get { return MainScene.Scene.UserModel; }
        }
        private NativeBridge mNative
        {
            get { return MainScene.Scene.NativeBridge; }
        }
        #endregion
    }
}
