// Stand-in of Unity's Mesh, MeshFilter, mesh data snapshots and index format (UnityEngine, .Rendering) and of Unity.Collections' NativeArray.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Unity.Collections;
using UnityEngine.Rendering;

namespace Unity.Collections
{
    public enum Allocator { TempJob }

    /// <summary>Backed by a managed array.</summary>
    public struct NativeArray<T> : IDisposable, IEnumerable<T> where T : struct
    {
        internal T[] items;
        /// <summary>
        /// Allocator ignored here; Unity allocates unmanaged memory with it, freed by Dispose.
        /// </summary>
        public NativeArray(int length, Allocator allocator) => items = new T[length];
        internal NativeArray(T[] items) => this.items = items;
        public int Length => items.Length;
        public T this[int index] => items[index];
        public void Dispose() => items = null;
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Unity.Collections.LowLevel.Unsafe
{
    [AttributeUsage(AttributeTargets.Field)]
    public class NativeDisableContainerSafetyRestrictionAttribute : Attribute { }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16 }
}

namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        readonly List<int[]> submeshes = new List<int[]> { new int[0] };
        /// <summary>
        /// Plain fields share their arrays with callers; Unity's properties return copies and take
        /// effect only when assigned.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];

        public int subMeshCount
        {
            get => submeshes.Count;
            set { while (submeshes.Count < value) submeshes.Add(new int[0]); submeshes.RemoveRange(value, submeshes.Count - value); }
        }
        public int[] GetTriangles(int submesh) => (int[])submeshes[submesh].Clone();
        public void SetTriangles(int[] triangles, int submesh) => submeshes[submesh] = (int[])triangles.Clone();

        public static MeshDataArray AcquireReadOnlyMeshData(Mesh mesh) => new MeshDataArray(new MeshData(mesh));

        public struct SubMeshDescriptor
        {
            public int indexCount;
        }

        public struct MeshDataArray : IDisposable
        {
            readonly MeshData data;
            internal MeshDataArray(MeshData data) => this.data = data;
            /// <summary>
            /// Ignores index; in Unity an index beyond the acquired meshes throws.
            /// </summary>
            public MeshData this[int index] => data;
            /// <summary>
            /// Does nothing here; Unity releases the snapshot and requires this call.
            /// </summary>
            public void Dispose() { }
        }

        /// <summary>A copy of the mesh taken when acquired.</summary>
        public struct MeshData
        {
            readonly Vector3[] vertices, normals;
            readonly Vector2[] uv;
            readonly int[][] submeshes;

            internal MeshData(Mesh m)
            {
                vertices = (Vector3[])m.vertices.Clone();
                normals = (Vector3[])m.normals.Clone();
                uv = (Vector2[])m.uv.Clone();
                submeshes = m.submeshes.Select(s => (int[])s.Clone()).ToArray();
            }

            public int vertexCount => vertices.Length;
            /// <summary>Unity's default; nothing here asks for 32-bit indices.</summary>
            public IndexFormat indexFormat => IndexFormat.UInt16;
            public SubMeshDescriptor GetSubMesh(int index) => new SubMeshDescriptor { indexCount = submeshes[index].Length };
            /// <summary>The raw 16-bit index buffer, read as T.</summary>
            public NativeArray<T> GetIndexData<T>() where T : struct =>
                new NativeArray<T>(MemoryMarshal.Cast<ushort, T>(submeshes.SelectMany(s => s).Select(i => (ushort)i).ToArray()).ToArray());
            public void GetVertices(NativeArray<Vector3> outVertices) => vertices.CopyTo(outVertices.items, 0);
            public void GetNormals(NativeArray<Vector3> outNormals) => normals.CopyTo(outNormals.items, 0);
            /// <summary>
            /// Channel is ignored here; Unity reads the given UV channel.
            /// </summary>
            public void GetUVs(int channel, NativeArray<Vector2> outUVs) => uv.CopyTo(outUVs.items, 0);
            /// <summary>Fills the start of the array with the submesh's indices; the rest is left as it was.</summary>
            public void GetIndices(NativeArray<int> outIndices, int submesh) => submeshes[submesh].CopyTo(outIndices.items, 0);
        }
    }
}
