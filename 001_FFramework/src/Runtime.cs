using System;

public static class Runtime
{
    /// <summary>
    /// The type of that full name in any loaded assembly; null, or TypeLoadException with
    /// throwOnError, when there is none.
    /// </summary>
    public static Type GetType(string name, bool throwOnError)
    {
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type type = asm.GetType(name);
            if (type != null)
                return type;
        }
        if (throwOnError)
            throw new TypeLoadException(name);
        return null;
    }
}
