/*
 * Declares callback types: one taking a ContentContainer, and six parameterless void callbacks
 * with identical signatures.
 */
namespace fenvania
{
    public delegate void MoreclickDelegate(ContentContainer Container);

    public delegate void back_fav();
    public delegate void back_fenvania();
    public delegate void back_free();
    public delegate void back_paid();
    public delegate void back_all();
    public delegate void back_ply();
}
