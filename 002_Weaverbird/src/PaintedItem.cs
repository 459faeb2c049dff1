using RMA.OpenNURBS;
using RMA.Rhino;

/// <summary>
/// A mesh the material painter draws: its wires in the painter's colour, its faces with the
/// painter's material.
/// </summary>
internal sealed class PaintedItem
{
    private readonly IOnMesh mesh;

    public PaintedItem(IOnMesh mesh)
    {
        this.mesh = mesh;
    }

    public void DrawWires(MRhinoDisplayPipeline pipeline, uint color)
    {
        pipeline.DrawWireframeMesh(mesh, color);
    }

    public void DrawShaded(MRhinoDisplayPipeline pipeline, MDisplayPipelineMaterial material)
    {
        pipeline.DrawShadedMesh(mesh, material);
    }
}
