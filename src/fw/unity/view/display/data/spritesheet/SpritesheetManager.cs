using System.Collections.Generic;

namespace com.nordevo.fw.unity.view.display.data.spritesheet
{
	/// <summary>
	/// Which loaded sheet holds each sprite id; the sheet registered last wins.
	/// </summary>
	public class SpritesheetManager
	{
		private static SpritesheetManager instance;
		
		public static SpritesheetManager Instance {
			get {
				if ( instance == null ) instance = new SpritesheetManager();
				return instance;
			}
		}
		
		private Dictionary<string, SpritesheetData> sheetsBySprite = new Dictionary<string, SpritesheetData>();
		
		private SpritesheetManager() {}
		
		public void RegisterSprite( string spriteId, SpritesheetData data ) {
			sheetsBySprite[spriteId] = data;
		}
		
		/// <summary>
		/// Null for an unknown sprite id.
		/// </summary>
		public SpritesheetData GetSpritesheetData( string spriteId ) {
			SpritesheetData data = null;
			if ( spriteId != null ) sheetsBySprite.TryGetValue( spriteId, out data );
			return data;
		}
		
		/// <summary>
		/// Forgets the sprites still pointing at this sheet.
		/// </summary>
		public void UnregisterSprites( SpritesheetData data ) {
			if ( data == null || data.Sprites == null ) return;
			foreach ( string spriteId in data.Sprites.Keys ) {
				SpritesheetData registered;
				if ( sheetsBySprite.TryGetValue( spriteId, out registered ) && registered == data )
					sheetsBySprite.Remove( spriteId );
			}
		}
	}
}
