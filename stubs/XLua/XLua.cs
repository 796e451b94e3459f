// Stand-in for XLua: the attributes by which XLua's generator finds the configuration lists.
using System;

namespace XLua
{
    public enum HotfixFlag
    {
        Stateless,
    }

    public class HotfixAttribute : Attribute
    {
        public HotfixAttribute(HotfixFlag flag) { }
    }

    public class CSharpCallLuaAttribute : Attribute { }
}
