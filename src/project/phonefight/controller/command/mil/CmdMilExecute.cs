/*
 * Parses typed debug text and runs it as a cheat command, but only when the MilCmdOn game setting
 * is 1. The text is lowercased and must start with "milcmd:". The remainder is then matched
 * against a fixed set of commands that switch the stored URL, dispatch a reset, set a currency or
 * counter through GainLoss, mark every item owned, register all care actions, or open a URL.
 * Execute returns true when a command ran, and false for any text that matches none.
 */
namespace com.nordevo.project.phonefight.controller.command.mil
{
    using com.nordevo.project.phonefight.model.db;
    using com.nordevo.project.phonefight.model.gainandloss;
    using System.Collections;
    
    public class CmdMilExecute : com.nordevo.fw.unity.controller.command.impl.Command
    {
        public CmdMilExecute ()  {}

        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
			// GUARD
            if ( ! ( n is com.nordevo.fw.unity.notif.StringNotif ) )
            {
                return false;
            }
			
			base.Execute (n);
			
			string text = ( n as com.nordevo.fw.unity.notif.StringNotif ).TheString;

			// GUARD
            if ( mDb.GameSettings.GetInt( "MilCmdOn" ) == 1 ) 
            {
				// Lowercasing makes the prefixes case-insensitive, but it also lowercases the
				// values, including any URL given to switchon: or webview:.
				string txt2 = text.ToLower();
				string startValue = "milcmd:";
				
	            if ( txt2.IndexOf ( startValue ) == 0 )
	            {
	            	// For "MilCmd:Coins:500" the text becomes "milcmd:coins:500" and then
	            	// "coins:500" here.
	            	txt2 = txt2.Substring( startValue.Length );
	            	
	            	startValue = "switchon:";
					if ( txt2.IndexOf ( startValue ) == 0 )
					{
						txt2 = txt2.Substring( startValue.Length );
						
						// A "switchon:" with nothing after it is refused, so the switched URL is
						// never set to an empty string.
						if ( txt2.Length <= 0) {
							return false;
						}
						
						mDb._________currentSwitchedUrl = txt2;
						return true;
					}
					
					// switchoff has no colon and is matched only as a prefix, so "switchoffnow"
					// also clears the URL.
					startValue = "switchoff";
					if ( txt2.IndexOf ( startValue ) == 0 )
					{
						mDb._________currentSwitchedUrl = null;
						return true;
					}
					
					if ( txt2 == "reset" )
					{
						MainScene.Scene.DispatchNotif( new com.nordevo.fw.unity.notif.Notif ( "appResetAllAndQuit" ) );
						return true;
					}
										
					// Each key is a prefix and each value the path handed to GainLoss. Hashtable
					// order is unspecified, but no key is a prefix of another, so at most one
					// entry can match.
					Hashtable cmds = new Hashtable();
					cmds.Add( "coins:", "state.WeakCurrency" );
					cmds.Add( "sims:", "state.StrongCurrency" );
					cmds.Add( "tickets:", "state.LotteryTickets" );
					cmds.Add( "nrj:", "state.ActionNRJ" );
					cmds.Add( "skill:", "state.SkillPoints" );
					
					int value = 0;
					
					foreach ( DictionaryEntry entry in cmds )
					{
						if ( txt2.IndexOf(( (string) entry.Key )) == 0 )
					    {
					    	// For "coins:500" the remainder "500" becomes 500 and is assigned to
					    	// state.WeakCurrency; a non-numeric remainder makes Convert.ToInt32
					    	// throw FormatException.
					    	value = System.Convert.ToInt32( txt2.Substring( ( (string) entry.Key ).Length ) );
					    	
							new GainLoss ( (string) entry.Value, GainLossOperation.ASSIGNMENT, false, value ).Execute();
							return true;
					    }
					}
					
					if ( txt2 == "allitems" )
					{
						foreach ( com.nordevo.project.phonefight.model.item.dto.ItemDto item in MainScene.Scene.ItemsManager.GetAllItems() )
				        {
				            item.IsOwned = true;
				        }
						return true;					    
					}

					if ( txt2 == "allcareactions" )
					{
					    MainScene.Scene.CareActionsManager.________________________debugRegisterAllCareActionsNow();
						return true;
					}
					
					string startValue2 = "webview:";
					
	            	// The URL after "webview:" is passed as it stands, even when empty, in a
	            	// navToUrl StringNotif.
	            	if ( txt2.IndexOf ( startValue2 ) == 0 )
					{
						// retrieve url
						string url = txt2.Substring( startValue2.Length );
						
						MainScene.Scene.DispatchNotif ( new com.nordevo.fw.unity.notif.StringNotif ( "navToUrl" , true , url ) );
						return true;
					}
	            }
            }
            return false;
        }

		private DbManager mDb
		{
			get { return MainScene.Scene.DbManager; }
		}
    }
}
