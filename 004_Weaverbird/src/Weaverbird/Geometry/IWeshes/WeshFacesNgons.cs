namespace Weaverbird.Geometry.IWeshes
{
    public enum WeshFacesNgons
    {        
        /// <remarks>Triagles-And-Quads means meshes are assumed to be not comprehensive
        /// of any faces with greater than 4 sides, but there can be degenerates.</remarks>
        TrisAndQuads = 2,
        /// <remarks>Ngon means any kind, just make sure you check your code for degenerates
        /// and N-sided faces</remarks>
        NgonAnyType = int.MaxValue,
        /// <summary>
        /// A marker that keeps the input's face kind; it is not a side count.
        /// </summary>
        SameAsInput = -1
    }
}
