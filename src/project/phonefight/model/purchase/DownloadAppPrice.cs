
/*
 * A RevenueTypePrice whose only setting is the type "DownloadApp".
 */
namespace com.nordevo.project.phonefight.model.purchase
{
	public class DownloadAppPrice : RevenueTypePrice
	{
		public DownloadAppPrice () : base("DownloadApp") {
		}
	}
}
