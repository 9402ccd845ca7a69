/*
 * Lists the validator request kinds, with Unknown as the zero default.
 */
namespace com.torvinex.wolf.validator {
    public enum ValidatorReqRepType {
        Unknown = 0,
        ValidateBattle = 1,
    }
}
