/*
 * Application lifecycle contract with initialize, update and destroy members.
 */
namespace Quarevo.Application
{
  public interface MbIApplication
  {
    void initialize();
    void update();
    void destroy();
  }
}
