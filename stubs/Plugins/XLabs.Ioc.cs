// Stand-in for XLabs.Ioc (XLabs' resolver), which NuGet does not serve. The resolving itself is
// done by the app's own IContainer implementation, handed in through SetResolver.
using System;

namespace XLabs.Ioc
{
    public interface IResolver
    {
        object Resolve(Type type);
        bool IsRegistered(Type type);
    }

    public static class Resolver
    {
        static IResolver current;

        public static void SetResolver(IResolver resolver)
        {
            current = resolver;
        }

        public static T Resolve<T>() where T : class
        {
            return (T)current?.Resolve(typeof(T));
        }

        public static bool IsRegistered<T>() where T : class
        {
            return current != null && current.IsRegistered(typeof(T));
        }
    }
}
