// Stand-in for Unity.Jobs (engine job system, not available here): a job runs to the end on the calling thread when scheduled.
namespace Unity.Jobs
{
    public interface IJob { void Execute(); }

    public interface IJobParallelFor { void Execute(int index); }

    /// <summary>Jobs have already run when Schedule returns, so a handle has nothing left to wait for.</summary>
    public struct JobHandle
    {
        public bool IsCompleted => true;
        public void Complete() { }
        public static JobHandle CombineDependencies(JobHandle a, JobHandle b) => new JobHandle();
    }

    public static class IJobExtensions
    {
        public static JobHandle Schedule<T>(this T job, JobHandle dependsOn = default) where T : struct, IJob
        {
            job.Execute();
            return new JobHandle();
        }

        public static void Run<T>(this T job) where T : struct, IJob => job.Execute();
    }

    public static class IJobParallelForExtensions
    {
        public static JobHandle Schedule<T>(this T job, int arrayLength, int innerloopBatchCount, JobHandle dependsOn = default)
            where T : struct, IJobParallelFor
        {
            job.Run(arrayLength);
            return new JobHandle();
        }

        public static void Run<T>(this T job, int arrayLength) where T : struct, IJobParallelFor
        {
            for (var i = 0; i < arrayLength; i++) job.Execute(i);
        }
    }
}
