/*
 * Picks a spread-out random subset of a mesh's vertex keys. Update caches the key array and grows
 * the sample count until eleven times its cube covers the vertex count. Sample then draws one key
 * from each equal-sized slice of that array, so Initialize or Update must run first.
 */
using System;
using System.Collections.Generic;

class VertexSampler
{
    public void Initialize(Weaverbird.Geometry.Tr.Mesh mesh)
    {
        this.Update(mesh, false);
    }
    public void Update(Weaverbird.Geometry.Tr.Mesh mesh, bool force)
    {
        int count = mesh.dictionary_0.Count;  // Number of vertices in the mesh
        // Recomputes only when the vertex count changes or force is set, and sampleCount never
        // shrinks.
        if (this.vertexCount != count || force)
        {
            this.vertexCount = count;
            // For 100 vertices, 11 and 88 fall short, while 3 gives 297, so sampleCount becomes 3.
            while (VertexSampler.verticesPerCube * this.sampleCount * this.sampleCount * this.sampleCount < count)
            {
                this.sampleCount++;  // Increment the landmark count
            }
            this.vertexKeys = Weaverbird.Numbers.Functionals.GatherAsArray<int>(mesh.dictionary_0.Keys);  // Gather all the vertex keys as an array
        }
    }

    public int[] Sample(Weaverbird.Geometry.Tr.Mesh mesh)
    {
        List<int> list = new List<int>(this.sampleCount);
        int samples = Math.Min(this.sampleCount, this.vertexCount);
        // With 100 vertices and 3 samples, each slice holds 33 keys.
        int num = samples == 0 ? 0 : this.vertexCount / samples;  // num = number of vertices in mesh / number of landmarks
        for (int i = 0; i < samples; i++)
        {
            int index = VertexSampler.random.Next(i * num, (i + 1) * num - 1);
            if (!mesh.dictionary_0.ContainsKey(this.vertexKeys[index]))
            {
                // A missing key means the mesh changed, so the keys are reloaded and this slice is
                // drawn again.
                this.Update(mesh, true);
                samples = Math.Min(this.sampleCount, this.vertexCount);
                num = samples == 0 ? 0 : this.vertexCount / samples;
                i--;
            }
            else
            {
                list.Add(this.vertexKeys[index]);
            }
        }
        return list.ToArray();
    }

    public VertexSampler()
    {
    }

    private static Random random = new Random(DateTime.Now.Millisecond);
    private static int verticesPerCube = 11;
    private int sampleCount = 1;
    private int vertexCount;
    private int[] vertexKeys;
}
