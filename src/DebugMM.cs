/*
 * Exposes four static DebugUtils properties, each calling DebugUtils.Channel with its own fixed
 * channel name every time it is read, so callers can log to a named channel.
 */
using com.nordevo.fw.unity.utils;

//-----------------------------------------------------------------------
public class DebugMM
//-----------------------------------------------------------------------
{
    public static DebugUtils BEN { get { return DebugUtils.Channel("dev_alpha"); } }
    public static DebugUtils ALSAREX { get { return DebugUtils.Channel("dev_bravo"); } }
    public static DebugUtils FLOZ { get { return DebugUtils.Channel("dev_charlie"); } }
    public static DebugUtils CHRISTOPHE { get { return DebugUtils.Channel("dev_delta"); } }
}
