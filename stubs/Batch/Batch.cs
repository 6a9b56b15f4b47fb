// Stand-in for the Batch SDK types that the game's own Batch delegates name (Batch.Offer, Batch.CodeErrorInfo); the game calls nothing on them.
namespace Batch
{
    public class Offer
    {
    }

    public class CodeErrorInfo
    {
    }
}
