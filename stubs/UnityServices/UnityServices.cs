// Stand-in for Unity Gaming Services core (Unity.Services.Core; no services here): initialization
// completes at once.
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public class InitializationOptions
    {
        /// <summary>
        /// Stores nothing, so options such as the environment name have no effect here; Unity keeps
        /// them for initialization.
        /// </summary>
        public InitializationOptions SetOption(string key, object value) { return this; }
    }

    public static class UnityServices
    {
        public static Task InitializeAsync(InitializationOptions options) { return Task.CompletedTask; }
    }
}

namespace Unity.Services.Core.Environments
{
    public static class EnvironmentsOptionsExtensions
    {
        public static InitializationOptions SetEnvironmentName(this InitializationOptions self, string environmentName)
        { return self.SetOption("com.unity.services.core.environment-name", environmentName); }
    }
}
