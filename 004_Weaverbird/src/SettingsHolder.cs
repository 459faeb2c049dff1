/// <summary>
/// Static holder for one TriangulationOptions instance, created when the class initializes.
/// </summary>
internal static class SettingsHolder
{
    private static TriangulationOptions options = new TriangulationOptions();
}
