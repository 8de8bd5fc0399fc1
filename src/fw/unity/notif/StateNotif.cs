/*
 * Describes a state or UI transition: the event type, the previous, current and next state ids, a
 * UI id and an arbitrary parameter.
 */
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.notif
{	
	public class StateNotif : Notif
	{
		/// <summary>
		/// Start and end pairs for loading, opening and closing states and UIs.
		/// </summary>
		public const string START_LOADING_STATE			= "onStartLoadingState";
		public const string END_LOADING_STATE			= "onEndLoadingState";
		
		public const string START_STATE_OPEN			= "onStartStateOpen";
		public const string END_STATE_OPEN				= "onEndStateOpen";
		
		public const string START_STATE_CLOSE			= "onStartStateClose";
		public const string END_STATE_CLOSE				= "onEndStateClose";
		
		public const string START_UI_OPEN				= "onStartUiOpen";
		public const string END_UI_OPEN					= "onEndUiOpen";
		
		public const string START_UI_CLOSE				= "onStartUiClose";
		public const string END_UI_CLOSE				= "onEndUiClose";
		
		public string PreviousStateID;
		public string CurrentStateID;
		public string NextStateID;
		public string UiID;
		public object Param;
		
		/// <summary>
		/// Created non-bubbling, so in an AT_TARGET dispatch ancestors see only the capture phase.
		/// </summary>
		public StateNotif( string type, string previousStateID, string currentStateID, string nextStateID, string uiID, object param )
			: base( type, false )
		{
			PreviousStateID = previousStateID;
			CurrentStateID = currentStateID;
			NextStateID = nextStateID;
			UiID = uiID;
			Param = param;
			
		}
		
		/// <summary>
		/// Param is passed by reference, so the clone shares it.
		/// </summary>
		public override Notif Clone()
		{
			return new StateNotif( type, PreviousStateID, CurrentStateID, NextStateID, UiID, Param );
		}
	}
}
