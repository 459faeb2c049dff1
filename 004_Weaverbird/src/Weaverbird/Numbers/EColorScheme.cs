namespace Weaverbird.Numbers
{
    /// <summary>
    /// A color has different properties if defined in the
    /// rgb or hsv mode.
    /// </summary>
    public enum EColorScheme
    {
        RgbMode,
        HsvMode
    }
}
