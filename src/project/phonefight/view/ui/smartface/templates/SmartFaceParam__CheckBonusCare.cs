/*
 * Builds a care-bonus smart face from the current CareBonusMultiplier. The base constructor has
 * already run initValues, and the switch then picks the face animation, message list, button text
 * and OK-touch JSON action. Messages and button text are looked up from the txt_smartfaces_wording
 * string table.
 */
using com.nordevo.fw.unity.@file;
using com.nordevo.project.phonefight.model;
using com.nordevo.project.phonefight.utils;


namespace com.nordevo.project.phonefight.view.ui.smartface.templates 
{
	public class SmartFaceParam__CheckBonusCare : SmartFaceParam 
	{
		public SmartFaceParam__CheckBonusCare () 
		{
			IsClosable = true ;
			
			// Multipliers 0, 1 and 2 each use their own wording keys and send the player to the
			// "care" state. Any other value, such as 5 or -1, uses the _3_ keys, the "laugh" face
			// and the "searchfight" state.
			switch (MainScene.Scene.MobiManager.MobiState.CareBonusMultiplier) 
			{
			case 0:
				FaceAnimID = "sad" ; 
				Messages = MobiString.GetStringList ( "txt_smartfaces_wording", "SMARTFACE_sfCheckBonusCare_0_MESSAGE") ;
				OkTouchText = MobiString.GetString ( "txt_smartfaces_wording", "SMARTFACE_sfCheckBonusCare_0_BUTTON") ;
				OkTouchJson = "{\"type\":\"jsonActionSetState\", \"param\":{\"state\":\"care\"}}";
				break ;
			case 1:
				FaceAnimID = "smile1" ; 
				Messages = MobiString.GetStringList ( "txt_smartfaces_wording", "SMARTFACE_sfCheckBonusCare_1_MESSAGE") ;
				OkTouchText = MobiString.GetString ( "txt_smartfaces_wording", "SMARTFACE_sfCheckBonusCare_1_BUTTON") ;
				OkTouchJson = "{\"type\":\"jsonActionSetState\", \"param\":{\"state\":\"care\"}}";
				break ;
			case 2:
				FaceAnimID = "smile2" ; 
				Messages = MobiString.GetStringList ( "txt_smartfaces_wording", "SMARTFACE_sfCheckBonusCare_2_MESSAGE") ;
				OkTouchText = MobiString.GetString ( "txt_smartfaces_wording", "SMARTFACE_sfCheckBonusCare_2_BUTTON") ;
				OkTouchJson = "{\"type\":\"jsonActionSetState\", \"param\":{\"state\":\"care\"}}";
				break ;
			default :
				FaceAnimID = "laugh" ; 
				Messages = MobiString.GetStringList ( "txt_smartfaces_wording", "SMARTFACE_sfCheckBonusCare_3_MESSAGE") ;
				OkTouchText = MobiString.GetString ( "txt_smartfaces_wording", "SMARTFACE_sfCheckBonusCare_3_BUTTON") ;
				OkTouchJson = "{\"type\":\"jsonActionSetState\", \"param\":{\"state\":\"searchfight\"}}";
				break ;
			}
		}
	}
}
