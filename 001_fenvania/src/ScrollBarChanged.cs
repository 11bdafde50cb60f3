/*
 * Declares a callback type that takes one int and returns nothing.
 */
namespace fenvania
{
    public delegate void ScrollBarChanged(int i);
}
