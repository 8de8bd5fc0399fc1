/*
 * Buys a shop item named in JSON: the id field of the notif's JSON is looked up in the ShopManager
 * and the item is handed to its PurchaseItem. Each guard returns false, for a wrong notif type, no
 * JSON, no id or an unknown item.
 */
namespace com.nordevo.project.phonefight.controller.command.purchase
{
    using System.Collections;
    using com.nordevo.project.phonefight.model.shop;

    public class CmdJsonPurchaseShopItem : com.nordevo.fw.unity.controller.command.impl.Command
    {
        public CmdJsonPurchaseShopItem ()  {}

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

            string itemId = (string) ht[ "id" ];
            // GUARD
            if ( itemId == null ) {
                return false;
            }

            IShopItem item = mShop.GetItem( itemId );
            // GUARD
            if ( item == null ) {
                return false;
            }

            // -1 is the only failure value checked; any other result, including 0, counts as
            // success.
            return mShop.PurchaseItem( item ) != -1;
        }

        ShopManager mShop
        {
            get { return MainScene.Scene.ShopManager; }
        }
    }
}
