/*
 * Constructor fills the four inherited string fields k0_3 through k0_0, assigning them in
 * descending order.
 */
namespace com.nordevo.project.phonefight.model.enc
{
	public class MMEncKHelper : com.nordevo.fw.unity.model.dto.EncKHelper
	{
		public MMEncKHelper()
		{
			k0_3 = "ENC_KEY_PART_3_PLACEHOLDER";
			k0_2 = "ENC_KEY_PART_2_PLACEHOLDER";
			k0_1 = "ENC_KEY_PART_1_PLACEHOLDER";
			k0_0 = "ENC_KEY_PART_0_PLACEHOLDER";
		}
	}
}
