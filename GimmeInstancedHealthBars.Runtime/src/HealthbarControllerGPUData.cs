/*
 * Creates and frees the two GPU buffers that hold per-healthbar and per-profile structs, sized
 * from the maximum counts the caller gives. Init must run before either buffer field is read. If
 * either size works out to zero or less, Init logs an error and leaves both fields null, which
 * Dispose tolerates.
 */
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;
using UnityEngine.Pool;
using Object = UnityEngine.Object;

namespace GimmeInstancedHealthBars.Runtime
{
  /// <summary>
  /// A manager class that is responsible for allocating the data and updating it
  /// </summary>
  public class HealthbarControllerGPUData : System.IDisposable
  {
    public ComputeBuffer healthbarDataBuffer;
    public GraphicsBuffer profileDataBuffer;

    public unsafe void Init(int maxHealthbarCount, int maxProfilesCount)
    {
      // The byte totals serve only to reject zero or negative counts; for example, a healthbar
      // count of 0 gives 0 and skips both buffers.
      int healthbarChunkSize = maxHealthbarCount * sizeof(HealthbarGPUData);
      int profileChunkSize = maxProfilesCount * sizeof(HealthbarProfileGPUData);

      if (healthbarChunkSize > 0 && profileChunkSize > 0)
      {
        int healthbarEntrySize = sizeof(HealthbarGPUData);
        int profileEntrySize = sizeof(HealthbarProfileGPUData);

        // This is only a log message: a stride that is not a multiple of 4 still goes on to buffer
        // creation.
        if (healthbarEntrySize % 4 != 0 || profileEntrySize % 4 != 0)
        {
          Debug.Log("[Healthbar Controller]: Byte-size of structs passed to the GPU should be a multiple of 4");
        }

        healthbarDataBuffer = new ComputeBuffer(maxHealthbarCount, healthbarEntrySize, ComputeBufferType.Structured,
            ComputeBufferMode.SubUpdates);

        profileDataBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, maxProfilesCount, profileEntrySize);
      }
      else
      {
        Debug.LogError("[Healthbar Controller]: Can't create Graphics- or Computebuffers with a size of 0");
      }
    }

    public void Dispose()
    {
      if (healthbarDataBuffer != null)
        healthbarDataBuffer.Release();
      if (profileDataBuffer != null)
        profileDataBuffer.Release();
    }
  }
}
