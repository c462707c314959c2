/*
 * Three cutter modes coded 0 to 2, from bi-cut to auto-cut.
 */
namespace Factory {
    public enum WFCutterType {
        BI_CUT = 0,
        MONO_CUT = 1,
        AUTO_CUT = 2
    }
}
