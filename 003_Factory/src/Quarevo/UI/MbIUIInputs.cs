/*
 * A UI input source whose only member is update.
 */
namespace Quarevo.UI
{
  public interface MbIUIInputs
  {
    void update();
  }
}
