// Stand-in for UnityEngine.Networking: the game only imports the namespace (NewCrossPromoManager) and calls nothing in it.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}
