/// <summary>
/// A component that is set up from an asset path and can be cleared again.
/// </summary>
public interface IAutoHandler
{
    string SetDefaultValue(string path);
    void Clear();
}
