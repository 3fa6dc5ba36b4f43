namespace Norvelin.Formats.Msts
{
    /// <summary>Signal functions as sigcfg.dat names them.</summary>
    public enum MstsSignalFunction { NORMAL }

    /// <summary>Signal aspects as sigcfg.dat names them, most restrictive first.</summary>
    public enum MstsSignalAspect { STOP, CLEAR_2, UNKNOWN }
}
