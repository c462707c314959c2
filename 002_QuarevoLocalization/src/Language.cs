/*
 * Lists the selectable languages; their integer values are saved to PlayerPrefs.
 */
namespace Quarevo.Localization
{
    public enum Language
    {
        en,
        fr,
        de,
        es,
        pt,
        it,
        nl,
        hu,
        ru,
        zh_cn,
        uk,
        ko_KR
    }
}
