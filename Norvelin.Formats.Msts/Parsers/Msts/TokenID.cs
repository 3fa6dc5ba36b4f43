namespace Norvelin.Parsers.Msts
{
    /// <summary>Block names of the files, as the readers are asked for them.</summary>
    public enum TokenID
    {
        Tr_Worldfile,
        Static,
        Platform,
        LevelCr,
    }
}
