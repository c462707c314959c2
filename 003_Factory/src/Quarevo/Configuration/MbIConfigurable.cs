/*
 * Objects that take an MbConfiguration, either to load from or to update with.
 */
namespace Quarevo.Configuration
{
  public interface MbIConfigurable
  {
    void updateConfiguration(MbConfiguration pConfig);
    void loadConfiguration(MbConfiguration pConfig);
  }
}
