namespace com.nordevo.fw.unity.utils.parsing
{
	/// <summary>
	/// JSON parser registered under its own id; it uses the same codec as StringToObjectJsonProcurios.
	/// </summary>
	public class StringToObjectJsonOptiMix : StringToObjectJsonProcurios
	{
	}
}
