namespace Norvelin.Formats.Msts
{
    /// <summary>Signal functions as sigcfg.dat names them.</summary>
    public enum MstsSignalFunction { NORMAL, DISTANCE, REPEATER, SHUNTING, INFO, SPEED, ALERT, UNKNOWN }

    /// <summary>Signal aspects as sigcfg.dat names them, most restrictive first.</summary>
    public enum MstsSignalAspect { STOP, STOP_AND_PROCEED, RESTRICTING, APPROACH_1, APPROACH_2, APPROACH_3, CLEAR_1, CLEAR_2, UNKNOWN }
}
