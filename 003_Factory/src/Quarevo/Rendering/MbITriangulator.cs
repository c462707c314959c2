/*
 * Builds a Unity Mesh from a list of 2D points and a 3D shape size.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quarevo.Rendering
{
  public interface MbITriangulator
  {
    Mesh triangulate(List<Vector2> pPoints, Vector3 pShapeSize);
  }
}
