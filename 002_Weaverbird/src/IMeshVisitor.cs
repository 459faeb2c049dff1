/// <summary>
/// Visitor contract whose implementations receive an IVisitableMesh through Visit.
/// </summary>
internal interface IMeshVisitor
{
    #region Methods

    void Visit(IVisitableMesh element);

    #endregion
}
