/*
 * Grants the item named by _GIFT_ITEM_ID as the reward for completing the CymeVo collection, then
 * returns to the main state. The gift goes out as a collectGains notif carrying one GainLoss that
 * assigns the item's owned flag, and the switch to the main state is dispatched after it.
 */
namespace com.nordevo.project.phonefight.controller.command.cymevo
{
	using com.nordevo.fw.unity.controller.command.impl;
	using com.nordevo.fw.unity.notif;
	using com.nordevo.project.phonefight.model.gainandloss;
	using com.nordevo.project.phonefight.notif;

	public class CmdCymeVoCompleteCollection : Command
	{
		private const string _GIFT_ITEM_ID = "item_cymevo_casquette";

		public override bool Execute(Notif n) 
		{
			base.Execute(n);

			//collectGain
			GainLoss obtainGift = new GainLoss(
				GainLossUtilities.TargetPropIds.Item.IsOwned(_GIFT_ITEM_ID),
				GainLossOperation.ASSIGNMENT,
				false,
				true
			);
			obtainGift.IsSubstitutionAllowed = false;
			MainScene.Scene.DispatchNotif(new GainLossNotif("collectGains", true, obtainGift));

			//mobi main state
			MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main", null));

			return true;
		}
	}
}
