using Weaverbird;

/// <summary>
/// Values of CoreSettings.ThreadMode. STA is the single-threaded Index mode, which also marks
/// what it builds with text dots in the documents.
/// </summary>
internal static class ThreadMode
{
    public const int STA = (int)EThreadSettings.Index;
}
