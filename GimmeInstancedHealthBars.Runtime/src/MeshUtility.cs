/*
 * Builds a flat quad mesh centred on the origin in the XY plane with UVs from (0,0) to (1,1); for
 * example, CreateQuad(2, 1) puts the corners at (±1, ±0.5, 0).
 */
using UnityEngine;

namespace GimmeInstancedHealthBars.Runtime
{
  public static class MeshUtility
  {
    /// <summary>
    /// Create a Quad mesh.
    /// </summary>
    /// <param name="sizeX"></param>
    /// <param name="sizeY"></param>
    /// <returns></returns>
    public static Mesh CreateQuad(float sizeX, float sizeY)
    {
      Mesh mesh = new Mesh();

      mesh.vertices = new Vector3[] {
        new Vector3(-sizeX * 0.5f, -sizeY * 0.5f, 0),
        new Vector3(sizeX * 0.5f, -sizeY * 0.5f, 0),
        new Vector3(sizeX * 0.5f,  sizeY * 0.5f, 0),
        new Vector3(-sizeX * 0.5f,  sizeY * 0.5f, 0),
      };

      // Both triangles wind clockwise as seen from the -Z side, so that is the face Unity treats
      // as the front.
      mesh.triangles = new int[] {
        0, 2, 1,
        3, 2, 0
      };

      mesh.uv = new Vector2[]{
        new Vector2(0,0),
        new Vector2(1,0),
        new Vector2(1,1),
        new Vector2(0,1),
      };

      mesh.RecalculateNormals();
      mesh.RecalculateBounds();

      return mesh;
    }
  }
}
