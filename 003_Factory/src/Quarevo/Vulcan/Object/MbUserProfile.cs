/*
 * User profiles from trainee at 0 to local admin at 3, in declaration order.
 */
using System;

namespace Quarevo.Vulcan.Object
{
  public enum MbUserProfile
  {
    TRAINEE,
    TRAINER,
    TRAINER_MANAGER,
    LOCAL_ADMIN
  }
}
