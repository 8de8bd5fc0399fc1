
/*
 * Maps each Feeling value to the skin name string used for it; any value not listed falls back to
 * "normal".
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons

{
	public class FeelingUtils
	{
		public FeelingUtils()
		{
		}
		
		public static string ToString(Feeling feeling)
		{
			switch(feeling)
			{
				case Feeling.Normal:
					return "normal";
				
				case Feeling.Anger:
					return "colere";
				
				case Feeling.Pain:
					return "douleur";
				
				case Feeling.Closed:
					return "closed";
				
				case Feeling.Happy:
					return "happy";
				
				case Feeling.Laugh:
					return "laugh";
				
				case Feeling.Surprise:
					return "surprise";
				
				case Feeling.Sad:
					return "sad";
				
				default:
					return "normal";
			}
		}
	}
}
