/*
 * Keeps a set of health bars attached to scene transforms and draws them as instanced meshes whose
 * per-bar values live in a GPU buffer. Add, Update and Remove calls edit native lists on the main
 * thread and record dirty indices in a hash set plus a min/max update range. Update schedules a
 * Burst job that copies dirty entries into a mapped span of the GPU buffer, followed by a parallel
 * transform job that builds matrices and per-thread position bounds. LateUpdate completes those
 * jobs, commits the GPU write, folds the bounds for culling and then draws. Every mutating entry
 * point first calls FinishAndPrepareJobs, so no job is still reading the native containers when
 * they change.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GimmeInstancedHealthBars.Generic;
using Unity.Burst;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Jobs;
using UnityEngine.Pool;
using UnityEngine.Rendering;

namespace GimmeInstancedHealthBars.Runtime
{
    /// <summary>
    /// Owns every native container, GPU buffer and generated texture it creates; Dispose (also run
    /// from OnDestroy) releases them after completing any pending job.
    /// </summary>
    public class HealthbarController : MonoBehaviour, IDisposable
    {
        public bool useSeparators;
        public bool useCustomMesh;
        public bool fadeWithDistance;
        public bool onlyDrawForSelectedCameras;
        public bool clampToBlocks;
        public bool useDecorationMesh;
        public bool drawPerspective;
        public bool useTransitionTexture;
        public bool transitionScales;
        public bool showAdvancedOptions;
        public bool cameraUpOffset;
        public bool renderText;
        public FilterMode gradientFilterMode;
        public int renderLayer;
        public Material decorationMaterial;
        public Material healthbarMaterial;
        public Mesh customMesh;
        public Mesh decorationMesh;

        public bool healthBarsVisible = true;
        public AnimationCurve scaleAtDistance = AnimationCurve.Constant(5, 100, 1);
        public AnimationCurve alphaAtDistance = AnimationCurve.Constant(5, 100, 1);
        public AnimationCurve separatorAlphaAtDistance = AnimationCurve.Constant(5, 100, 1);
        public AnimationCurve transitionAlphaAtTime = AnimationCurve.Constant(0, 1, 1);
        public bool initializeAtStart = true;
        public bool disableFrustumCulling = true;
        public bool drawInstanced = true;
        /// <summary>
        /// Sizes the native lists, the transform array, the update set and the GPU data buffer in
        /// Init; AddHealthbar refuses new bars once this many exist.
        /// </summary>
        public int maxCapacity = 1023;
        /// <summary>
        /// Number of texels per gradient and per curve texture; a profile's gradient takes this
        /// many consecutive pixels of the combined texture.
        /// </summary>
        public int textureSamples = 32;
        public HealthbarFlipBookData foregroundFlipBookData = new HealthbarFlipBookData();
        public HealthbarFlipBookData backgroundFlipBookData = new HealthbarFlipBookData();

        public List<Camera> cameras = new List<Camera>();
        public List<HealthbarProfile> profiles = new List<HealthbarProfile>();

        public Vector3 cullingExpansion = Vector3.zero;

        /// <summary>
        /// Set at the end of Init; Update and LateUpdate do nothing until it is true, and Dispose
        /// only completes jobs when it is set.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// True between BeginWrite in UpdateHealthbars and the matching EndWrite in
        /// FinishAndPrepareJobs; while true the GPU buffer span is mapped.
        /// </summary>
        private bool gpuTransferInProgress = false;
        /// <summary>
        /// Stays false until one job batch has completed, so LateUpdate does not draw before
        /// matrices and bounds have been computed at least once.
        /// </summary>
        private bool firstJobBatchCompleted = false;
        /// <summary>
        /// Marks that updateHandle refers to scheduled work that FinishAndPrepareJobs must complete
        /// before native data is touched again.
        /// </summary>
        private bool jobInProgress = false;

        private CachedData cache;
        private List<HealthbarIdentifier> identifiers = new List<HealthbarIdentifier>();
        /// <summary>
        /// Tracks the number of live bars and is used as the index of the next added bar, so it has
        /// to match healthbarData.Length.
        /// </summary>
        private int count = 0;
        /// <summary>
        /// Number of instances Draw may render in the instanced path; it only grows when a GPU
        /// transfer is committed and shrinks immediately on removal.
        /// </summary>
        private int gpuReadyCount = 0;
        /// <summary>
        /// Element count passed to BeginWrite, stored so that EndWrite in a later call can report
        /// the same count.
        /// </summary>
        private int gpuWriteCount = 0;
        private JobHandle updateHandle;
        private MaterialPropertyBlock propertyBlock;
        private Mesh healthbarMesh;
        private HealthbarControllerGPUData gpuData;
        private NativeHashSet<HealthbarUpdate> updatedBars;
        private NativeList<HealthbarDataInternal> healthbarData;
        private NativeList<Matrix4x4> matrices;
        private NativeArray<MinMaxBounds> combinedBounds;
        private TransformAccessArray healthbarTransforms;
        private RenderParams renderParams;
        private Texture2D combinedGradientTexture = null;
        private Texture2D scaleAtDistanceTexture = null;
        private Texture2D alphaAtDistanceTexture = null;
        private Texture2D separatorAlphaAtDistanceTexture = null;
        private Texture2D transitionAlphaAtTimeTexture = null;
        private Vector2 scaleDistances = Vector2.zero;
        private Vector2 alphaDistances = Vector2.zero;
        private Vector2 separatorAlphaDistances = Vector2.zero;
        /// <summary>
        /// Inclusive range of dirty indices for the next GPU transfer; (int.MaxValue, int.MinValue)
        /// means nothing is dirty, so any Min/Max with a real index replaces it.
        /// </summary>
        private Vector2Int updateRange;

        /// <summary>
        /// Kind of change recorded for a bar index; the transfer job only reads the index, but the
        /// kind still keeps entries of different kinds apart in the set.
        /// </summary>
        private enum UpdateOperation
        {
            ADD,
            UPDATE,
            REMOVE
        }

        /// <summary>
        /// Entry of the dirty set: it hashes by index only, while equality also compares op, so an
        /// ADD and an UPDATE for the same index are stored as two entries.
        /// </summary>
        private struct HealthbarUpdate : IEquatable<HealthbarUpdate>
        {
            public UpdateOperation op;
            public int index;

            public override int GetHashCode() => index;

            public bool Equals(HealthbarUpdate other) => op == other.op && index == other.index;
        }

        private struct CachedData : IDisposable
        {
            // Overly large size since we don't know how many jobs are going to be executed at start.
            // Everything will be reset on schedule with these values, but they must be initialized to that worse case scenario
            public NativeArray<MinMaxBounds> cachedMinMaxBoundsArray;

            public void Dispose()
            {
                if (cachedMinMaxBoundsArray.IsCreated) cachedMinMaxBoundsArray.Dispose();
            }
        }

        /// <summary>
        /// Copies each dirty bar from the internal list into the mapped GPU span, shifting indices
        /// by updateOffset so index updateOffset lands at element 0.
        /// </summary>
        [BurstCompile]
        private struct TransferGPUDataJob : IJob
        {
            [NoAlias] [ReadOnly] public NativeHashSet<HealthbarUpdate> updates;
            [NoAlias] [ReadOnly] public NativeList<HealthbarDataInternal> internalData;
            [NoAlias] public NativeArray<HealthbarGPUData> gpuData;
            public int updateOffset;

            public void Execute()
            {
                using var enumerator = updates.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var updatedIndex = enumerator.Current.index;
                    // Example: with updateOffset 2 and a dirty index 5, the bar is written to
                    // element 3 of the span that starts at buffer element 2.
                    var gpuWriteIndex = updatedIndex - updateOffset;

                    // A REMOVE entry can point one past the shortened list; such indices have no
                    // data left and are skipped.
                    if (updatedIndex < internalData.Length)
                    {
                        var bar = internalData[updatedIndex];

                        gpuData[gpuWriteIndex] = new HealthbarGPUData()
                        {
                            foregroundColor = bar.foregroundColor,
                            backgroundColor = bar.backgroundColor,
                            healthPercentage = bar.percentage,
                            maxHealth = math.clamp(bar.maxHealth, 0, float.MaxValue),
                            transitionPercentage = bar.transitionPercentage,
                            transitionTimes = bar.transitionTimes,
                            profileID = bar.healthbarType,
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per bar transform in parallel, writing the bar's matrix and widening the
        /// bounds slot that belongs to the running worker thread.
        /// </summary>
        [BurstCompile]
        private struct UpdateHealthbarTransformsJob : IJobParallelForTransform
        {
            [NoAlias] [ReadOnly] public NativeList<HealthbarDataInternal> healthbarData;
            [NoAlias] [WriteOnly] public NativeArray<Matrix4x4> matrices;
            /// <summary>
            /// Writes go to the slot chosen by threadIdx rather than by the loop index, which is
            /// why the parallel-for restriction is disabled; each thread owns one slot.
            /// </summary>
            [NoAlias] [NativeDisableParallelForRestriction] public NativeArray<MinMaxBounds> combinedBounds;
            public bool useCameraUp;
            public Vector3 cameraUp;
            [NativeSetThreadIndex]
            public int threadIdx;

            public void Execute(int index, TransformAccess transform)
            {
                var bar = healthbarData[index];
                Vector3 position;
                // With cameraUpOffset the vertical part of the offset follows the main camera's up
                // vector while x and z stay in world space; otherwise the full offset is world
                // space.
                if (useCameraUp)
                    position = transform.position + new Vector3(bar.offset.x, 0, bar.offset.z) + cameraUp * bar.offset.y;
                else position = transform.position + bar.offset;

                // Rotation is always identity, so any facing toward the camera has to come from
                // the material.
                matrices[index] = Matrix4x4.TRS(position, Quaternion.identity, bar.scale);
                var combined = combinedBounds[threadIdx];
                combined.min = math.min(combined.min, position);
                combined.max = math.max(combined.max, position);
                combinedBounds[threadIdx] = combined;
            }
        }

        /// <summary>
        /// Folds the per-thread min/max slots into one Bounds; unused slots still hold the
        /// float.MaxValue/float.MinValue sentinels, so Min/Max ignores them.
        /// </summary>
        [BurstCompile]
        private struct GetCombinedBoundsJob : IJob
        {
            [NoAlias] [WriteOnly] public NativeReference<Bounds> boundsResult;
            [NoAlias] [ReadOnly] public NativeArray<MinMaxBounds> combinedBounds;

            public void Execute()
            {
                // The fold starts from a zero-size Bounds at the world origin, so the result
                // always contains the origin as well as every bar position.
                var bounds = new Bounds();

                for (var i = 0; i < combinedBounds.Length; i++)
                {
                    bounds.max = Vector3.Max(bounds.max, combinedBounds[i].max);
                    bounds.min = Vector3.Min(bounds.min, combinedBounds[i].min);
                }

                boundsResult.Value = bounds;
            }
        }

        /// <summary>
        /// CPU-side copy of one bar, stored at the same index as its transform and matrix; the
        /// transfer job turns it into HealthbarGPUData.
        /// </summary>
        private struct HealthbarDataInternal
        {
            public Color foregroundColor;
            public Color backgroundColor;
            public float percentage;
            public float transitionPercentage;
            public float maxHealth;
            public int healthbarType;
            public Vector4 transitionTimes;
            public Vector3 offset;
            public Vector3 scale;
        }

        private struct MinMaxBounds
        {
            public float3 min;
            public float3 max;
        }

        public bool IsInitialized() => initialized;

        /// <summary>
        /// Replaces profile defaults with the bar's overridden foreground color, background color
        /// or scale, matched by override ID; other IDs are ignored.
        /// </summary>
        private void HandleProfileOverrides(ref HealthbarDataInternal internalData, HealthbarData newData)
        {
            var properties = newData.GetOverriddenProperties();

            for (var i = 0; i < properties.Count; ++i)
            {
                var property = properties[i];
                if (property.ID == OverrideConstants.FOREGROUND_COLOR)
                {
                    var val = property as OverrideProperty<Color>;
                    internalData.foregroundColor = val.value;
                }
                else if (property.ID == OverrideConstants.BACKGROUND_COLOR)
                {
                    var val = property as OverrideProperty<Color>;
                    internalData.backgroundColor = val.value;
                }
                else if (property.ID == OverrideConstants.SCALE)
                {
                    var val = property as OverrideProperty<Vector3>;
                    internalData.scale = val.value;
                }
            }

            // The list goes back to the CollectionPool here, so it must not be read again after
            // this call.
            CollectionPool<List<IOverrideProperty>, IOverrideProperty>.Release(properties);
        }

        /// <summary>
        /// Reports whether the bar's transition, including any background phase, is still running
        /// at the current Time.time.
        /// </summary>
        public bool InTransition(HealthbarData healthbar)
        {
            // we get the bar's most current transition
            var transition = healthbar.GetTransition();

            // we fetch our profile because it contains infos we need
            var profile = profiles[healthbar.profileID];

            // and we get our current transition values (from-to)
            float2 transitionHealth = GetCurrentTransitionHealth(healthbar, transition);

            // we fetch when our whole transition ends, which (if not a non-custom value), depends on the profile
            var transitionEndTime = transition.startTime + profile.transitionTime;

            // custom transitions get special values
            if (transition.custom) transitionEndTime = transition.backgroundEndTime;

            // if we are not a custom transition and the from-to is going down then we use another duration value
            if (!transition.custom && useTransitionTexture && transitionHealth.y < transitionHealth.x)
                transitionEndTime += profile.transitionBackgroundTime;

            // and we may be in transition if transitions are being used (this is checked in propertyblock level too, anyway)
            return transition.active && transitionEndTime > Time.time;
        }

        /// <summary>
        /// Returns the (from, to) health pair used by the shader: the transition values while the
        /// main phase lasts, the destination twice after it ends, and the current health twice when
        /// no transition is active.
        /// </summary>
        private float2 GetCurrentTransitionHealth(HealthbarData healthbar, HealthbarTransition transition)
        {
            // we fetch the profile
            var profile = profiles[healthbar.profileID];

            // by default, from is current and to is current: nothing changed
            float from = healthbar.currentHealth;
            // Example: with current health 80 and an active transition of (100, 60), this returns
            // (100, 60) until the end time and (60, 60) after it.
            float to = healthbar.currentHealth;

            // but if we have a transition then we may need to change phases
            if (transition.active)
            {
                // The transition ends the profile duration after its start, or at the custom end time
                // when the transition is custom.
                var endTime = transition.startTime + profile.transitionTime;
                if (transition.custom) endTime = transition.endTime;

                // before transition ends we replace our from-to values
                if (Time.time <= endTime)
                {
                    from = transition.transitionValues.x;
                    to = transition.transitionValues.y;
                }
                else
                {
                    // after that we keep the destination and start background transition
                    from = transition.transitionValues.y;
                    to = transition.transitionValues.y;
                }
            }

            return new float2(from, to);
        }

        /// <summary>
        /// Builds the internal record for a bar from its profile and its current transition;
        /// HandleProfileOverrides must run afterwards to apply per-bar overrides.
        /// </summary>
        private HealthbarDataInternal CreateInternalData(HealthbarData healthbar)
        {
            // get the transition duration from the healthbar profile
            var profile = profiles[healthbar.profileID];
            var transitionDuration = profile.transitionTime;
            
            // get the healthbar transition
            var transition = healthbar.GetTransition();
            
            var transitionHealth = GetCurrentTransitionHealth(healthbar, transition);
            
            // clamped values between 0, 1
            var cPct = Mathf.Clamp01(transitionHealth.x / healthbar.maxHealth);
            var tPct = Mathf.Clamp01(transitionHealth.y / healthbar.maxHealth);

            float start, end, bkEnd;
            
            // if we have a custom transition then we don't touch ours
            if (transition.custom)
            {
                start = transition.startTime;
                end = transition.endTime;
                bkEnd = transition.backgroundEndTime;
            }
            else
            {
                // by default things end/start in the profile transition time
                start = Time.time;
                end = Time.time + transitionDuration;
                bkEnd = end;
                
                // but if we have a special animation for transitioning down then we use the extra transition values too
                if (useTransitionTexture && transitionHealth.y < transitionHealth.x)
                    bkEnd += profile.transitionBackgroundTime;
            }

            return new HealthbarDataInternal()
            {
                maxHealth = Mathf.Clamp(healthbar.maxHealth, 0, float.MaxValue),
                backgroundColor = profile.backgroundTextureParams.color,
                foregroundColor = profile.foregroundTextureParams.color,
                healthbarType = healthbar.profileID,
                offset = healthbar.offset,
                percentage = cPct,
                scale = profile.scale,
                transitionPercentage = tPct,
                transitionTimes = new Vector4(start, end, bkEnd, 0)
            };
        }

        /// <summary>
        /// Appends a bar at index count, marks it dirty for the GPU and gives the caller an
        /// identifier holding that index; later removals can change the index.
        /// </summary>
        public void AddHealthbar(ref HealthbarData healthbar)
        {
            // Capacity is checked before pending jobs are completed, so a refused add leaves any
            // running jobs untouched.
            if (healthbarData.Length >= maxCapacity)
            {
                Debug.LogWarning($"[Healthbar Controller]: Controller is at max capacity. It is not possible to add more healthbars to it.");
                return;
            }

            // Appending to native lists that a scheduled job still reads is not allowed, so the
            // jobs are completed before any change.
            FinishAndPrepareJobs();

            var barIndex = count;
            var internalData = CreateInternalData(healthbar);
            HandleProfileOverrides(ref internalData, healthbar);
            
            healthbarData.Add(internalData);
            healthbarTransforms.Add(healthbar.attachedObject);
            // Uses the object's current matrix until the next transform job replaces it with the
            // offset and scaled matrix.
            matrices.Add(healthbar.attachedObject.localToWorldMatrix);
            updatedBars.Add(new HealthbarUpdate() { index = barIndex, op = UpdateOperation.ADD});
            updateRange.x = Mathf.Min(updateRange.x, barIndex);
            updateRange.y = Mathf.Max(updateRange.y, barIndex);

            var newIdentifier = new HealthbarIdentifier() { id = barIndex };
            count++;
            identifiers.Add(newIdentifier);
            healthbar.SetIdentifier(newIdentifier);
        }

        /// <summary>
        /// Removes by swap-back: the last bar moves into the removed slot so that the lists stay
        /// dense. Returns false when the identifier points past the current list.
        /// </summary>
        public bool RemoveHealthbar(HealthbarData healthbar)
        {
            FinishAndPrepareJobs();

            var ourIdentifier = healthbar.GetIdentifier();

            // must happen before RemoveAtSwapBack(). If it's the last item then b's ID won't be the same as its index
            // in the identifiers list
            if (ourIdentifier.id < healthbarData.Length)
            {
                var lastIndex = identifiers.Count - 1;
            
                if (ourIdentifier.id != lastIndex)
                {
                    // The last identifier is read before the swap, because after RemoveAtSwapBack
                    // the list slot it came from no longer exists.
                    var lastIdentifier = identifiers[lastIndex];

                    healthbarData.RemoveAtSwapBack(ourIdentifier.id);
                    healthbarTransforms.RemoveAtSwapBack(ourIdentifier.id);
                    matrices.RemoveAtSwapBack(ourIdentifier.id);
                    identifiers.RemoveAtSwapBack(ourIdentifier.id);

                    // The moved bar now lives at the removed index, so its identifier is rewritten
                    // to that index and put back at that slot.
                    lastIdentifier.id = ourIdentifier.id;
                    identifiers[ourIdentifier.id] = lastIdentifier;
                }
                else  // our item is the last one, so we don't need the swap back stuff
                {
                    healthbarData.RemoveAtSwapBack(ourIdentifier.id);
                    healthbarTransforms.RemoveAtSwapBack(ourIdentifier.id);
                    matrices.RemoveAtSwapBack(ourIdentifier.id);
                    identifiers.RemoveAtSwapBack(ourIdentifier.id);
                }
            
                // update our range for GPU write, removing SHOULD MARK ALL the healthbars after it dirty
                var updatedIndex = Mathf.Clamp(ourIdentifier.id, 0, healthbarData.Length);

                var hUpdate = new HealthbarUpdate() { index = updatedIndex, op = UpdateOperation.REMOVE};
                updatedBars.Add(hUpdate);
                updateRange.x = Mathf.Min(updateRange.x, updatedIndex);
                updateRange.y = Mathf.Max(updateRange.y, updatedIndex);
            
                count--;
                // Draw must not render past the shortened lists before the next transfer commits.
                gpuReadyCount = Mathf.Min(gpuReadyCount, healthbarData.Length);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the bar's internal record in place at its identifier's index and marks that
        /// index dirty for the next GPU transfer.
        /// </summary>
        public void UpdateHealthbar(HealthbarData newData)
        {
            FinishAndPrepareJobs();
            
            var ourIdentifier = newData.GetIdentifier();
            var hUpdate = new HealthbarUpdate() { index = ourIdentifier.id, op = UpdateOperation.UPDATE };
            
            var internalData = CreateInternalData(newData);
            HandleProfileOverrides(ref internalData, newData);
            healthbarData[ourIdentifier.id] = internalData;

            // the bar data always takes the newest values, but one update entry per bar is enough
            // for the transfer, so a bar updated again in this frame is not added twice
            if (!updatedBars.Contains(hUpdate))
            {
                updatedBars.Add(hUpdate);
                updateRange.x = Mathf.Min(updateRange.x, ourIdentifier.id);
                updateRange.y = Mathf.Max(updateRange.y, ourIdentifier.id);
            }
        }

        /// <summary>
        /// Fills the 128 template slots with inverted bounds (min at float.MaxValue, max at
        /// float.MinValue) so that the first position any thread records replaces them.
        /// </summary>
        private void InitCache()
        {
            cache = new CachedData();

            cache.cachedMinMaxBoundsArray = new NativeArray<MinMaxBounds>(128, Allocator.Persistent);
            
            var base_bounds = new MinMaxBounds();
            base_bounds.min = new float3(float.MaxValue);
            base_bounds.max = new float3(float.MinValue);
            
            for (var i = 0; i < 128; i++)
            {
                cache.cachedMinMaxBoundsArray[i] = base_bounds;
            }
        }

        // combines gradient textures so we only sample them once in shader, making our lives easier
        private void CreateCombinedGradientTexture()
        {
            if (combinedGradientTexture != null)
            {
                Destroy(combinedGradientTexture);
                combinedGradientTexture = null;
            }
            
            // Width is capped at 8192; MakeSanityChecks warns when profiles times samples exceed
            // that cap.
            combinedGradientTexture = new Texture2D(Mathf.Min(profiles.Count * textureSamples, 8192), 1, TextureFormat.RGBA32, false);
            combinedGradientTexture.filterMode = gradientFilterMode;

            for (var i = 0; i < profiles.Count; i++)
            {
                var gradient = profiles[i].percentageGradient;

                for (var j = 0; j < textureSamples; j++)
                {
                    var index = i * textureSamples + j;
                    // Samples are taken at texel centers. Example: with 32 samples, pixel 32 holds
                    // profile 1 evaluated at 0.5/32 = 0.015625.
                    var normalizedIndex = (j + 0.5f) / textureSamples;
                    var color = gradient.Evaluate(normalizedIndex);
                    combinedGradientTexture.SetPixel(index, 0, color);
                }
            }

            combinedGradientTexture.Apply();
        }

        /// <summary>
        /// Produces the world bounds passed to RenderParams for culling, either a fixed large box
        /// or the union of the bar positions computed by the jobs.
        /// </summary>
        private Bounds GetCombinedBounds()
        {
            // With culling disabled the box is 9999 units on each side, centered on the main
            // camera, so the bars are not culled away.
            if (disableFrustumCulling)
                return new Bounds(Camera.main.transform.position, Vector3.one * 9999);
            
            // spawn the bounds on scene's center with 0 size, before resizing each bound
            var boundsResult = new NativeReference<Bounds>(Allocator.TempJob);
            
            var job = new GetCombinedBoundsJob()
            {
                boundsResult = boundsResult,
                combinedBounds = combinedBounds
            };

            // The job is completed immediately, so this runs synchronously on the main thread but
            // goes through Burst.
            var handle = new JobHandle();
            handle = job.Schedule(handle);
            handle.Complete();

            var result = boundsResult.Value;
            boundsResult.Dispose();
            // Expand grows the size by cullingExpansion, which adds half of each component on both
            // sides.
            result.Expand(cullingExpansion);
            return result;
        }

        /// <summary>
        /// Pushes buffers and scalar settings to the shared property block; the distance ranges
        /// come from CreateBehaviourTextures, so that must run first, as Init does.
        /// </summary>
        public void SetMaterialPropertyBlockProperties()
        {
            propertyBlock.SetInteger(ShaderConstants.GIHB_PROFILES_ID, profiles.Count);
            propertyBlock.SetBuffer(ShaderConstants.GIHB_HEALTHBAR_DATA_ID, gpuData.healthbarDataBuffer);
            propertyBlock.SetBuffer(ShaderConstants.GIHB_PROFILE_DATA_ID, gpuData.profileDataBuffer);

            propertyBlock.SetInteger(ShaderConstants.GIHB_TEXTURE_SAMPLES_ID, textureSamples);
            
            // flipbook stuff
            propertyBlock.SetFloat(ShaderConstants.GIHB_FOREGROUND_FLIPBOOK_SPEED_ID, foregroundFlipBookData.flipBookSpeed);
            propertyBlock.SetFloat(ShaderConstants.GIHB_BACKGROUND_FLIPBOOK_SPEED_ID, backgroundFlipBookData.flipBookSpeed);
            propertyBlock.SetVector(ShaderConstants.GIHB_FOREGROUND_FLIPBOOK_TILES_ID, foregroundFlipBookData.flipBookTiles);
            propertyBlock.SetVector(ShaderConstants.GIHB_BACKGROUND_FLIPBOOK_TILES_ID, backgroundFlipBookData.flipBookTiles);
            propertyBlock.SetVector(ShaderConstants.GIHB_MIN_MAX_SCALE_DISTANCE_ID, scaleDistances);
            propertyBlock.SetVector(ShaderConstants.GIHB_MIN_MAX_ALPHA_DISTANCE_ID, alphaDistances);
            propertyBlock.SetVector(ShaderConstants.GIHB_MIN_MAX_SEPARATOR_ALPHA_DISTANCE_ID, separatorAlphaDistances);
        }

        /// <summary>
        /// Keywords are set on the material itself, not on the property block, so they apply to
        /// every renderer that uses these materials.
        /// </summary>
        public void SetMaterialKeywords()
        {
            // doing things directly in the material is easier
            if (foregroundFlipBookData.useFlipbook)
                healthbarMaterial.EnableKeyword(ShaderConstants.GIHB_ANIMATED_FOREGROUND_TEXTURE);
            else healthbarMaterial.DisableKeyword(ShaderConstants.GIHB_ANIMATED_FOREGROUND_TEXTURE);
            
            // same as above
            if (backgroundFlipBookData.useFlipbook)
                healthbarMaterial.EnableKeyword(ShaderConstants.GIHB_ANIMATED_BACKGROUND_TEXTURE);
            else healthbarMaterial.DisableKeyword(ShaderConstants.GIHB_ANIMATED_BACKGROUND_TEXTURE);
            
            if (fadeWithDistance)
            {
                healthbarMaterial.EnableKeyword(ShaderConstants.GIHB_FADE_WITH_DISTANCE);
                if (useDecorationMesh && decorationMaterial != null) decorationMaterial.EnableKeyword(ShaderConstants.GIHB_FADE_WITH_DISTANCE);
            }
            else
            {
                healthbarMaterial.DisableKeyword(ShaderConstants.GIHB_FADE_WITH_DISTANCE);
                if (useDecorationMesh && decorationMaterial != null) decorationMaterial.DisableKeyword(ShaderConstants.GIHB_FADE_WITH_DISTANCE);
            }
            
            if (useSeparators)
                healthbarMaterial.EnableKeyword(ShaderConstants.GIHB_USE_SEPARATORS);
            else healthbarMaterial.DisableKeyword(ShaderConstants.GIHB_USE_SEPARATORS);
            
            if (clampToBlocks)
                healthbarMaterial.EnableKeyword(ShaderConstants.GIHB_CLAMP_TO_BLOCKS);
            else healthbarMaterial.DisableKeyword(ShaderConstants.GIHB_CLAMP_TO_BLOCKS);
            
            if (drawPerspective)
            {
                healthbarMaterial.EnableKeyword(ShaderConstants.GIHB_PERSPECTIVE_CORRECTION);
                if (useDecorationMesh && decorationMaterial != null) decorationMaterial.EnableKeyword(ShaderConstants.GIHB_PERSPECTIVE_CORRECTION);
            }
            else
            {
                healthbarMaterial.DisableKeyword(ShaderConstants.GIHB_PERSPECTIVE_CORRECTION);
                if (useDecorationMesh && decorationMaterial != null) decorationMaterial.DisableKeyword(ShaderConstants.GIHB_PERSPECTIVE_CORRECTION);
            }

            if (useTransitionTexture)
            {
                healthbarMaterial.EnableKeyword(ShaderConstants.GIHB_USE_TRANSITION_TEXTURE);
                
                if (transitionScales)
                    healthbarMaterial.EnableKeyword(ShaderConstants.GIHB_TRANSITION_SCALES);
                else healthbarMaterial.DisableKeyword(ShaderConstants.GIHB_TRANSITION_SCALES);
            }
            else
            {
                healthbarMaterial.DisableKeyword(ShaderConstants.GIHB_USE_TRANSITION_TEXTURE);
                healthbarMaterial.DisableKeyword(ShaderConstants.GIHB_TRANSITION_SCALES);
            }

            if (renderText)
                healthbarMaterial.EnableKeyword(ShaderConstants.GIHB_RENDER_TEXT);
            else healthbarMaterial.DisableKeyword(ShaderConstants.GIHB_RENDER_TEXT);
        }

        /// <summary>
        /// Rebuilds the gradient texture and uploads one profile record per profile to the profile
        /// buffer; the buffer must already be sized by gpuData.Init.
        /// </summary>
        public void WriteProfileDataToGPU()
        {
            CreateCombinedGradientTexture();

            propertyBlock.SetTexture(ShaderConstants.GIHB_COMBINED_GRADIENT_TEXTURE, combinedGradientTexture);
            
            // after combining the gradients, we save the other data to GPU
            var nativeProfileData = new NativeArray<HealthbarProfileGPUData>(profiles.Count, Allocator.TempJob);
            for (var i = 0; i < profiles.Count; i++)
            {
                var profile = profiles[i];
                var gpuProfileData = new HealthbarProfileGPUData()
                {
                    backgroundMargin = profile.backgroundTextureParams.margins,
                    foregroundMargin = profile.foregroundTextureParams.margins,
                    backgroundScrollSpeed = profile.backgroundTextureParams.scrollSpeed,
                    foregroundScrollSpeed = profile.foregroundTextureParams.scrollSpeed,
                    backgroundTiling = profile.backgroundTextureParams.tiling,
                    foregroundTiling = profile.foregroundTextureParams.tiling,
                    blockSize = 1f / profile.blockCount,
                    separatorCount = profile.separatorCount,
                    separatorOffset = profile.separatorOffset,
                    glyphSize = profile.textGlyphSize,
                    textColor = new float4(profile.textColor.r, profile.textColor.g, profile.textColor.b, profile.textColor.a),
                    textPosition = profile.textPosition,
                    textType = (int)profile.textType,
                    glyphGap = profile.glyphGap
                };

                nativeProfileData[i] = gpuProfileData;
            }

            gpuData.profileDataBuffer.SetData(nativeProfileData);
            nativeProfileData.Dispose();
        }

        // only uses this method if we have an animation curve with more than 1 keyframes (because a constant curve == a single float)
        // we would be saving memory but wasting time if we sampled a constant curve to save it to a texture
        private void SampleAnimationCurve(float min, float max, AnimationCurve curve, Texture2D texture)
        {
            // Samples the curve over [min, max] at texel centers into half floats. Example: 32
            // samples over 5..100 put texel 0 at 5 + 0.015625*95 = 6.484375.
            var textureSamples1D = new half[textureSamples];
            for (var i = 0; i < textureSamples; i++)
            {
                var normalizedIndex = (i + 0.5f) / textureSamples;
                var sampledCurveValue = curve.Evaluate(min + normalizedIndex * (max - min));
                textureSamples1D[i] = new half(sampledCurveValue);
            }
            
            texture.SetPixelData(textureSamples1D, 0);
            texture.Apply();
        }

        /// <summary>
        /// Rebuilds the texture and range only for curves with more than one key; otherwise both
        /// keep their previous values, which may be a null texture and a zero range.
        /// </summary>
        private void PrepareAnimationTexture(ref Texture2D texture, AnimationCurve curve, ref Vector2 distances)
        {
            if (curve.length > 1)
            {
                if (texture != null)
                {
                    Destroy(texture);
                    texture = null;
                }
                
                texture = new Texture2D(textureSamples, 1, TextureFormat.RHalf, false);
                texture.filterMode = FilterMode.Bilinear;

                var firstKey = curve.keys[0];
                var lastKey = curve.keys[curve.length - 1];
                
                // The first and last key times give the range the shader maps onto the texture.
                distances.x = firstKey.time;
                distances.y = lastKey.time;
                
                SampleAnimationCurve(distances.x, distances.y, curve, texture);
            }
        }
        
        /// <summary>
        /// Creates the curve textures and binds them; the alpha, separator and transition textures
        /// are only built when their features are enabled.
        /// </summary>
        public void CreateBehaviourTextures()
        {
            PrepareAnimationTexture(ref scaleAtDistanceTexture, scaleAtDistance, ref scaleDistances);
            propertyBlock.SetTexture(ShaderConstants.GIHB_DISTANCE_SCALE_TEXTURE_ID, scaleAtDistanceTexture);

            if (fadeWithDistance)
            {
                PrepareAnimationTexture(ref alphaAtDistanceTexture, alphaAtDistance, ref alphaDistances);
                propertyBlock.SetTexture(ShaderConstants.GIHB_DISTANCE_ALPHA_TEXTURE_ID, alphaAtDistanceTexture);
            }

            if (useSeparators)
            {
                PrepareAnimationTexture(ref separatorAlphaAtDistanceTexture, separatorAlphaAtDistance, ref separatorAlphaDistances);
                propertyBlock.SetTexture(ShaderConstants.GIHB_SEPARATOR_DISTANCE_ALPHA_TEXTURE_ID, separatorAlphaAtDistanceTexture);
            }

            if (useTransitionTexture)
            {
                // The transition curve is sampled over its own key times, and that range is not
                // passed on to the shader.
                var discardedTimes = Vector2.zero;
                PrepareAnimationTexture(ref transitionAlphaAtTimeTexture, transitionAlphaAtTime, ref discardedTimes);
                propertyBlock.SetTexture(ShaderConstants.GIHB_TRANSITION_TIME_ALPHA_TEXTURE_ID, transitionAlphaAtTimeTexture);
            }
        }

        /// <summary>
        /// Only logs problems, except that missing instancing support switches drawInstanced off so
        /// that Draw uses the per-bar path.
        /// </summary>
        private void MakeSanityChecks()
        {
            // checks if we should use custom meshes
            if (useCustomMesh && customMesh == null)
            {
                Debug.LogWarning($"[Healthbar Controller]: Controller was set to use a custom mesh, but none was provided! (a quad will be generated instead)");
            }
            
            if (onlyDrawForSelectedCameras)
            {
                if (cameras == null || cameras.Count == 0)
                    Debug.Log($"[Healthbar Controller]: Healthbars should only be rendered for a list of selected cameras, but that list was empty or null! (but might be intentional if you set them later from scripts)");
            }

            if (profiles.Count * textureSamples > 8192)
            {
                Debug.LogWarning($"[Healthbar Controller]: Profile Gradient Texture is larger than 8192 pixels, which is not allowed. Gradients are clamped. Consider decreasing the number of profiles or texture samples");
            }

            if (!SystemInfo.supportsInstancing)
            {
                Debug.LogWarning($"[Healthbar Controller]: Platform/Device does not support GPU instancing.");
                drawInstanced = false;
            }

            if (!SystemInfo.supportsComputeShaders)
            {
                Debug.LogError($"[Healthbar Controller]: Code requires support of compute- and graphics buffers!");
            }

            if (!SystemInfo.SupportsTextureFormat(TextureFormat.R16))
            {
                Debug.LogWarning($"[Healthbar Controller]: Some quite old mobile devices do not support the R16 Texture Format that is used in the shader. Rendering might not work properly.");
            }
        }

        /// <summary>
        /// Sets up everything once; later calls do nothing. Textures and property block values
        /// depend on gpuData and propertyBlock, so the order here matters.
        /// </summary>
        public void Init()
        {
            if (!initialized)
            {
                MakeSanityChecks();

                propertyBlock = new MaterialPropertyBlock();
                gpuData = new HealthbarControllerGPUData();
                gpuData.Init(maxCapacity, profiles.Count);
                
                // prepares RenderParams, which is the new frontend for batching and rendering meshes
                renderParams = new RenderParams(healthbarMaterial);
                // RenderParams holds a reference to the property block, so later SetTexture or
                // SetInteger calls on it reach every draw.
                renderParams.matProps = propertyBlock;
                renderParams.receiveShadows = false;
                renderParams.layer = renderLayer;
                renderParams.shadowCastingMode = ShadowCastingMode.Off;

                // Starts the dirty range empty using the sentinel pair, so the first recorded
                // index becomes both ends.
                updateRange = new Vector2Int(int.MaxValue, int.MinValue);
                healthbarTransforms = new TransformAccessArray(maxCapacity, -1);
                healthbarData = new NativeList<HealthbarDataInternal>(maxCapacity, Allocator.Persistent);
                matrices = new NativeList<Matrix4x4>(maxCapacity, Allocator.Persistent);
                updatedBars = new NativeHashSet<HealthbarUpdate>(maxCapacity, Allocator.Persistent);
                // One bounds slot per possible worker thread index, matching the 128 template
                // slots in the cache.
                combinedBounds = new NativeArray<MinMaxBounds>(128, Allocator.Persistent);
                
                if (useCustomMesh && customMesh != null) healthbarMesh = customMesh;
                else healthbarMesh = MeshUtility.CreateQuad(1, 1);
                
                InitCache();
                WriteProfileDataToGPU();
                CreateBehaviourTextures();
                
                SetMaterialPropertyBlockProperties();
                SetMaterialKeywords();

                if (Application.isEditor)
                {
                    // In the editor, profile edits call UpdateProfileData to re-upload profile
                    // data; OnDestroy removes these handlers.
                    for (var i = 0; i < profiles.Count; i++)
                        profiles[i].OnValueChanged += UpdateProfileData;
                }

                initialized = true;
            }
        }

        private void Start()
        {
            if (initializeAtStart)
                Init();
        }

        /// <summary>
        /// Completes the scheduled batch, commits a pending GPU write, refreshes the culling bounds
        /// and resets the per-thread bounds. It does nothing when no job is pending, so calling it
        /// repeatedly is harmless.
        /// </summary>
        public unsafe void FinishAndPrepareJobs()
        {
            if (jobInProgress)
            {
                // we wait for all earlier jobs to finish so Unity can release some memory
                updateHandle.Complete();
                firstJobBatchCompleted = true;

                // if any of the updated jobs wrote to GPU then we need to end the write so
                // the render step can use the updated data
                if (gpuTransferInProgress)
                {
                    // EndWrite takes the count of elements written: the clamped span that
                    // BeginWrite mapped in UpdateHealthbars.
                    gpuData.healthbarDataBuffer.EndWrite<HealthbarGPUData>(gpuWriteCount);
                    gpuTransferInProgress = false;
                    // The dirty set and range are only cleared once the transfer has been
                    // committed, so changes made before the transfer are kept until it is.
                    updatedBars.Clear();
                    updateRange = new Vector2Int(int.MaxValue, int.MinValue);
                    // The GPU now holds data for every current bar, so Draw may render all of
                    // them.
                    gpuReadyCount = healthbarData.Length;
                }

                // Bounds are read after the transform job finished, so every thread's slot is
                // final.
                renderParams.worldBounds = GetCombinedBounds();
                // the per-thread bounds are reset to the cached initial values
                // (massive to make sure Unity can run more jobs than we originally thought)
                // so the jobs of the next frame start from empty bounds
                UnsafeUtility.MemCpy(NativeArrayUnsafeUtility.GetUnsafePtr(combinedBounds), NativeArrayUnsafeUtility.GetUnsafePtr(cache.cachedMinMaxBoundsArray), sizeof(Bounds) * 128);
                jobInProgress = false;
            }
        }

        /// <summary>
        /// Schedules this frame's work: an optional GPU transfer of dirty bars, then the transform
        /// job chained after it. Nothing is completed here; FinishAndPrepareJobs does that later.
        /// </summary>
        private void UpdateHealthbars(JobHandle dependsOn = new JobHandle())
        {
            var handle = dependsOn;

            if (updatedBars.Count > 0)
            {
                // Both ends are clamped to the list length, so an index left by a removal at the
                // tail still gives a valid span.
                var offset = math.clamp(updateRange.x, 0, healthbarData.Length);
                var endIndex = math.clamp(updateRange.y, 0, healthbarData.Length);
                
                // +1 requires padding the count print since we count from 0
                gpuWriteCount = endIndex - offset + 1;
                
                var gpuArray = gpuData.healthbarDataBuffer.BeginWrite<HealthbarGPUData>(offset, gpuWriteCount);
                var transferJob = new TransferGPUDataJob()
                {
                    gpuData = gpuArray,
                    internalData = healthbarData,
                    updates = updatedBars,
                    updateOffset = updateRange.x
                };

                // The transfer and the transform job only read healthbarData, but chaining them
                // keeps a single handle to complete.
                handle = transferJob.Schedule(handle);
                gpuTransferInProgress = true;
            }
            
            // update every healthbar transform
            var job = new UpdateHealthbarTransformsJob()
            {
                combinedBounds = combinedBounds,
                healthbarData = healthbarData,
                matrices = matrices.AsArray(),
                useCameraUp = cameraUpOffset,
                cameraUp = Camera.main.transform.up
            };

            // Scheduling over the TransformAccessArray runs Execute once per bar, with the same
            // index used for data and matrices.
            this.updateHandle = job.Schedule(healthbarTransforms, handle);
            jobInProgress = true;
        }

        /// <summary>
        /// Renders every bar for one camera, or for all cameras when camera is null. A struct copy
        /// of the parameters carries the decoration material so the main parameters keep the health
        /// bar material.
        /// </summary>
        private void Draw(Camera camera = null)
        {
            // if we use the camera's position in the shader then we need to write it to RenderParams
            renderParams.camera = camera;
            var paramsCopy = renderParams;
            
            if (useDecorationMesh)
                paramsCopy.material = decorationMaterial;

            // if we cannot instanced then we cannot, simple as that
            if (drawInstanced && healthbarMaterial.enableInstancing)
            {
                // in this case, things in GPU will always have at least gpuReadyCount items
                var renderCount = gpuReadyCount;
                // Only gpuReadyCount instances are drawn, so bars added since the last committed
                // transfer wait until their GPU data exists.
                Graphics.RenderMeshInstanced(renderParams, healthbarMesh, 0, matrices.AsArray(), renderCount, 0);

                if (useDecorationMesh)
                    Graphics.RenderMeshInstanced(paramsCopy, decorationMesh, 0, matrices.AsArray(), renderCount, 0);
            }
            else
            {
                // Without instancing, each bar is drawn separately and the shader is told which
                // buffer entry to read via the instanced offset property.
                for (var i = 0; i < matrices.Length; i++)
                {
                    propertyBlock.SetInteger(ShaderConstants.GIHB_INSTANCED_OFFSET_ID, i);
                    Graphics.RenderMesh(renderParams, healthbarMesh, 0, matrices[i]);
                    if (useDecorationMesh)
                        Graphics.RenderMesh(paramsCopy, decorationMesh, 0, matrices[i]);
                }   
            }
        }

        // update jobs are executed in Update() [next frame rendering]
        private void Update()
        {
            // Scheduling happens here, and completion waits for LateUpdate, so the jobs can
            // overlap with other scripts' Update work.
            if (initialized)
                UpdateHealthbars();
        }

        // we don't wait for update jobs to finish in Update() because they cannot:
        // both CPU threads and GPU threads take advantage of intermediate updates
        // so we want main loop to get back and continue until it's time to wait on a job or until we are sure both things stopped using same memory
        private void LateUpdate()
        {
            if (initialized)
            {
                // Completes this frame's jobs so the matrices, bounds and GPU data are final
                // before drawing.
                FinishAndPrepareJobs();

                if (firstJobBatchCompleted && healthBarsVisible)
                {
                    // we (manually) draw/render for the cameras from the list, if such a list should be used
                    if (onlyDrawForSelectedCameras)
                    {
                        if (cameras != null && cameras.Count > 0)
                        {
                            for (var i = 0; i < cameras.Count; i++)
                                this.Draw(cameras[i]);
                        }
                    }
                    // otherwise, unity will automatically render using all cameras that can see the healthbars
                    else
                    {
                        this.Draw();
                    }
                }
            }
        }

        /// <summary>
        /// Completes pending jobs before the profile buffer and gradient texture are rebuilt.
        /// </summary>
        public void UpdateProfileData()
        {
            FinishAndPrepareJobs();
            WriteProfileDataToGPU();
        }

        /// <summary>
        /// Releases native and GPU resources, then, in the editor, detaches the profile change
        /// handlers so destroyed controllers stop receiving profile events.
        /// </summary>
        private void OnDestroy()
        {
            // disposes of things we allocated in CPU or sent to GPU
            Dispose();

            // if it's editor then we might use scriptable profiles and multiple controllers can use them in the same
            // session, meaning we would receive null events from a previous profile [non-existent] being changed from
            // an older controller that was already deleted
            if (Application.isEditor)
            {
                if (profiles != null)
                {
                    for (var i = 0; i < profiles.Count; i++)
                    {
                        if (profiles[i] != null)
                            profiles[i].OnValueChanged -= UpdateProfileData;
                    }
                }
            }
        }

        /// <summary>
        /// Safe to call on a controller that was never initialized: each container is disposed only
        /// when created, and jobs are completed only after Init.
        /// </summary>
        public void Dispose()
        {
            if (initialized)
            {
                FinishAndPrepareJobs();
                cache.Dispose();
            }

            if (matrices.IsCreated) matrices.Dispose();
            if (healthbarTransforms.isCreated) healthbarTransforms.Dispose();
            if (healthbarData.IsCreated) healthbarData.Dispose();
            if (combinedBounds.IsCreated) combinedBounds.Dispose();
            if (updatedBars.IsCreated) updatedBars.Dispose();
            if (gpuData != null) gpuData.Dispose();
            if (combinedGradientTexture != null) Destroy(combinedGradientTexture);
            
            combinedGradientTexture = null;
        }
    }
}
