/*
 * Notification carrying only a type, for asset-loading events; Clone copies just the type.
 */
namespace com.nordevo.fw.unity.notif
{
	public class AssetNotif : Notif
	{
		public const string ASSET_LOADED = "onAssetLoadedNTF";
		public const string STATE_ASSETS_PRELOADED = "onStateAssetsPreloadedNTF";

		public AssetNotif(string type)
			: base(type)
		{
			
		}
		
		
		public override Notif Clone()
		{
			return new AssetNotif(Type);
		}
	}
}
