/// <summary>
/// Implemented by pooled components; ComponentPool calls these as it hands an object out and takes
/// it back.
/// </summary>
public interface IPoolable
{
    void OnGetFromPool();
    void OnReturnToPool();
}
