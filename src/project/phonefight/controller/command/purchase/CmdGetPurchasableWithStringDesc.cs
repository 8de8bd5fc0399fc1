/*
 * Turns a PurchasableStringDesc's Desc string back into a purchasable, the reverse of
 * CmdGetPurchasableStringDesc. An iTunes product id description is looked up directly in the
 * ShopManager. Any other Desc is decoded as JSON and dispatched on its type field to a care
 * action, an in-game helper or a shop pack. Execute returns false when no purchasable could be
 * resolved.
 */
namespace com.nordevo.project.phonefight.controller.command.purchase
{
    using System.Collections;
    using com.nordevo.fw.unity.utils.parsing;
    using com.nordevo.project.phonefight.model.care;
    using com.nordevo.project.phonefight.model.purchase;
    using com.nordevo.project.phonefight.model.purchase.helpers;
    using com.nordevo.project.phonefight.model.shop;
    using com.nordevo.project.phonefight.notif;
    
    public class CmdGetPurchasableWithStringDesc : com.nordevo.fw.unity.controller.command.impl.Command
    {
        public CmdGetPurchasableWithStringDesc ()  {}

        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
            // GUARD
            if ( !( n is PurchasableStringDescNotif ) )
            {
                return false;
            }

            base.Execute (n);

            PurchasableStringDesc purchDesc = ( n as PurchasableStringDescNotif ).PurchasableDesc;
			
			// For an iTunes product id, Desc holds the raw id rather than JSON.
			if (purchDesc.IsItunesProductIdDesc)
			{
                string itunesId = purchDesc.Desc;
                if (itunesId == null) {
                    return false;
                }
                
                purchDesc.Purchasable = MainScene.Scene.ShopManager.GetPurchasableWithItunesId( itunesId );
                return purchDesc.Purchasable != null;
			}
			
            Hashtable ht = jsonParser.DecodeToHashtable( purchDesc.Desc );
            
            // GUARD
            if (ht == null)
            {
                return false;
            }

            // A missing type, or a type other than care, ingame or pack, falls through to false.
            if (ht[ "type" ] != null)
            {
                string type = (string) ht[ "type" ];

                // --------------------------------------------------------
                if (type == "care")
                {
                    // True is returned without checking what GetActionDto gives back for the id.
                    purchDesc.Purchasable = MainScene.Scene.CareActionsManager.GetActionDto( (string) ht[ "id" ] );
                    return true;
                }

                // --------------------------------------------------------
                else if (type == "ingame")
                {
                    string descHelperType = (string) ht[ "helperType" ];
                    // The helperType text is compared case-sensitively with each
                    // PurchasableHelperType name; the first exact match yields that helper, and no
                    // match falls through to false.
                    foreach ( PurchasableHelperType helperType in System.Enum.GetValues( typeof(PurchasableHelperType) ) )
                    {
                        if ( descHelperType == helperType.ToString() )
                        {
                            purchDesc.Purchasable = PurchaseUtilities.GetPurchasableHelper( helperType );
                            return true;
                        }
                    }
                }

                // --------------------------------------------------------
                else if (type == "pack")
                {
                    // The pack is built from the whole decoded hashtable; a constructor never
                    // yields null, so this returns true once construction succeeds.
                    purchDesc.Purchasable = new ShopPack( ht );
                    return purchDesc.Purchasable != null;
                }
            }

            return false;
        }

        IStringToObject jsonParser
        {
            get { return MainScene.Scene.JsonParser; }
        }
    }
}
