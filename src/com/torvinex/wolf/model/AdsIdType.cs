/*
 * The values start at 1, so default(AdsIdType) is 0, not Undefined.
 */
namespace com.torvinex.wolf.model {
    public enum AdsIdType {
        IDFA = 1,
        ADID = 2,
        Undefined = 3,
    }
}
