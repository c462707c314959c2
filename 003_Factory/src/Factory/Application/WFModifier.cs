/*
 * Modifier states: NONE is 0 and MOD_n_ON is n + 1, for n from 0 to 9.
 */
namespace Factory.Application{
    public enum WFModifier{
        NONE = 0,
        MOD_0_ON = 1,
        MOD_1_ON = 2,
        MOD_2_ON = 3,
        MOD_3_ON = 4,
        MOD_4_ON = 5,
        MOD_5_ON = 6,
        MOD_6_ON = 7,
        MOD_7_ON = 8,
        MOD_8_ON = 9,
        MOD_9_ON = 10,
    }
}
