using UnityEngine;
using System.Globalization;
using System.IO;
using System.Text;

namespace QuanoRen.Core.Helpers
{
    /// <summary>
    /// Writes a MeshFilter's mesh as Wavefront OBJ text: one object line, then positions, normals
    /// and UVs, then triangle faces for every submesh.
    /// </summary>
    public class ObjExporter
    {
        /// <summary>
        /// Static scratch buffers, allocated and disposed again within each call of the non-old
        /// path.
        /// </summary>
        [Unity.Collections.LowLevel.Unsafe.NativeDisableContainerSafetyRestriction]
        static Unity.Collections.NativeArray<Vector3> tempVertices;
        [Unity.Collections.LowLevel.Unsafe.NativeDisableContainerSafetyRestriction]
        static Unity.Collections.NativeArray<Vector3> tempNormals;
        [Unity.Collections.LowLevel.Unsafe.NativeDisableContainerSafetyRestriction]
        static Unity.Collections.NativeArray<Vector2> tempUvs;
        [Unity.Collections.LowLevel.Unsafe.NativeDisableContainerSafetyRestriction]
        static Unity.Collections.NativeArray<int> tempIndices;

        /// <summary>
        /// old selects the path that reads Mesh properties, and flip only affects the other path.
        /// Flip mirrors X on positions and normals. It also swaps the first two indices of each
        /// face so the winding matches the mirrored geometry.
        /// </summary>
        public static string MeshToString(MeshFilter mf, bool old = false, bool flip = false) {
            // Unity's mesh property returns the filter's own instance and clones the shared mesh
            // on first access.
            Mesh m = mf.mesh;
            StringBuilder sb = new StringBuilder();

            int sx = 1;
            int sn = 1;
            if (flip)
            {
                sx = -1;
                sn = -1;
            }

            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            if (!old)
            {
                // The snapshot is read-only and has to be disposed, which happens after all faces
                // are written.
                Mesh.MeshDataArray mda = Mesh.AcquireReadOnlyMeshData(m);

                Mesh.MeshData md = mda[0];

                int vertexCount = md.vertexCount;
                // The index buffer is read in its own format: 16-bit indices read as 32-bit would
                // halve the count.
                int indexCount = md.indexFormat == UnityEngine.Rendering.IndexFormat.UInt16 ? md.GetIndexData<ushort>().Length : md.GetIndexData<uint>().Length;
                // TempJob allocations must be disposed; all four are released below before
                // returning.
                tempVertices = new Unity.Collections.NativeArray<Vector3>(vertexCount, Unity.Collections.Allocator.TempJob);
                tempNormals = new Unity.Collections.NativeArray<Vector3>(vertexCount, Unity.Collections.Allocator.TempJob);
                tempUvs = new Unity.Collections.NativeArray<Vector2>(vertexCount, Unity.Collections.Allocator.TempJob);
                tempIndices = new Unity.Collections.NativeArray<int>(indexCount, Unity.Collections.Allocator.TempJob);

                md.GetVertices(tempVertices);
                md.GetNormals(tempNormals);
                md.GetUVs(0, tempUvs);
                md.GetIndices(tempIndices, 0);

                sb.Append("o ").Append(mf.name).Append("\n");
                foreach (Vector3 v in tempVertices)
                {
                    sb.Append(string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}\n", sx * v.x, v.y, v.z));
                }
                foreach (Vector3 v in tempNormals)
                {
                    sb.Append(string.Format(CultureInfo.InvariantCulture, "vn {0} {1} {2}\n", sn * v.x, v.y, v.z));
                }
                foreach (Vector2 v in tempUvs)
                {
                    sb.Append(string.Format(CultureInfo.InvariantCulture, "vt {0} {1}\n", v.x, v.y));
                }
                // Faces from every submesh go into the same object, with no group or material
                // lines between them.
                for (int material = 0; material < m.subMeshCount; material++)
                {
                    md.GetIndices(tempIndices, material);
                    // Indices are read in threes, so each submesh is taken as a triangle list.
                    for (int i = 0; i < md.GetSubMesh(material).indexCount; i += 3)
                    {
                        if (flip)
                        {
                            // OBJ indices start at 1. Each corner reuses one index for v, vt and
                            // vn because Unity keeps a single attribute set per vertex. For
                            // example, the flipped triangle 0,1,2 is written "f 2/2/2 1/1/1
                            // 3/3/3".
                            sb.Append(string.Format(
                                "f {1}/{1}/{1} {0}/{0}/{0} {2}/{2}/{2}\n",
                                tempIndices[i] + 1, tempIndices[i + 1] + 1, tempIndices[i + 2] + 1)
                            );
                        }
                        else
                        {
                            sb.Append(string.Format(
                                "f {0}/{0}/{0} {1}/{1}/{1} {2}/{2}/{2}\n",
                                tempIndices[i] + 1, tempIndices[i + 1] + 1, tempIndices[i + 2] + 1)
                            );
                        }
                    }
                }

                mda.Dispose();
                tempVertices.Dispose();
                tempNormals.Dispose();
                tempUvs.Dispose();
                tempIndices.Dispose();
            }
            else
            {
                sb.Append("o ").Append(mf.name).Append("\n");
                foreach (Vector3 v in m.vertices)
                {
                    sb.Append(string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}\n", v.x, v.y, v.z));
                }
                foreach (Vector3 v in m.normals)
                {
                    sb.Append(string.Format(CultureInfo.InvariantCulture, "vn {0} {1} {2}\n", v.x, v.y, v.z));
                }
                foreach (Vector2 v in m.uv)
                {
                    sb.Append(string.Format(CultureInfo.InvariantCulture, "vt {0} {1}\n", v.x, v.y));
                }
                for (int material = 0; material < m.subMeshCount; material++)
                {
                    int[] triangles = m.GetTriangles(material);
                    for (int i = 0; i < triangles.Length; i += 3)
                    {
                        sb.Append(string.Format(
                            "f {0}/{0}/{0} {1}/{1}/{1} {2}/{2}/{2}\n",
                            triangles[i] + 1, triangles[i + 1] + 1, triangles[i + 2] + 1
                            ));
                    }
                }
            }
            string result = sb.ToString();

            sw.Stop();
            // Timing covers building and ToString; the flag shows which path ran.
            Debug.Log($"Time to export: {sw.ElapsedMilliseconds}ms ({old})");

            return result;
        }

        public static void MeshToFile(MeshFilter mf, string filename, bool old = false, bool flip = false) {
            // Creates the file or overwrites an existing one.
            using (StreamWriter sw = new StreamWriter(filename)) {
                sw.Write(MeshToString(mf, old, flip));
            }
        }
    }
}
