using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Threading;
using System.Windows.Input;
using System.ComponentModel;

namespace fenvania
{	
	public partial class content_list : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
	{
		#region Check_RefreshData_OK_Thread  检查刷新数据是否OK线程方法
		private void Check_RefreshData_OK_Thread(object source, EventArgs e)
        {
            if (b_checkcontentok_finish == true)
            {       
                //开始刷新数据
                if (b_startrefreshdata == true)
                {  
                    if (loadani_more == null)
                    {
                        loadani_more = new LoadingAni(main_win);
                    }

                    if (ContentList_Canvas.Children.IndexOf(loadani_more) == -1)
                    {
                        ContentList_Canvas.Children.Add(loadani_more);
                        loadani_more.SetPosition_Contentlist();
                    }

       
                    Init_RefreshData();
                    
                    ParameterizedThreadStart pts = new ParameterizedThreadStart(Start_Get_Content_Thread);
                    Get_Content_Thread = new Thread(pts);
                    Get_Content_Thread.Start(false);

                    //开始刷新数据赋值false
                    b_startrefreshdata = false;
                }
                else
                {
					//如果取内容成功，且是现在数据的GUID
                    if (((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).b_contentOk == true && 
                        current_refreshData_guid == ((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).m_GUID)
                    {	
                        
                        if (pageNologin >0)//无限滚动模式
                        {
                            //显示页码
                            lb_page.Visibility = Visibility.Visible;
                            img_input.Visibility = Visibility.Visible;
                            tb_curpage.Visibility = Visibility.Visible;
                            lb_pagenum.Visibility = Visibility.Visible;

                            #region 创建计数器
                            //创建计数器
                            myTimer = new System.Windows.Threading.DispatcherTimer();
                            myTimer.Interval = new TimeSpan(0,0,0,0,500);
                            myTimer.Tick +=new EventHandler(DisableButton);
                             
                            #endregion
                            //如果返回0数据，则停止
                            if (((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_ContentCount == 0)
                            {  
                                Check_RefreshData_OK.Stop();
                                if (loadani_more != null)
                                {
                                    ContentList_Canvas.Children.Remove(loadani_more);
                                }
                                current_refreshData_guid = "";
                                pageNologin = 0;//停止无线滚动
                                return;
                            }


                            //SubCategory请求错误且页码未增加，则停止
                            if (((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_errorcount >1 &&
                                current_page== add_page)
                            {
                                Check_RefreshData_OK.Stop();
                                if (loadani_more != null)
                                {
                                    ContentList_Canvas.Children.Remove(loadani_more);
                                }
                                current_refreshData_guid = "";
                                pageNologin = 0;
                                return;

                            }


                            //如果累计超过3次，则强制显示
                            if (((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_errorcount > 3)
                            {
								//根据不同的Main Category,过滤内容如Cartoon 会显示Comics            形式:父 -> 子  :例如 Cartoon ->Comics
								if(!((((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count == 1) && (((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[0]).strSubcategoryId == "")))
								{                        
									ContentList_Filter(((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList);
								}

                                if (((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count > 0)
                                {                    
                                    RefreshAllThumbnailList(((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList);
                                }

                                Check_RefreshData_OK.Stop();
                                if (loadani_more != null)
                                {
                                    ContentList_Canvas.Children.Remove(loadani_more);
                                }
                                current_refreshData_guid = "";
                                pageNologin = 0;
                                return;
                            }
							//根据不同的Main Category,过滤内容如Cartoon 会显示Comics            形式:父 -> 子  :例如 Cartoon ->Comics
							if(!((((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count == 1) && (((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[0]).strSubcategoryId == "")))
							{                        
								ContentList_Filter(((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList);
							}
							
						
                            //如果大于需求页码，则按现有数据显示
                            if (add_page >= pageNologin)
                            {
                                if (((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count > 0)
                                {
                                    RefreshAllThumbnailList(((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList);
                                }

                                Check_RefreshData_OK.Stop();
                                if (loadani_more != null)
                                {
                                    ContentList_Canvas.Children.Remove(loadani_more);
                                }
                                current_refreshData_guid = "";
                                pageNologin = 0;
                                return;

                            }
                            else
                            {
                                //如果现有数据小于需求的条目数量，且返回的数据量，小于需要的数据量，则继续取数据
                                if (((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count < this.REQ_NUM &&
                                    ((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count < ((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_ContentCount)
                                {
                                    //增量
                                    add_page = add_page + 1;

                                     //重新联网
                                    ParameterizedThreadStart pts = new ParameterizedThreadStart(Start_Get_Content_Thread);
                                    Get_Content_Thread = new Thread(pts);
                                    Get_Content_Thread.Start(false);

                                    return;
                                }
                                else
                                {
                                    if (((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count > 0)
                                    {
                                        RefreshAllThumbnailList(((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList);
                                    }


                                    Check_RefreshData_OK.Stop();
                                    if (loadani_more != null)
                                    {
                                        ContentList_Canvas.Children.Remove(loadani_more);
                                    }
                                    current_refreshData_guid = "";
                                    pageNologin = 0;
                                    return;                             
                                }
                            }
                        }
                        else//普通显示
                        {
                                Check_RefreshData_OK.Stop();
                                if (loadani_more != null)
                                {
                                    ContentList_Canvas.Children.Remove(loadani_more);
                                }
                                current_refreshData_guid = "";
                                pageNologin = 0;

                        }
                    }
                }
            }
            
        }
		#endregion
		#region 将数据刷新到界面里
		private void RefreshAllThumbnailList(ArrayList m_contentlist)
        {
            for (int j = 0; j < m_contentlist.Count; j++)
            {
                for (int i = 0; i < AllThumbnail.Count; i++)
                {      
                    if ((i + 1) % Y_NUM == 0)
                    {                  
                        if (((ThumbnailWithBack)AllThumbnail[i]).m_Data.SPContentID == ((ContentData)m_contentlist[j]).SPContentID)
                        {
                            ((ThumbnailWithBack)AllThumbnail[i]).Thumbnail_changedata((ContentData)m_contentlist[j]);
                        }
                    }
                    else
                    {
                        if (((Thumbnail)AllThumbnail[i]).m_Data.SPContentID == ((ContentData)m_contentlist[j]).SPContentID)
                        {
                            ((Thumbnail)AllThumbnail[i]).Thumbnail_changedata((ContentData)m_contentlist[j]);
                        }
                    }
                }
            }
        }

        #endregion
			
			
        #region 将指定数据刷新到界面里
		public void RefreshAllThumbnailList(ContentData m_data)
        {

            for (int i = 0; i < AllThumbnail.Count; i++)
            {
                if ((i + 1) % Y_NUM == 0)
                {
                    if (((ThumbnailWithBack)AllThumbnail[i]).m_Data.SPContentID == m_data.SPContentID)
                    {
                        ((ThumbnailWithBack)AllThumbnail[i]).Thumbnail_changedata(m_data);
                    }
                }
                else
                {
                    if (((Thumbnail)AllThumbnail[i]).m_Data.SPContentID == m_data.SPContentID)
                    {
                        ((Thumbnail)AllThumbnail[i]).Thumbnail_changedata(m_data);
                    }
                }
                
            }
        }

        #endregion


		/// <summary>
		/// InitializeComponent
		/// </summary>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}
			_contentLoaded = true;
			System.Uri resourceLocator = new System.Uri("/DaldaTec.0;component/mainpage/content_list.xaml", System.UriKind.Relative);
			
			#line 1 "..\..\mainpage\content_list.xaml"
			System.Windows.Application.LoadComponent(this, resourceLocator);
			
			#line default
			#line hidden
		}
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
		{
			return System.Delegate.CreateDelegate(delegateType, this, handler);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
			this.ContentList_Canvas = ((System.Windows.Controls.Canvas)(target));
			return;
			case 2:
			this.status_grid = ((System.Windows.Controls.Grid)(target));
			return;
			case 3:
			this.lb_showstatus = ((System.Windows.Controls.Label)(target));
			return;
			case 4:
			this.tb_refresh = ((System.Windows.Controls.TextBlock)(target));
			
			#line 38 "..\..\mainpage\content_list.xaml"
			this.tb_refresh.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.tb_refresh_MouseLeftButtonUp);
			
			#line default
			#line hidden
			return;
			case 5:
			this.title_stackpanel = ((System.Windows.Controls.StackPanel)(target));
			return;
			case 6:
			this.tb_fenvania = ((System.Windows.Controls.TextBlock)(target));
			
			#line 46 "..\..\mainpage\content_list.xaml"
			this.tb_fenvania.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.tb_fenvania_MouseLeftButtonDown);
			
			#line default
			#line hidden
			return;
			case 7:
			this.img_arrow0 = ((System.Windows.Controls.Image)(target));
			return;
			case 8:
			this.lb_tab_cnavas = ((System.Windows.Controls.Canvas)(target));
			return;
			case 9:
			this.lb_tab = ((System.Windows.Controls.TextBlock)(target));
			
			#line 61 "..\..\mainpage\content_list.xaml"
			this.lb_tab.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.lb_tab_MouseLeftButtonDown);
			
			#line default
			#line hidden
			return;
			case 10:
			this.img_arrow1 = ((System.Windows.Controls.Image)(target));
			return;
			case 11:
			this.lb_maincategory = ((System.Windows.Controls.Label)(target));
			return;
			case 12:
			this.img_arrow2 = ((System.Windows.Controls.Image)(target));
			return;
			case 13:
			this.sp_canvas = ((System.Windows.Controls.Canvas)(target));
			return;
			case 14:
			this.dropdown_sp = ((System.Windows.Controls.Image)(target));
			
			#line 94 "..\..\mainpage\content_list.xaml"
			this.dropdown_sp.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Dropdown_sp_MouseEnter);
			
			#line default
			#line hidden
			
			#line 94 "..\..\mainpage\content_list.xaml"
			this.dropdown_sp.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Dropdown_sp_MouseLeave);
			
			#line default
			#line hidden
			
			#line 94 "..\..\mainpage\content_list.xaml"
			this.dropdown_sp.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Dropdown_sp_MouseLeftButtonDown);
			
			#line default
			#line hidden
			return;
			case 15:
			this.lb_sp = ((System.Windows.Controls.TextBlock)(target));
			
			#line 96 "..\..\mainpage\content_list.xaml"
			this.lb_sp.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Dropdown_sp_MouseEnter);
			
			#line default
			#line hidden
			
			#line 96 "..\..\mainpage\content_list.xaml"
			this.lb_sp.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Dropdown_sp_MouseLeave);
			
			#line default
			#line hidden
			
			#line 96 "..\..\mainpage\content_list.xaml"
			this.lb_sp.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Dropdown_sp_MouseLeftButtonDown);
			
			#line default
			#line hidden
			return;
			case 16:
			this.dropdown_list_sp = ((System.Windows.Controls.StackPanel)(target));
			return;
			case 17:
			this.img_arrow3 = ((System.Windows.Controls.Image)(target));
			return;
			case 18:
			this.subcate_canvas = ((System.Windows.Controls.Canvas)(target));
			return;
			case 19:
			this.dropdown_subcate = ((System.Windows.Controls.Image)(target));
			
			#line 133 "..\..\mainpage\content_list.xaml"
			this.dropdown_subcate.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Dropdown_btn_MouseEnter);
			
			#line default
			#line hidden
			
			#line 133 "..\..\mainpage\content_list.xaml"
			this.dropdown_subcate.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Dropdown_btn_MouseLeave);
			
			#line default
			#line hidden
			
			#line 133 "..\..\mainpage\content_list.xaml"
			this.dropdown_subcate.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Dropdown_btn_MouseLeftButtonDown);
			
			#line default
			#line hidden
			return;
			case 20:
			this.lb_subcate = ((System.Windows.Controls.TextBlock)(target));
			
			#line 135 "..\..\mainpage\content_list.xaml"
			this.lb_subcate.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Dropdown_btn_MouseEnter);
			
			#line default
			#line hidden
			
			#line 135 "..\..\mainpage\content_list.xaml"
			this.lb_subcate.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Dropdown_btn_MouseLeave);
			
			#line default
			#line hidden
			
			#line 135 "..\..\mainpage\content_list.xaml"
			this.lb_subcate.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Dropdown_btn_MouseLeftButtonDown);
			
			#line default
			#line hidden
			return;
			case 21:
			this.img_input_name = ((System.Windows.Controls.Image)(target));
			return;
			case 22:
			this.lb1_canvas = ((System.Windows.Controls.Canvas)(target));
			return;
			case 23:
			this.lb_1 = ((System.Windows.Controls.TextBox)(target));
			
			#line 142 "..\..\mainpage\content_list.xaml"
			this.lb_1.KeyDown += new System.Windows.Input.KeyEventHandler(this.lb_1_KeyDown);
			
			#line default
			#line hidden
			return;
			case 24:
			this.dropdown_list_subcate = ((System.Windows.Controls.StackPanel)(target));
			return;
			case 25:
			this.img_arrow4 = ((System.Windows.Controls.Image)(target));
			return;
			case 26:
			this.contentprice_canvas = ((System.Windows.Controls.Canvas)(target));
			return;
			case 27:
			this.dropdown_contentprice = ((System.Windows.Controls.Image)(target));
			
			#line 173 "..\..\mainpage\content_list.xaml"
			this.dropdown_contentprice.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Dropdown_contentprice_MouseEnter);
			
			#line default
			#line hidden
			
			#line 173 "..\..\mainpage\content_list.xaml"
			this.dropdown_contentprice.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Dropdown_contentprice_MouseLeave);
			
			#line default
			#line hidden
			
			#line 173 "..\..\mainpage\content_list.xaml"
			this.dropdown_contentprice.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Dropdown_contentprice_MouseLeftButtonDown);
			
			#line default
			#line hidden
			return;
			case 28:
			this.lb_contentprice = ((System.Windows.Controls.TextBlock)(target));
			
			#line 175 "..\..\mainpage\content_list.xaml"
			this.lb_contentprice.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Dropdown_contentprice_MouseEnter);
			
			#line default
			#line hidden
			
			#line 175 "..\..\mainpage\content_list.xaml"
			this.lb_contentprice.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Dropdown_contentprice_MouseLeave);
			
			#line default
			#line hidden
			
			#line 175 "..\..\mainpage\content_list.xaml"
			this.lb_contentprice.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Dropdown_contentprice_MouseLeftButtonDown);
			
			#line default
			#line hidden
			return;
			case 29:
			this.dropdown_list_contentprice = ((System.Windows.Controls.StackPanel)(target));
			return;
			case 30:
			this.plyaction_canvas = ((System.Windows.Controls.Canvas)(target));
			return;
			case 31:
			this.img_action = ((System.Windows.Controls.Image)(target));
			
			#line 193 "..\..\mainpage\content_list.xaml"
			this.img_action.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.img_action_MouseLeftButtonDown);
			
			#line default
			#line hidden
			return;
			case 32:
			this.ply_dropdown = ((System.Windows.Controls.StackPanel)(target));
			return;
			case 33:
			this.del_canvas = ((System.Windows.Controls.StackPanel)(target));
			return;
			case 34:
			this.btn_delete = ((fenvania.ThreePicButton)(target));
			return;
			case 35:
			this.btn_selall = ((fenvania.ThreePicButton)(target));
			return;
			case 36:
			this.btn_cancel = ((fenvania.ThreePicButton)(target));
			return;
			case 37:
			this.tb_back = ((System.Windows.Controls.TextBlock)(target));
			
			#line 283 "..\..\mainpage\content_list.xaml"
			this.tb_back.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.tb_back_MouseLeftButtonDown);
			
			#line default
			#line hidden
			return;
			case 38:
			this.main_wrappanel = ((System.Windows.Controls.WrapPanel)(target));
			return;
			case 39:
			this.page_canvas = ((System.Windows.Controls.Canvas)(target));
			return;
			case 40:
			this.img_left = ((fenvania.ThreePicButton)(target));
			return;
			case 41:
			this.img_right = ((fenvania.ThreePicButton)(target));
			return;
			case 42:
			this.lb_page = ((System.Windows.Controls.Label)(target));
			return;
			case 43:
			this.img_input = ((System.Windows.Controls.Image)(target));
			return;
			case 44:
			this.tb_curpage = ((System.Windows.Controls.TextBox)(target));
			
			#line 322 "..\..\mainpage\content_list.xaml"
			this.tb_curpage.KeyDown += new System.Windows.Input.KeyEventHandler(this.tb_curpage_KeyDown);
			
			#line default
			#line hidden
			
			#line 323 "..\..\mainpage\content_list.xaml"
			this.tb_curpage.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.tb_curpage_TextChanged);
			
			#line default
			#line hidden
			return;
			case 45:
			this.lb_pagenum = ((System.Windows.Controls.Label)(target));
			return;
			}
			this._contentLoaded = true;
		}
	}
}
