/*
 * Buys an in-game helper named in JSON. The id field of the notif's JSON is matched against the
 * names of PurchasableHelperType, the matching helper comes from PurchaseUtilities, and it is
 * passed to the PurchaseManager. Execute returns false for a wrong notif type, missing JSON or id,
 * or an unknown name. Otherwise it returns whether Purchase gave something other than -1.
 */
namespace com.nordevo.project.phonefight.controller.command.purchase
{
    using System.Collections;
    using com.nordevo.project.phonefight.model.purchase;
    using com.nordevo.project.phonefight.model.purchase.helpers;

    public class CmdJsonPurchaseHelper : com.nordevo.fw.unity.controller.command.impl.Command
    {
        public CmdJsonPurchaseHelper ()  {}

        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
			// GUARD
            if ( ! ( n is com.nordevo.fw.unity.notif.JsonNotif ) )
            {
                return false;
            }

            base.Execute (n);
            
            string jsonData = ( n as com.nordevo.fw.unity.notif.JsonNotif ).JsonData;
            // GUARD
            if ( jsonData == null )
            {
                return false;
            }

            System.Collections.Hashtable ht = MainScene.Scene.JsonParser.DecodeToHashtable( jsonData );

            string sId = (string) ht[ "id" ];
            // GUARD
            if ( sId == null ) {
                return false;
            }

            InGamePurchasableHelper helper = null;
            // Names compare case-sensitively, so the id must spell the enum member exactly as it
            // is declared.
            foreach ( PurchasableHelperType id in System.Enum.GetValues( typeof(PurchasableHelperType) ) )
            {
                if ( sId == id.ToString() )
                {
                    helper = PurchaseUtilities.GetPurchasableHelper( id );
                    break;
                }
            }
            // GUARD
            if ( helper == null ) {
                return false;
            }

            return mPurchase.Purchase( helper ) != -1;
        }

        PurchaseManager mPurchase
        {
            get { return MainScene.Scene.PurchaseManager; }
        }
    }
}
