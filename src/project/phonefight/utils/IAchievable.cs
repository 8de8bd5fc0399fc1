
namespace com.nordevo.project.phonefight.utils {

	/// <summary>
	/// Shared by prices and other objects that may or may not be achievable for the player at this
	/// moment.
	/// </summary>
	public interface IAchievable {

		/**
		 * Should return true or false, it is to indicate if the player can 
		 * achieve something.
		 * 
		 * Example :
		 * If IsAchievable() returns true, but if it is an IRandomable object 
		 * the randomableIsActivable() result is false, it could mean that the 
		 * IRandomable object is repaired.
		 */
		
		bool IsAchievable ();

	}
}
