/*
 * Declares callback delegate types for the main page, one taking a ContentContainer and several
 * with no parameters.
 */
namespace fenvania.MainPage
{
    public delegate void MoreclickDelegate(ContentContainer Container);
    public delegate void Refresh2Delegate();

    public delegate void back_all();
    public delegate void back_fenvania();
    public delegate void back_fav();
    public delegate void back_free();
    public delegate void back_paid();
    public delegate void back_ply();
}
