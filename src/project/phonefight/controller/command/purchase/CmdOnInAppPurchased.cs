/*
 * Reacts to a completed in-app purchase of a shop item. It reports an InAppPurchaseInGame
 * analytics event with the purchased id and, on Android, the billing error type. It then marks the
 * mobi state as having purchased, calls SetInvisibleForEver on the video cohorts manager and saves
 * the updated state at once. Purchases without an InAppPurchasePrice, and care actions or other
 * purchasables that are not IShopItem, return false with no effect.
 */
namespace com.nordevo.project.phonefight.controller.command.purchase
{
    using System.Collections.Generic;
    using com.nordevo.project.phonefight.model.purchase;
    using com.nordevo.project.phonefight.notif;
    using com.nordevo.project.phonefight.model.shop;
    using com.nordevo.project.phonefight.model.gainandloss;

    public class CmdOnInAppPurchased : com.nordevo.fw.unity.controller.command.impl.Command
    {
        private com.nordevo.fw.unity.notif.Notif ntfReward;
        
        public CmdOnInAppPurchased () {}

        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
            // GUARD
            if ( ! ( n is PurchaseNotif ) )
            {
                return false;
            }

            var purchaseNotif = ( n as PurchaseNotif );
                        
            var purchasable = purchaseNotif.Purchasable;

            // GUARD
            if ( purchasable == null )
            {
                return false;
            }
            
            // GUARD
            if ( ! ( purchasable.Price is InAppPurchasePrice ) ) {
                return false;
            }
            
            // GUARD
            // don't report care actions
            if ( ! ( purchasable is IShopItem ) ) {
                return false;
            }

            base.Execute (n);

            Dictionary<string, string> analyticsParams = new Dictionary<string, string>();
            analyticsParams.Add( "PurchasedId", ( purchasable as IShopItem ).Id );

            if ( MainScene.Scene.Config.EnvIsAndroid )
            {
                // A null error type is sent as the text "null", so the parameter is present on
                // every Android report.
                analyticsParams.Add( "InAppErr", purchaseNotif.AndrInAppBillingErrorType == null ? "null" : purchaseNotif.AndrInAppBillingErrorType );
            }

            var reportNotif = new com.nordevo.fw.unity.notif.AnalyticsNotif();
            reportNotif.InitSimpleEvent( "InAppPurchaseInGame", analyticsParams );
            MainScene.Scene.DispatchNotif( reportNotif );

            MainScene.Scene.MobiManager.MobiState.HasPurchasedInApp = true;
            

            MainScene.Scene.VideoCohortsManager.SetInvisibleForEver();
            // UpdateMobiState runs before SaveNow, so the HasPurchasedInApp change is part of the
            // immediate save.
            MainScene.Scene.DbManager.UpdateMobiState();
            MainScene.Scene.DbManager.SaveNow();
            
            return true;
        }

    }
}
