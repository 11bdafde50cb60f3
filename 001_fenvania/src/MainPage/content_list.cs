/*
 * Builds a paged view of content items for the main window. The items come either from a given
 * history list or, when a search key is set while the store, paid or premium tab image is visible,
 * from a background search thread that a 500 ms timer polls for completion. Page capacity comes
 * from the window resolution: CON_NUM thumbnails (columns times Y_NUM rows) or LIST_NUM list rows
 * per page. Add_Content_History builds every page at once as a content_list_sub child of
 * main_wrappanel and records the items it creates in AllThumbnail or AllListItem. Datachange_His
 * reruns the same search-or-history choice on an existing instance.
 */
using System;
using System.Collections;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace fenvania.MainPage
{
	public partial class content_list : UserControl, IComponentConnector
	{
		/// <summary>
		/// Every size below is derived from main_win.cur_resolution, so the main window must have
		/// its resolution set before this control is built; the constructor ends by either starting
		/// a search or drawing the history list.
		/// </summary>
		public content_list(ArrayList historylist, MainWindow mainwindow, bool b_listview, string searchkey)
		{
			this.InitializeComponent();
			this.btn_cancel.Content = CommonString.strCancel;
			this.btn_delete.Content = CommonString.strDel;
			this.btn_selall.Content = CommonString.strSelectAll;
			this.lb_showstatus.Content = CommonString.strNoContent;
			this.lb_page.Content = CommonString.strPage;
			this.myTimer = new DispatcherTimer();
			// The 500 ms timer is only created and wired to DisableButton here; nothing in this
			// constructor starts it.
			this.myTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
			this.myTimer.Tick += new EventHandler(this.DisableButton);
			this.main_win = mainwindow;
			this.b_ListView = b_listview;
			this.m_searchkey = searchkey;
			base.Width = this.main_win.cur_resolution.Width;
			base.Height = this.main_win.cur_resolution.Height - 140.0;
			this.status_grid.Width = this.main_win.cur_resolution.Width;
			Canvas.SetTop(this.status_grid, this.main_win.cur_resolution.Height / 2.0 - 140.0);
			this.main_wrappanel.Height = this.main_win.cur_resolution.Height - 180.0;
			Canvas.SetLeft(this.page_canvas, (this.main_win.cur_resolution.Width - 188.0) / 2.0);
			// A column takes 101 px after a 109 px margin and a row takes 130 px after 30 px;
			// integer division drops partial cells. At 1280x800 the panel is 620 high, giving 11
			// columns, 4 rows, CON_NUM 44, and LIST_NUM (800-247)/34 = 16.
			int num = (Convert.ToInt32(base.Width) - 109) / 101;
			int num2 = (Convert.ToInt32(this.main_wrappanel.Height) - 30) / 130;
			this.Y_NUM = num2;
			this.CON_NUM = num * num2;
			this.LIST_NUM = (Convert.ToInt32(this.main_win.cur_resolution.Height) - 247) / 34;
			// Rounds REQ_NUM to a whole number of thumbnail pages, rounding up only when the
			// remainder is more than half a page: with CON_NUM 12, 58 becomes 60 while 50 becomes
			// 48.
			if (this.REQ_NUM % this.CON_NUM > this.CON_NUM / 2)
			{
				this.REQ_NUM = (this.REQ_NUM / this.CON_NUM + 1) * this.CON_NUM;
			}
			else
			{
				this.REQ_NUM = this.REQ_NUM / this.CON_NUM * this.CON_NUM;
			}
			this.main_win.RenameclickEvent += new RenameclickDelegate(this.main_win_clickEvent);
			// The popup lives on the main window and is created only once; later instances reuse
			// it and just add their own refresh handler.
			if (this.main_win.contentpopup == null)
			{
				this.main_win.contentpopup = new content_popup(this.main_win);
				this.main_win.contentpopup.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
				Panel.SetZIndex(this.main_win.contentpopup, 15);
				this.main_win.main_canvas.Children.Add(this.main_win.contentpopup);
			}
			this.main_win.contentpopup.HisRefreshEvent += new HisRefreshDelegate(this.refresh_fav_icon);
			// These breadcrumb and action elements are removed from title_stackpanel outright, not
			// merely hidden, so they take no space in the title bar.
			this.title_stackpanel.Children.Remove(this.lb_tab);
			this.title_stackpanel.Children.Remove(this.img_arrow1);
			this.title_stackpanel.Children.Remove(this.lb_maincategory);
			this.title_stackpanel.Children.Remove(this.img_arrow2);
			this.title_stackpanel.Children.Remove(this.sp_canvas);
			this.title_stackpanel.Children.Remove(this.img_arrow3);
			this.title_stackpanel.Children.Remove(this.img_arrow4);
			this.title_stackpanel.Children.Remove(this.contentprice_canvas);
			this.title_stackpanel.Children.Remove(this.plyaction_canvas);
			this.title_stackpanel.Children.Remove(this.subcate_canvas);
			this.title_stackpanel.Children.Remove(this.del_canvas);
			// Paging controls start hidden; Add_Content_History makes them visible again when the
			// list has content.
			this.lb_showstatus.Visibility = Visibility.Hidden;
			this.tb_refresh.Visibility = Visibility.Hidden;
			this.lb_page.Visibility = Visibility.Hidden;
			this.img_input.Visibility = Visibility.Hidden;
			this.tb_curpage.Visibility = Visibility.Hidden;
			this.lb_pagenum.Visibility = Visibility.Hidden;
			this.img_left.Visibility = Visibility.Hidden;
			this.img_right.Visibility = Visibility.Hidden;
			this.lb_showstatus.Visibility = Visibility.Hidden;
			this.tb_refresh.Visibility = Visibility.Hidden;
			this.main_wrappanel.Children.Clear();
			GC.Collect();
			if (this.m_searchkey != "")
			{
				this.tb_back.Text = CommonString.strBack;
				this.tb_back.Visibility = Visibility.Visible;
			}
			// Searching needs both a non-empty key and one of the three tab images visible; with a
			// key but no such tab, the history list is shown instead.
			if (this.m_searchkey != "" && (this.main_win.img_store.Visibility == Visibility.Visible || this.main_win.img_paid.Visibility == Visibility.Visible || this.main_win.img_premium.Visibility == Visibility.Visible))
			{
				this.VisibleAni();
				// Store is checked before premium and paid, so it wins when several images are
				// visible; the premium tab maps to maincategoryitem_all.
				if (this.main_win.img_store.Visibility == Visibility.Visible)
				{
					this.m_MainCategoryItem = this.main_win.maincategoryitem_free;
				}
				else if (this.main_win.img_premium.Visibility == Visibility.Visible)
				{
					this.m_MainCategoryItem = this.main_win.maincategoryitem_all;
				}
				else if (this.main_win.img_paid.Visibility == Visibility.Visible)
				{
					this.m_MainCategoryItem = this.main_win.maincategoryitem_paid;
				}
				this.m_sp_index = this.main_win.m_sp_index;
				this.m_subcategory_index = this.main_win.m_subcategory_index;
				// Data setup and the fetch thread run only for a new key; the polling timer below
				// starts either way.
				if (this.m_searchkey != this.m_last_searchkey)
				{
					this.Init_SearchData();
					// The fetch runs off the UI thread with argument true, and the main window's
					// switcher is disabled while it runs.
					ParameterizedThreadStart start = new ParameterizedThreadStart(this.Start_Get_Content_Thread_SEARCH);
					this.Get_Content_Thread = new Thread(start);
					this.Get_Content_Thread.Start(true);
					this.main_win.uifunc.DisableSwitcher(true);
				}
				// CheckContentOkThreadSearch runs on the UI thread every 500 ms.
				this.Check_Content_OK = new DispatcherTimer();
				this.Check_Content_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
				this.Check_Content_OK.Tick += new EventHandler(this.CheckContentOkThreadSearch);
				this.Check_Content_OK.Start();
				return;
			}
			this.m_historylist = historylist;
			this.Add_Content_History();
		}

		/// <summary>
		/// Counts one for each sp item that has an "all" entry, otherwise all of its subcategories:
		/// an item with 3 plain subcategories plus one with an "all" entry total 4.
		/// </summary>
		private int Get_Subcategory_TotalCount(ArrayList SpList)
		{
			int num = 0;
			for (int i = 0; i < SpList.Count; i++)
			{
				if (this.Get_AllSubcategory_Index(((CommonSpItem)SpList[i]).SubcategoryList) == -1)
				{
					num += ((CommonSpItem)SpList[i]).SubcategoryList.Count;
				}
				else
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Requires m_historylist to be set; the existing pages are discarded and every page is
		/// built again from index 0, then the view returns to page 1.
		/// </summary>
		public void Add_Content_History()
		{
			this.main_wrappanel.Children.Clear();
			GC.Collect();
			this.AllThumbnail = new ArrayList();
			this.AllListItem = new ArrayList();
			this.current_page = 1;
			this.pageNum = 1;
			this.add_page = this.current_page;
			// A zero-length animation snaps the panel back to Left 0; a value held by an earlier
			// animation would take precedence over a plain Canvas.SetLeft.
			DoubleAnimation animation = new DoubleAnimation(Canvas.GetLeft(this.main_wrappanel), 0.0, new Duration(TimeSpan.FromSeconds(0.0)));
			this.main_wrappanel.BeginAnimation(Canvas.LeftProperty, animation);
			// With no items the pager reads page 1 of 1, dimmed and not clickable, the arrows are
			// hidden and the no-content label is shown.
			if (this.m_historylist.Count == 0)
			{
				this.lb_page.Opacity = 0.3;
				this.img_input.Opacity = 0.3;
				this.lb_pagenum.Opacity = 0.3;
				this.tb_curpage.Opacity = 0.3;
				this.tb_curpage.Text = "1";
				this.tb_curpage.IsHitTestVisible = false;
				this.lb_pagenum.Content = CommonString.strOf + " 1";
				this.lb_showstatus.Visibility = Visibility.Visible;
				this.img_left.Visibility = Visibility.Hidden;
				this.img_right.Visibility = Visibility.Hidden;
				return;
			}
			this.lb_page.Opacity = 1.0;
			this.img_input.Opacity = 1.0;
			this.lb_pagenum.Opacity = 1.0;
			this.tb_curpage.Opacity = 1.0;
			this.tb_curpage.IsHitTestVisible = true;
			this.lb_showstatus.Visibility = Visibility.Hidden;
			this.tb_refresh.Visibility = Visibility.Hidden;
			this.lb_page.Visibility = Visibility.Visible;
			this.img_input.Visibility = Visibility.Visible;
			this.tb_curpage.Visibility = Visibility.Visible;
			this.lb_pagenum.Visibility = Visibility.Visible;
			if (!this.b_ListView)
			{
				// Full pages first, then the remainder: 100 items with CON_NUM 44 give 2 full
				// pages, 12 leftover items and pageNum 3.
				int num = this.m_historylist.Count / this.CON_NUM;
				this.pageNum = num;
				int num2 = this.m_historylist.Count % this.CON_NUM;
				for (int i = 0; i < num; i++)
				{
					content_list_sub content_list_sub = new content_list_sub(this.main_win);
					content_list_sub.sub_wrappanel.Visibility = Visibility.Visible;
					content_list_sub.sub_canvas.Visibility = Visibility.Hidden;
					for (int j = i * this.CON_NUM; j < i * this.CON_NUM + this.CON_NUM; j++)
					{
						ContentData contentdata = (ContentData)this.m_historylist[j];
						// j counts across the whole list, but since CON_NUM is a multiple of Y_NUM
						// every page puts a ThumbnailWithBack at the same slots, each Y_NUM-th
						// one.
						if ((j + 1) % this.Y_NUM == 0)
						{
							ThumbnailWithBack thumbnailWithBack = new ThumbnailWithBack(contentdata, 2, false, this.main_win);
							content_list_sub.sub_wrappanel.Children.Add(thumbnailWithBack);
							this.AllThumbnail.Add(thumbnailWithBack);
						}
						else
						{
							Thumbnail value = this.add_content(contentdata, content_list_sub.sub_wrappanel, false);
							this.AllThumbnail.Add(value);
						}
					}
					this.main_wrappanel.Children.Add(content_list_sub);
				}
				// The partial last page gets the total item count and Y_NUM passed to
				// Add_Green_Content after its items are added.
				if (num2 != 0)
				{
					this.pageNum = num + 1;
					content_list_sub content_list_sub2 = new content_list_sub(this.main_win);
					for (int k = num * this.CON_NUM; k < num * this.CON_NUM + num2; k++)
					{
						ContentData contentdata2 = (ContentData)this.m_historylist[k];
						if ((k + 1) % this.Y_NUM == 0)
						{
							ThumbnailWithBack thumbnailWithBack2 = new ThumbnailWithBack(contentdata2, 2, false, this.main_win);
							content_list_sub2.sub_wrappanel.Children.Add(thumbnailWithBack2);
							this.AllThumbnail.Add(thumbnailWithBack2);
						}
						else
						{
                            Thumbnail value2 = this.add_content(contentdata2, content_list_sub2.sub_wrappanel, false);
							this.AllThumbnail.Add(value2);
						}
					}
					this.main_wrappanel.Children.Add(content_list_sub2);
					this.Add_Green_Content(content_list_sub2, this.m_historylist.Count, this.Y_NUM);
				}
				// The view starts on page 1, so the left arrow stays hidden and the right arrow
				// shows only when a second page exists.
				this.img_left.Visibility = Visibility.Hidden;
				this.img_right.Visibility = Visibility.Hidden;
				if (this.pageNum > 1)
				{
					this.img_right.Visibility = Visibility.Visible;
				}
				this.lb_pagenum.Content = CommonString.strOf + " " + this.pageNum;
				this.tb_curpage.Text = this.current_page.ToString();
				return;
			}
			// List mode splits the same way by LIST_NUM: 40 items with LIST_NUM 16 give 2 full
			// pages and 8 rows on a third.
			int num3 = this.m_historylist.Count / this.LIST_NUM;
			this.pageNum = num3;
			int num4 = this.m_historylist.Count % this.LIST_NUM;
			for (int l = 0; l < num3; l++)
			{
				content_list_sub content_list_sub3 = new content_list_sub(this.main_win);
				content_list_sub3.sub_wrappanel.Visibility = Visibility.Hidden;
				content_list_sub3.sub_canvas.Visibility = Visibility.Visible;
				for (int m = l * this.LIST_NUM; m < l * this.LIST_NUM + this.LIST_NUM; m++)
				{
					ContentData contentdata3 = (ContentData)this.m_historylist[m];
					ListviewItem listviewItem = new ListviewItem(contentdata3, this.main_win);
					// In this view rows have no checkbox and b_delete is false; the name column
					// grows by 40 px where the checkbox stood.
					listviewItem.main_panel.Children.Remove(listviewItem.checkbox_canvas);
					listviewItem.b_delete = false;
					listviewItem.name_canvas.Width += 40.0;
					listviewItem.lb_name.Text = contentdata3.Name;
					listviewItem.lb_miancate.Content = listviewItem.Get_str_maincate(contentdata3, true);
					content_list_sub3.sub_stackpanel.Children.Add(listviewItem);
					this.AllListItem.Add(listviewItem);
				}
				this.main_wrappanel.Children.Add(content_list_sub3);
			}
			if (num4 != 0)
			{
				this.pageNum = num3 + 1;
				content_list_sub content_list_sub4 = new content_list_sub(this.main_win);
				content_list_sub4.sub_wrappanel.Visibility = Visibility.Hidden;
				content_list_sub4.sub_canvas.Visibility = Visibility.Visible;
				for (int n = num3 * this.LIST_NUM; n < num3 * this.LIST_NUM + num4; n++)
				{
					ContentData contentdata4 = (ContentData)this.m_historylist[n];
					ListviewItem listviewItem2 = new ListviewItem(contentdata4, this.main_win);
					listviewItem2.main_panel.Children.Remove(listviewItem2.checkbox_canvas);
					listviewItem2.b_delete = false;
					listviewItem2.name_canvas.Width += 40.0;
					listviewItem2.lb_name.Text = contentdata4.Name;
					listviewItem2.lb_miancate.Content = listviewItem2.Get_str_maincate(contentdata4, true);
					content_list_sub4.sub_stackpanel.Children.Add(listviewItem2);
					this.AllListItem.Add(listviewItem2);
				}
				this.main_wrappanel.Children.Add(content_list_sub4);
			}
			this.img_left.Visibility = Visibility.Hidden;
			this.img_right.Visibility = Visibility.Hidden;
			if (this.pageNum > 1)
			{
				this.img_right.Visibility = Visibility.Visible;
			}
			this.lb_pagenum.Content = CommonString.strOf + " " + this.pageNum;
			this.tb_curpage.Text = this.current_page.ToString();
		}

		/// <summary>
		/// Reuses this instance for new data without recomputing page sizes or re-subscribing
		/// events, so the sizes worked out in the constructor still apply.
		/// </summary>
		public void Datachange_His(ArrayList historylist, bool b_listview, string searchkey)
		{
			this.b_ListView = b_listview;
			this.m_searchkey = searchkey;
			this.lb_page.Visibility = Visibility.Hidden;
			this.img_input.Visibility = Visibility.Hidden;
			this.tb_curpage.Visibility = Visibility.Hidden;
			this.lb_pagenum.Visibility = Visibility.Hidden;
			this.img_left.Visibility = Visibility.Hidden;
			this.img_right.Visibility = Visibility.Hidden;
			this.lb_showstatus.Visibility = Visibility.Hidden;
			this.tb_refresh.Visibility = Visibility.Hidden;
			this.main_wrappanel.Children.Clear();
			GC.Collect();
			// Paging is reset before the branch, so a search also starts counting from page 1.
			this.current_page = 1;
			this.pageNum = 1;
			this.add_page = this.current_page;
			if (this.m_searchkey != "" && (this.main_win.img_store.Visibility == Visibility.Visible || this.main_win.img_premium.Visibility == Visibility.Visible || this.main_win.img_paid.Visibility == Visibility.Visible))
			{
				this.VisibleAni();
				if (this.main_win.img_store.Visibility == Visibility.Visible)
				{
					this.m_MainCategoryItem = this.main_win.maincategoryitem_free;
				}
				else if (this.main_win.img_premium.Visibility == Visibility.Visible)
				{
					this.m_MainCategoryItem = this.main_win.maincategoryitem_all;
				}
				else if (this.main_win.img_paid.Visibility == Visibility.Visible)
				{
					this.m_MainCategoryItem = this.main_win.maincategoryitem_paid;
				}
				this.m_sp_index = this.main_win.m_sp_index;
				this.m_subcategory_index = this.main_win.m_subcategory_index;
				if (this.m_searchkey != this.m_last_searchkey)
				{
					this.Init_SearchData();
					ParameterizedThreadStart start = new ParameterizedThreadStart(this.Start_Get_Content_Thread_SEARCH);
					this.Get_Content_Thread = new Thread(start);
					this.Get_Content_Thread.Start(true);
					this.main_win.uifunc.DisableSwitcher(true);
				}
				this.Check_Content_OK = new DispatcherTimer();
				this.Check_Content_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
				this.Check_Content_OK.Tick += new EventHandler(this.CheckContentOkThreadSearch);
				this.Check_Content_OK.Start();
				return;
			}
			this.m_historylist = historylist;
			this.Add_Content_History();
		}

		/// <summary>
		/// Gives each sp item of the current main category an "all" entry (empty id) reset for a
		/// new search: not finished, tagged with search_guid, empty SearchList.
		/// </summary>
		private void Init_Search_List(string search_guid)
		{
			for (int i = 0; i < this.m_MainCategoryItem.SpList.Count; i++)
			{
				int num = this.Get_AllSubcategory_Index(((CommonSpItem)this.m_MainCategoryItem.SpList[i]).SubcategoryList);
				// An existing "all" entry is reused, so calling this again never adds a second
				// one.
				if (num != -1)
				{
					((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[i]).SubcategoryList[num]).b_searckOk = false;
					((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[i]).SubcategoryList[num]).m_GUID = search_guid;
					((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[i]).SubcategoryList[num]).SearchList.Clear();
				}
				else
				{
					// Items without one get a new entry with b_add_all set, appended at the end of
					// their SubcategoryList.
					CommonSubcategoryItem item = new CommonSubcategoryItem
					{
						strSubcategoryId = "",
						b_add_all = true,
						b_searckOk = false,
						m_GUID = search_guid
					};
					item.SearchList.Clear();
					((CommonSpItem)this.m_MainCategoryItem.SpList[i]).SubcategoryList.Add(item);
				}
			}
		}

		/// <summary>
		/// Finds an sp item's "all" entry by its empty strSubcategoryId, returning the first match
		/// or -1 when there is none.
		/// </summary>
		private int Get_AllSubcategory_Index(ArrayList subcategorylist)
		{
			for (int i = 0; i < subcategorylist.Count; i++)
			{
				if (((CommonSubcategoryItem)subcategorylist[i]).strSubcategoryId == "")
				{
					return i;
				}
			}
			return -1;
		}
	}
}
