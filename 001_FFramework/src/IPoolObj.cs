/// <summary>
/// Contract for objects reused from a pool.
/// </summary>
public interface IPoolObj
{
    /// <summary>
    /// 这个方法一定要实现，去掉类中所有的引用，PoolMgr内部只能缓存一个有效引用
    /// </summary>
    void Reinit();
}
