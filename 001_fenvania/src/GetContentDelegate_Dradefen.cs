/*
 * Declares delegate types used as callbacks: one receives a finished ContentContainer, and the
 * others refresh free or paid lists, first pages, list views or the free favourites icon, some
 * taking ids and a visibility flag.
 */
using fenvania.MainPage;

namespace fenvania
{
    public delegate void GetDataOkDelegate(ContentContainer Container);
    public delegate void FreeRefresh_Contentlist_Delegate(string contentid, bool bVisible);
    public delegate void FreeRefresh_Firstpage_Delegate(string maincatename, string contentid, bool bVisible);
    public delegate void PaidRefresh_Contentlist_Delegate(string contentid, bool bVisible);
    public delegate void PaidRefresh_Firstpage_Delegate(string maincatename, string contentid, bool bVisible);
    
    public delegate void FreeRefresh_Listview_Delegate();
    public delegate void PaidRefresh_Listview_Delegate();
    public delegate void Refresh_Free_FavIcon_Delegate();
}
