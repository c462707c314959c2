/*
 * Contract for an object posed from a position and rotation, naming the tracked device it follows.
 */
using UnityEngine;

namespace Quarevo.Tracking
{
  public interface MbITrackableObject
  {
    void setPositionAndOrientation(Vector3 pPosition, Quaternion pRotation);
    MbTrackingDataBinder getTrackedDevice();
    void clear();
  }
}
