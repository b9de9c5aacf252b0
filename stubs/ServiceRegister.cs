// Stand-in for the outside library ServiceRegister: modules, and the registration of their
// [SingletonService] classes under their interfaces.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace ServiceRegister
{
    /// <summary>
    /// Marks an assembly whose [SingletonService] classes are registered by AddModule.
    /// </summary>
    public interface IModule
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SingletonServiceAttribute : Attribute
    {
        public SingletonServiceAttribute(bool asSelf) { AsSelf = asSelf; }

        /// <summary>
        /// Also registers the class under its own type, not only under its interfaces.
        /// </summary>
        public bool AsSelf { get; }
    }

    public static class ServiceCollectionModuleExtensions
    {
        /// <summary>
        /// Registers every [SingletonService] class of the module's assembly as one singleton,
        /// resolved under each of its interfaces.
        /// </summary>
        public static IServiceCollection AddModule(this IServiceCollection services, IModule module)
        {
            foreach (var type in module.GetType().Assembly.GetTypes())
            {
                var attribute = type.GetCustomAttribute<SingletonServiceAttribute>();
                if (attribute is null || type.IsAbstract)
                    continue;

                services.AddKeyedSingleton(type, module, type);
                var contracts = attribute.AsSelf ? type.GetInterfaces().Append(type) : type.GetInterfaces();
                foreach (var contract in contracts)
                    services.AddSingleton(contract, provider => provider.GetRequiredKeyedService(type, module));
            }
            return services;
        }
    }
}
