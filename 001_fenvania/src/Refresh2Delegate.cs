/*
 * Declares a parameterless callback type that returns nothing.
 */
namespace fenvania
{
    public delegate void Refresh2Delegate();
}
