using System.Collections;

namespace com.nordevo.fw.unity.file
{
	/// <summary>
	/// A sprite id with the asset (sprite sheet) that holds it; the asset id may be null.
	/// </summary>
	public class SpriteAssetID
	{
		private string spriteID;
		private string assetID;
		
		public SpriteAssetID( string spriteID ) : this( spriteID, null )
		{
		}
		
		public SpriteAssetID( string spriteID, string assetID )
		{
			this.spriteID = spriteID;
			this.assetID = assetID;
		}
		
		/// <summary>
		/// Keys "SpriteID" and "AssetID" (optional).
		/// </summary>
		public SpriteAssetID( Hashtable ht ) : this( (string)ht["SpriteID"], (string)ht["AssetID"] )
		{
		}
		
		public string SpriteID { get { return spriteID; } }
		public string AssetID { get { return assetID; } }
		
		public Hashtable ToHashtable() {
			Hashtable ht = new Hashtable();
			ht.Add( "SpriteID", spriteID );
			if ( assetID != null ) ht.Add( "AssetID", assetID );
			return ht;
		}
		
		public override string ToString() { return "SpriteAssetID(" + spriteID + ", " + assetID + ")"; }
	}
}
