/*
 * Checks the list of delegate types that HotFixCfg hands to XLua, and the assembly scan that
 * builds it.
 */
using System;
using System.Linq;
using System.Reflection;
using XLua;
using Xunit;

namespace TestDelegates
{
    public delegate void Skipped();
}

public delegate void KeptInTests();

public class HotFixCfgTests
{
    [Fact]
    public void XLuaReadsTheGameAssemblysDelegateTypes()
    {
        // XLua's generator reads the static properties marked [CSharpCallLua].
        var marked = typeof(HotFixCfg).GetProperties(BindingFlags.Public | BindingFlags.Static)
            .Single(p => p.GetCustomAttribute<CSharpCallLuaAttribute>() != null);
        var types = (System.Collections.Generic.List<Type>)marked.GetValue(null);

        Assert.Contains(typeof(CallBack), types);
        Assert.Contains(typeof(CallBack<,>), types);
        Assert.Contains(typeof(GameEventHandler), types);
        Assert.All(types, t => Assert.True(typeof(Delegate).IsAssignableFrom(t)));
    }

    [Fact]
    public void TestNamespacesAndITweensOwnDelegatesAreSkipped()
    {
        var types = HotFixCfg.GetAsmDelegateTypes(typeof(HotFixCfgTests).Assembly);
        Assert.Contains(typeof(KeptInTests), types);
        // A delegate in the global namespace is kept, and one in the TestDelegates namespace is
        // left out.
        Assert.DoesNotContain(typeof(TestDelegates.Skipped), types);

        var game = HotFixCfg.GetAsmDelegateTypes(typeof(HotFixCfg).Assembly);
        // Nested delegates such as UIPanel.OnClippingMoved are found, but none declared inside
        // iTween are.
        Assert.Contains(typeof(UIPanel.OnClippingMoved), game);
        Assert.DoesNotContain(game, t => t.DeclaringType == typeof(iTween));
    }
}
