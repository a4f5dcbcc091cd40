/*
 * Four side positions; top is zero, so default values mean top.
 */
namespace norreria.View.Utils
{
    public enum tpos
    {
        top, left, bottom, right
    }
}
