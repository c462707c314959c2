/*
 * Holds users as a JSON array of user objects.
 */
namespace Quarevo.Vulcan.Object
{
    public class MbUserSet : MbJsonableArray<MbUser>
    {
        public MbUserSet()
        {
        }
    }
}
