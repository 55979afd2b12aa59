/*
 * Builds a procedural background mesh once in Start and hands it to the MeshFilter on the same
 * GameObject. The mesh is a centre quad of tileX by tileY, surrounded by a ring of eight quads
 * that reaches twice that size. For example, with the default 20 the centre spans -10..10 and the
 * ring reaches -20..20. Each vertex's UV equals its x,y position, and vertex colours shade the
 * ring slightly darker than the centre.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
    public float tileX = 20;
    public float tileY = 20;

    private MeshFilter meshFilter;

    private void Start()
    {
        meshFilter = GetComponent<MeshFilter>();

        // Vertices 0-3 are the centre corners, 4-15 walk the outer edge, and 16-19 repeat the
        // centre corners so the ring can carry its own colour.
        var mesh = new Mesh();

        mesh.vertices = new Vector3[]
            {
                new Vector3(-tileX/2, -tileY/2),
                new Vector3(tileX/2, -tileY/2),
                new Vector3(tileX/2, tileY/2),
                new Vector3(-tileX/2, tileY/2),

                new Vector3(-tileX, -tileY),
                new Vector3(-tileX/2, -tileY),
                new Vector3(tileX/2, -tileY),
                new Vector3(tileX, -tileY),
                new Vector3(tileX, -tileY/2),
                new Vector3(tileX, tileY/2),
                new Vector3(tileX, tileY),
                new Vector3(tileX/2, tileY),
                new Vector3(-tileX/2, tileY),
                new Vector3(-tileX, tileY),
                new Vector3(-tileX, tileY/2),
                new Vector3(-tileX, -tileY/2),

                new Vector3(-tileX/2, -tileY/2),
                new Vector3(tileX/2, -tileY/2),
                new Vector3(tileX/2, tileY/2),
                new Vector3(-tileX/2, tileY/2)
            };
        // The first two triangles fill the centre from vertices 0-3; the remaining sixteen pair up
        // into the eight ring quads, using only vertices 4-19.
        mesh.triangles = new[]
            {
                0, 1, 2,
                0, 2, 3,

                4, 5, 16,
                4, 16, 15,
                5, 6, 17,
                5, 17, 16,
                6, 7, 8,
                6, 8, 17,
                15, 16, 19,
                15, 19, 14,
                17, 8, 9,
               17, 9, 18,
               14, 19, 12,
               14, 12, 13,
               19, 18, 11,
               19, 11, 12,
               18, 9, 10,
               18, 10, 11
            };

        // The UV is the raw x,y position, not a 0..1 range, so the texture coordinates run from
        // -tileX to tileX across the mesh.
        var uvs = new Vector2[mesh.vertices.Length];
        for (int i = 0; i < mesh.vertices.Length; i++)
        {
            var vertex = mesh.vertices[i];
            uvs[i] = new Vector2(vertex.x , vertex.y );
        }
        mesh.uv = uvs;

        var colors = new Color[mesh.vertices.Length];
        for (int i = 0; i < mesh.vertices.Length; i++)
        {
            // Only the four centre vertices are pure white; the duplicated corners 16-19 are grey,
            // which keeps the centre and ring colours from blending.
            if (i < 4)
            {
                colors[i] = new Color(1,1,1,1);
            }
            else
            {
                colors[i] = new Color(0.9f,0.9f,0.9f,1);
            }
        }
        mesh.colors = colors;

        meshFilter.mesh = mesh;
    }
}
