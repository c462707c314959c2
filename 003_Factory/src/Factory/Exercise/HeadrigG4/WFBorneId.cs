/*
 * BID_QUANTITY equals 4, the count of the borne ids declared before it.
 */
namespace Factory.Exercise.HeadrigG4
{
  public enum WFBorneId
  {
    BID_1,
    BID_2,
    BID_3,
    BID_4,
    BID_QUANTITY
  }
}
