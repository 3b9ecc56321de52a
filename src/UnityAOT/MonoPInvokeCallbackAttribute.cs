using System;

namespace UnityAOT
{
    /// <summary>
    /// Mono's AOT compiler knows this attribute by its name and emits a reverse-callable entry
    /// point for the marked static method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
