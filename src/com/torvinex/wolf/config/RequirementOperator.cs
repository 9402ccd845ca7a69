/*
 * And is zero, so an operator left unset reads as And.
 */
namespace com.torvinex.wolf.config {
    public enum RequirementOperator {
        And = 0,
        Or = 1,
        Not = 2,
    };
}
