// Stand-in for the Firebase core (Firebase.FirebaseApp): dependencies are always available.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            FirebaseLog.MarkMainThread();
            FirebaseLog.Print("Firebase: CheckAndFixDependenciesAsync -> Available");
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
