// Stand-in for MonoMod.RuntimeDetour: hooks are kept, and the stand-in game runs them through Hook.Call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MonoMod.RuntimeDetour;

public class Hook
{
    static readonly Dictionary<MethodBase, List<Hook>> hooks = new();
    readonly MethodInfo to;
    readonly object target;

    public Hook(MethodBase from, MethodInfo to, object target)
    {
        this.to = to ?? throw new ArgumentNullException(nameof(to));
        this.target = target;
        // Only records the hook, so only calls routed through Hook.Call see it; MonoMod's Hook
        // detours the method itself for every caller.
        if (!hooks.TryGetValue(from, out List<Hook> list)) hooks[from] = list = new();
        list.Add(this);
    }

    public static TResult Call<TSelf, TResult>(MethodBase from, Func<TSelf, TResult> orig, TSelf self)
    {
        foreach (Hook hook in hooks.TryGetValue(from, out List<Hook> list) ? list : new())
        {
            Delegate inner = Delegate.CreateDelegate(hook.to.GetParameters()[0].ParameterType, orig, "Invoke");
            orig = s => (TResult)hook.to.Invoke(hook.target, new object[] { inner, s });
        }
        return orig(self);
    }
}
