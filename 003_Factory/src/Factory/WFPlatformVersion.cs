/*
 * Two platform variants, numbered implicitly: STANDARD is 0 and B is 1.
 */
namespace Factory {
    public enum WFPlatformVersion {
        STANDARD,
        B
    }
}
