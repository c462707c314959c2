/*
 * Integer codes for element kinds: 0 unknown, 1 main, 2 to 8 for the numbered ones.
 */
namespace Factory.Application{
    public enum WFEltPttType{
        EPT_UNKNOW = 0,
        EPT_MAIN = 1,
        EPT_1 = 2,
        EPT_2 = 3,
        EPT_3 = 4,
        EPT_4 = 5,
        EPT_5 = 6,
        EPT_6 = 7,
        EPT_7 = 8,
    }
}
