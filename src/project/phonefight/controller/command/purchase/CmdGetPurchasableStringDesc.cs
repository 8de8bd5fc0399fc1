/*
 * Builds the string description of a purchasable, which CmdGetPurchasableWithStringDesc can later
 * turn back into an object. Care actions become a small JSON with type care and their id, and
 * in-game helpers a JSON with type ingame and the helper type name. Shop packs become the JSON
 * encoding of their own hashtable. The result is written into the notif's PurchasableStringDesc,
 * and Execute returns whether Desc ended up non-null.
 */
namespace com.nordevo.project.phonefight.controller.command.purchase
{
	using com.nordevo.project.phonefight.model.purchase;
	using com.nordevo.project.phonefight.model.care;
	using com.nordevo.project.phonefight.model.shop;
	using com.nordevo.project.phonefight.model.purchase.helpers;
	using com.nordevo.project.phonefight.notif;
	
	public class CmdGetPurchasableStringDesc : com.nordevo.fw.unity.controller.command.impl.Command
    {
        // --------------------------------------------------------------------------
        //   Constructor
        // --------------------------------------------------------------------------
        public CmdGetPurchasableStringDesc ()  {}

        // --------------------------------------------------------------------------
        //   com.nordevo.fw.unity.controller.command.impl.Command implementation
        // --------------------------------------------------------------------------
        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
        	// GUARD
			if ( !(n is PurchasableStringDescNotif) ) {
				return false;
			}
			
			base.Execute (n);

			PurchasableStringDesc purchDesc = ( n as PurchasableStringDescNotif ).PurchasableDesc;
			
			IPurchasable purchasable = purchDesc.Purchasable;
			
			// GUARD
			if (purchasable == null)
			{
				return false;
			}
			
			if ( purchasable is CareActionDto )
			{		
				CareActionDto cad = ( purchasable as CareActionDto );
				
				// Only care actions with a revenue price or of the ShareStatus type get a
				// description; other care actions leave Desc untouched.
				if ( cad.Price is RevenueTypePrice || cad.InGameType == CareActionDto.InGameCareActionType.ShareStatus )
				{
                    // For a care action whose ID is a1, Desc becomes {"type":"care", "id":"a1"}.
                    purchDesc.Desc = "{\"type\":\"care\", \"id\":\"" + cad.ID + "\"}";
				}
			}

			else if (purchasable is InGamePurchasableHelper)
			{
                InGamePurchasableHelper iGame = ( purchasable as InGamePurchasableHelper );
                purchDesc.Desc = "{\"type\":\"ingame\", \"helperType\":\"" + iGame.HelperType.ToString() + "\"}";
			}
			
			else if (purchasable is ShopPack)
			{
                ShopPack iGame = ( purchasable as ShopPack );
                System.Collections.Hashtable packHt = iGame.ToHashtable();
                // The pack JSON is whatever ToHashtable returns, encoded by the scene's JSON
                // parser.
                purchDesc.Desc = MainScene.Scene.JsonParser.EncodeHashtable( packHt );
			}
            
            // Desc is not cleared first, so a value already in Desc makes this true even when no
            // branch wrote one.
            return purchDesc.Desc != null;
        }
	}
}
