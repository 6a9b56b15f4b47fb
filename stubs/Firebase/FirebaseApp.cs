// Stand-in for the Firebase core (Firebase.FirebaseApp): dependencies are always available.
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            Debug.Log("Firebase: CheckAndFixDependenciesAsync -> Available");
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
