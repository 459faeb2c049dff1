namespace Weaverbird.PlugIn
{
    /// <summary>
    /// Weaverbird's page in the host's options dialog.
    /// </summary>
    public class OptionsPage : RMA.UI.MRhinoOptionsDialogPage
    {
        public OptionsPage()
        {
        }
    }
}
