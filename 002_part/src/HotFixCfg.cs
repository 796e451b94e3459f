/*
 * Builds the xLua configuration lists: the hotfix list and the type lookup return null, while the
 * C#-to-Lua callback list gathers every delegate type declared in this class's own assembly,
 * except those in namespaces starting with "Test" and those nested inside iTween.
 */
using System.Collections.Generic;
using System;
using XLua;
using System.Reflection;

public static class HotFixCfg
{
    //黑名单需要标记Hotfix(HotfixFlag.Stateless)
    [Hotfix(HotfixFlag.Stateless)]
    public static System.Type[] Hotfixs
    {
        get
        {
            return null;
        }
    }

    public static System.Type GetType(string str)
    {
        return null;
    }

    [CSharpCallLua]
    public static List<System.Type> CSharpCallLuas
    {
        get
        {
            //比较泛型复杂的时候需要自己生成
            //泛型嵌套太复杂的话可能要手写
            List<Type> types = new List<Type>(512);
            // Only the assembly containing HotFixCfg is scanned, so delegates from other
            // assemblies must be added here separately.
            types.AddRange(GetAsmDelegateTypes(typeof(HotFixCfg).Assembly));
            return types;
        }
    }

    public static List<Type> GetAsmDelegateTypes(Assembly asm)
    {
        List<Type> calls = new List<Type>();
        Type[] types = asm.GetTypes();
        foreach (var p in types)
        {
            if (typeof(Delegate).IsAssignableFrom(p))
            {
                // For a nested type, ReflectedType is its declaring type, so the second test skips
                // delegates declared inside iTween.
                if (!p.Namespace.IsNullOrEmpty() && p.Namespace.StartsWith("Test"))
                {
                    continue;
                }
                else if (p.ReflectedType == typeof(iTween))
                {
                    continue;
                }
                calls.Add(p);
            }
        }
        return calls;
    }
}
