// Stand-in for the Firebase Unity SDK core and Instance ID (Firebase, Firebase.InstanceId; no Google
// services here): dependencies are always available and every task is returned already completed.
// As with the real SDK, ContinueWith on these tasks runs its continuation on a thread-pool thread.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing, UnavailablePermission, UnavailableUpdaterequired, UnavailableUpdating, UnavailableOther }

    public sealed class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }
    }
}

namespace Firebase.InstanceId
{
    public sealed class FirebaseInstanceId
    {
        static readonly FirebaseInstanceId instance = new FirebaseInstanceId();
        readonly string token = Guid.NewGuid().ToString("N");

        public static FirebaseInstanceId DefaultInstance { get { return instance; } }

        public Task<string> GetTokenAsync() { return Task.FromResult(token); }
    }
}
