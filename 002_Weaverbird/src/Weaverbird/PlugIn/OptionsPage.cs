namespace Weaverbird.PlugIn
{
    /// <summary>
    /// Weaverbird's page in the host's options dialog.
    /// </summary>
    public class Dialog0 : RMA.UI.MRhinoOptionsDialogPage
    {
        public Dialog0()
        {
        }
    }
}
