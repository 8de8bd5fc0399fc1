using UnityEngine;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.project.phonefight.view.components
{
	/// <summary>
	/// Classe permettant de créér un bt avec des assets gérés par ImageManager
	/// </summary>
	public class BtAsset  : Bt
	{
		#region protected and private attributes
		
		private string btAssetId;

		#endregion	

		#region constructor and destructor
		
		/// <summary>
		/// btID = le nom que vous aurez donné à l'asset. Pour que le press de cet asset fonctionne, l'id correspondant au press 
		/// doit comporter le nom donné à l'asset suivi de "_press"
		/// </summary>
		public BtAsset(string btAssetId):base()
		{
			this.btAssetId = btAssetId;
			AssetId = btAssetId;
		}
		
		#endregion
		
		#region protected methods
		/// <summary>
		/// The released state shows the asset id given at construction.
		/// </summary>
		protected override void displayUp()
		{
			base.displayUp();
			AssetId = btAssetId;
		}
		
		protected override void displayDown()
		{
			base.displayDown();
			// The pressed state needs a second asset named with the "_press" suffix, e.g. "play"
			// becomes "play_press".
			AssetId = btAssetId + "_press";
		}
		
		#endregion
	}
}
