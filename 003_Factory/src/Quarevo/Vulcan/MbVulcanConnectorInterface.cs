/*
 * Contract for a connector to the Vulcan service covering the site, user lists by class or group,
 * and login and logout. The LoggedUser-named members cover cursus, scores, extra score data,
 * trainees and sampling blocks. Each member returns its result directly as a value.
 */
using Quarevo.Vulcan.Object;

namespace Quarevo.Vulcan
{
  public interface MbVulcanConnectorInterface
  {
    void initialize();
    void finalize();
    string getVersion();
    void keepAlive(MbUser pUser);
    MbSite getSite();
    MbUserSet getUsersByClassId(string pClassId);
    MbUserSet getUsersByGroupId(string pGroupId);
    MbUserSet getUsers();
    MbUserSet getFullUsers();
    MbUser loginUser(string pClient, string pEmail, string pPin);
    void logoutUser();
    MbCursus getLoggedUserCursus();
    MbScore sendLoggedUserScore(MbScore pScore);
    bool sendLoggedUserScoreXData(MbScoreXData pScoreXData);
    MbScoreXData getLoggedUserScoreXData(string pScoreXDataId);
    string getLoggedUserScoreXDataValue(string pScoreXDataId);
    MbUserSet getLoggedUserTrainees();
    MbUserSet getLoggedUserFullTrainees();
    MbCursus getLoggedUserTraineeFullCursus(MbUser pTrainee);
    string getScoreId();
    /// <summary>
    /// pFirst and pSize pick a start index and a count of sampling blocks taken from pScore under
    /// id pId.
    /// </summary>
    bool sendLoggedUserSamplingBlocks(string pId, MbScore pScore, int pFirst, int pSize);
  }
}
