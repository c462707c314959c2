/*
 * Three target platforms, numbered implicitly 0 to 2 in declaration order.
 */
namespace Factory {
    public enum WFPlatform {
        ERM,
        IMMERSION,
        ACREOS
    }
}
