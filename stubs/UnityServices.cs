// Stand-in for the Unity Gaming Services core: initialisation with an environment name, nothing more.
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    /// <summary>
    /// Completes at once and only records the name, whereas Unity's call initialises the registered
    /// services.
    /// </summary>
    public class InitializationOptions
    {
        internal string EnvironmentName;
    }

    public static class UnityServices
    {
        public static string EnvironmentName { get; private set; }

        public static Task InitializeAsync(InitializationOptions options)
        {
            EnvironmentName = options.EnvironmentName;
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Core.Environments
{
    public static class EnvironmentsOptionsExtensions
    {
        public static InitializationOptions SetEnvironmentName(this InitializationOptions options, string environmentName)
        {
            options.EnvironmentName = environmentName;
            return options;
        }
    }
}
