/// <summary>
/// A mesh element that an IMeshVisitor can visit.
/// </summary>
internal interface IVisitableMesh
{
}
