/*
 * Declares the unmanaged structs whose bytes fill the structured buffers, one element per
 * healthbar or per profile; Init uses the sizeof of each struct as the buffer stride.
 */
using Unity.Mathematics;
using Unity.Collections;
using UnityEngine;

namespace GimmeInstancedHealthBars.Runtime
{
  /// <summary>
  /// Struct to save healthbar data on the GPU
  /// </summary>
  public struct HealthbarGPUData
  {
    public Vector4 foregroundColor;
    public Vector4 backgroundColor;

    public float healthPercentage;
    public float transitionPercentage;
    public float maxHealth;
    public Vector4 transitionTimes;

    public int profileID;
  }

  /// <summary>
  /// Every field is 4-byte aligned, so there is no padding and the stride is the plain sum of the
  /// fields: 120 bytes, a multiple of 4.
  /// </summary>
  public struct HealthbarProfileGPUData
  {
    public float4 foregroundMargin;
    public float2 foregroundScrollSpeed;
    public float2 foregroundTiling;

    public float4 backgroundMargin;
    public float2 backgroundScrollSpeed;
    public float2 backgroundTiling;

    public float2 separatorOffset;

    public float separatorCount;
    public float blockSize;

    public int textType;
    public float4 textColor;
    public float2 textPosition;
    public float2 glyphSize;
    public float glyphGap;
  }
}
