// Stand-in for UnityEngine.Jobs (engine job system, not available here): transform arrays and transform jobs, run on the calling thread.
using System;
using System.Collections.Generic;
using Unity.Jobs;

namespace UnityEngine.Jobs
{
    /// <summary>A job's handle on one Transform of a TransformAccessArray; reads and writes go to the Transform.</summary>
    public struct TransformAccess
    {
        readonly Transform transform;
        internal TransformAccess(Transform transform) { this.transform = transform; }

        public bool isValid => transform != null;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public Vector3 localPosition { get => transform.localPosition; set => transform.localPosition = value; }
        public Quaternion localRotation { get => transform.localRotation; set => transform.localRotation = value; }
        public Vector3 localScale { get => transform.localScale; set => transform.localScale = value; }
    }

    /// <summary>The transforms a transform job walks, in order; copies share the list.</summary>
    public struct TransformAccessArray : IDisposable
    {
        List<Transform> transforms;

        public TransformAccessArray(int capacity, int desiredJobCount = -1) { transforms = new List<Transform>(capacity); }
        public TransformAccessArray(Transform[] array, int desiredJobCount = -1) { transforms = new List<Transform>(array); }

        public bool isCreated => transforms != null;
        public int length => transforms.Count;
        public int capacity { get => transforms.Capacity; set => transforms.Capacity = value; }

        public Transform this[int index] { get => transforms[index]; set => transforms[index] = value; }

        public void Add(Transform transform) => transforms.Add(transform);

        public void RemoveAtSwapBack(int index)
        {
            var last = transforms.Count - 1;
            transforms[index] = transforms[last];
            transforms.RemoveAt(last);
        }

        public void Dispose()
        {
            if (transforms == null) throw new ObjectDisposedException("TransformAccessArray");
            transforms = null;
        }
    }

    public interface IJobParallelForTransform { void Execute(int index, TransformAccess transform); }

    public static class IJobParallelForTransformExtensions
    {
        /// <summary>Runs Execute for every transform in order; Unity skips destroyed transforms, so does this.</summary>
        public static JobHandle Schedule<T>(this T job, TransformAccessArray transforms, JobHandle dependsOn = default)
            where T : struct, IJobParallelForTransform
        {
            job.RunReadOnly(transforms);
            return new JobHandle();
        }

        public static void RunReadOnly<T>(this T job, TransformAccessArray transforms) where T : struct, IJobParallelForTransform
        {
            for (var i = 0; i < transforms.length; i++)
            {
                var t = transforms[i];
                if (t != null) job.Execute(i, new TransformAccess(t));
            }
        }
    }
}
