/*
 * Turns an action chosen on another player's mobi into the matching UI step. The notif's type
 * selects the step: a fight or a visit switches the UI state straight away, while energy, surprise
 * and message gifts first open a non-closable confirmation popup whose OK callback runs the
 * action. The notif is kept in a field because those callbacks run later and read the target mobi
 * id from it. Giving energy locks the view under a fixed action id and listens on the MobiManager
 * until a result or error arrives, then unlocks the view and removes both listeners.
 */
namespace com.nordevo.project.phonefight.controller.command.mobi
{
    using com.nordevo.project.phonefight.utils;
    using com.nordevo.project.phonefight.model.user;
    using com.nordevo.project.phonefight.view.ui.popup;
    using com.nordevo.project.phonefight.notif;
    using com.nordevo.project.phonefight.view.ui.fights;
    using com.nordevo.project.phonefight.view.ui.care;
    using com.nordevo.fw.unity.notif;

    public class CmdMobiDistantAction : com.nordevo.fw.unity.controller.command.impl.Command
    {
        /// <summary>
        /// Set on each Execute and read by the callbacks; running Execute again before a popup is
        /// answered replaces the target the callbacks will use.
        /// </summary>
        private MobiDistantActionNotif mobiDistantActionNotif;

        public CmdMobiDistantAction () {}

        private MobiManager mobiManager
        {
            get { return MainScene.Scene.MobiManager; }
        }

        // ------------------------------------------------------------------------------
        // com.nordevo.fw.unity.controller.command.impl.Command implementation
        // ------------------------------------------------------------------------------
        public override bool Execute (com.nordevo.fw.unity.notif.Notif mn)
        {
            if (!(mn is MobiDistantActionNotif)) return false;
            
            mobiDistantActionNotif = mn as MobiDistantActionNotif;
            
            
            // An empty target id ends with false before any popup or state change.
            if (mobiDistantActionNotif.MobiDistantID != string.Empty)
            {
                // The popup settings are built even for the fight, visit and server-action types,
                // which never show them.
                PopupParam popupParam = new PopupParam();
                popupParam.ForcedWidth = MobiDisplay.Get(590);
                popupParam.IsClosable = false;
                
                // Cancel only logs, so declining a popup leaves all state unchanged.
                popupParam.CancelTouchAction = onConfirmationPopupParamCancel;
                
                switch (mobiDistantActionNotif.Type)
                {
                    case "mobiDistantActionNotifFight":
                        onActionFight();
                        break;
                    case "mobiDistantActionNotifGiftEnergy":
                        popupParam.OkTouchAction = onActionGiftEnergy;
                        popupParam.Message = "EST TU SUR DE VOULOIR ENVOYER UNE ENERGIE ?";
                        MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popup", popupParam));
                        break;
                    case "mobiDistantActionNotifGiftSurprise":
                        popupParam.OkTouchAction = onActionGiftSurprise;
                        popupParam.Message = "EST TU SUR DE VOULOIR ENVOYER UNE SURPRISE ?";
                        MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popup", popupParam));
                        break;
                    case "mobiDistantActionNotifMessage":
                        popupParam.OkTouchAction = onActionMessage;
                        popupParam.Message = "EST TU SUR DE VOULOIR ENVOYER UN MESSAGE ?";
                        MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popup", popupParam));
                        break;
					case "mobiDistantActionNotifVisit":
                        CareUIParam careUIParam = new CareUIParam();
                        careUIParam.MobiID = mobiDistantActionNotif.MobiDistantID;
                        MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "care", careUIParam));
						break;
                    // A server action does nothing and still returns true; types with no case also
                    // fall through and return true.
                    case "mobiDistantActionNotifServerAction":
                        break;
                }
            }
            else return false;

            return true;
        }

        private void onConfirmationPopupParamCancel ()
        {
            DebugUtils.Channel("jordan").Log("CmdMobiDistantAction  CANCEL");
        }
        
        /// <summary>
        /// Fight needs no confirmation: it passes the target id as the opponent to the fight state.
        /// </summary>
        void onActionFight()
        {
            FightUIParam fightUIParam = new FightUIParam();
                        
            fightUIParam.OpponentID = mobiDistantActionNotif.MobiDistantID;
            MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "fight", fightUIParam));
        }

        void onActionMessage ()
        {
        }
        
        void onActionGiftEnergy()
        {
            // The view is locked and the listeners attached only when SendNrjToMobi returns true;
            // otherwise nothing visible happens after OK.
            if (mobiManager.SendNrjToMobi(mobiDistantActionNotif.MobiDistantID))
            {
                MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_LOCK_VIEW_FOR_ACTION_ID", "CmdMobiDistantAction_onActionGiftEnergy"));
                
                // The same handler serves both result and error, so either outcome unlocks the
                // view.
                mobiManager.AddNotifListener("onSendNrjResult", onGiftEnergyNotifHandler);
                mobiManager.AddNotifListener("onSendNrjError", onGiftEnergyNotifHandler);
            }
        }

        void onGiftEnergyNotifHandler (Notif n)
        {
            // The unlock uses the same action id as the lock, and both listeners are removed on
            // the first notif, so the handler runs once per gift.
            MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", "CmdMobiDistantAction_onActionGiftEnergy"));
            
            mobiManager.RemoveNotifListener("onSendNrjResult", onGiftEnergyNotifHandler);
            mobiManager.RemoveNotifListener("onSendNrjError", onGiftEnergyNotifHandler);
        }

        void onActionGiftSurprise ()
        {
        }

        
        void onActionServerAction ()
        {
        }
    }
}
