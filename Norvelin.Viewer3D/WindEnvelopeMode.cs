namespace Norvelin.Viewer3D
{
    /// <summary>Base: the band follows the average wind speed; Gust: the instantaneous speed, smoothed.</summary>
    public enum WindEnvelopeMode
    {
        Base,
        Gust,
    }
}
