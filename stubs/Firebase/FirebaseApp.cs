// Stand-in for Firebase (Firebase.FirebaseApp): dependencies always report ready.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public sealed class FirebaseApp
    {
        private static readonly FirebaseApp defaultInstance = new FirebaseApp();

        private FirebaseApp()
        {
        }

        public static FirebaseApp DefaultInstance
        {
            get { return defaultInstance; }
        }

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            // Always Available here; the real check can report missing or outdated services.
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
