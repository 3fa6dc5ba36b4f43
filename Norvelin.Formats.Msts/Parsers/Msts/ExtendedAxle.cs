namespace Norvelin.Parsers.Msts
{
    /// <summary>An axle of a car's undercarriage; nothing reads its parts yet.</summary>
    public class ExtendedAxle
    {
    }
}
