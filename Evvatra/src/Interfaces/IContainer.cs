namespace Evvatra.Interfaces
{
    /// <summary>
    /// Registration contract with three overloads: an existing instance, a class type, or an
    /// implementation mapped to a type.
    /// </summary>
    public interface IContainer
    {
        void Register<RegisterType>(RegisterType instance) where RegisterType : class;
        void Register<RegisterType>() where RegisterType : class;
        /// <summary>
        /// The constraint makes RegisterImplementation a class assignable to RegisterType, so a
        /// mismatched pair fails at compile time.
        /// </summary>
        void Register<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType;
    }
}
