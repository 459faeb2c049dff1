/*
 * Exit codes the registrator returns to whoever launches it.
 */
namespace GhRegistrator
{
    public enum GrasshopperLinkStatus
    {
        Ok,
        Failure,
        Linked,
        UnLinked
    }
}
