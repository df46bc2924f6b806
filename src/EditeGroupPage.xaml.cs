using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace GroupSMSProMobi
{
    public partial class EditeGroupPage : PhoneApplicationPage
    {
        private PhoneNumberChooserTask phoneTask;
        private MainViewModel _ViewModel;
        private GroupTable GroupTable_Data;

        #region 初始化
        /// <summary>
        /// Page for renaming a group and adding or removing its members. The group arrives through
        /// application state.
        /// </summary>
        public EditeGroupPage()
        {
            InitializeComponent();

            //初始化实例化VM
            this._ViewModel = MainViewModel.GetInstance();

            //注入应用栏
            InitEditeGroupPageAppbar();

            // Bindings on this page resolve against the shared view model.
            this.DataContext = this._ViewModel;

            //页面初始化和加载完成后
            this.Loaded += new RoutedEventHandler(EditeGroupPage_Loaded);

        }
        #endregion

        #region 工具栏按钮事件

        private void btnAddContact_Click(object sender, EventArgs e)
        {
            phoneTask = new PhoneNumberChooserTask();
            phoneTask.Completed += new System.EventHandler<PhoneNumberResult>(phoneTask_Completed);
            phoneTask.Show();
            
        }

        /// <summary>
        /// Runs when the phone number chooser closes. Saves the chosen name and number as a member
        /// of the group being edited; a cancelled chooser saves nothing.
        /// </summary>
        void phoneTask_Completed(object sender, PhoneNumberResult e)
        {
            if (e.TaskResult != TaskResult.OK)
            {
                return;
            }
            ContactTable Contact_NewData = new ContactTable();
            Contact_NewData.ContactName = e.DisplayName;
            Contact_NewData.ContactNumber = e.PhoneNumber;
            // Links the new contact to its group by the group's database key.
            Contact_NewData.ContactGroupId = GroupTable_Data.GroupIndex;

            //保存数据
            this._ViewModel.SaveContactData(Contact_NewData);
        }


        private void btnDeleteContact_Click(object sender, EventArgs e)
        {
            // Each selected contact gets its own confirmation. Cancel skips only that contact. A
            // delete takes the contact out of SelectedItems, so a copy of it is walked.
            foreach (ContactTable Contact_deleteData in new System.Collections.ArrayList(SubList.SelectedItems))
            {
                if (Contact_deleteData == null)
                {
                    continue;
                }
                if (MessageBox.Show(AppResource.MessageBox_Delete_Prompt,
                    AppResource.MessageBox_Prompt, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {

                    //删除
                    this._ViewModel.DeleteContactData(Contact_deleteData);
                }
            }
        }

        private void btnComplete_Click(object sender, EventArgs e)
        {
            //后退
            NavigationService.GoBack();
        }

        /// <summary>
        /// Loaded follows OnNavigatedTo, so GroupTable_Data has already been read from state here.
        /// </summary>
        void EditeGroupPage_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化
            this.txtGroupName.Text = GroupTable_Data.GroupName;
            // Fills ItemsContact with this group's members before the list is bound to it.
            this._ViewModel.SelectContactData(GroupTable_Data.GroupIndex);
            //数据绑定
            SubList.ItemsSource = this._ViewModel.ItemsContact;
        }

        #region 联系人列表选中
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // A ticked box also selects its ListBoxItem, so SelectedItems matches the ticks that
            // delete works on.
            ListBoxItem itemContainer =
               SubList.ItemContainerGenerator.ContainerFromItem(
                  (sender as CheckBox).DataContext) as ListBoxItem;

            if (itemContainer != null)
            {
                itemContainer.IsSelected = true;
            }
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ListBoxItem itemContainer =
           SubList.ItemContainerGenerator.ContainerFromItem(
              (sender as CheckBox).DataContext) as ListBoxItem;

            if (itemContainer != null)
            {
                itemContainer.IsSelected = false;
            }
        }

        #endregion
        #endregion

        #region 参数接收
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            PhoneApplicationService phoneAppService = PhoneApplicationService.Current;
            // The entry is removed once read, so a later navigation does not pick up the same
            // group again. The page's own state keeps the group for when the page is made anew
            // after the app was tombstoned.
            if (phoneAppService.State.ContainsKey("GroupSMSPro_Data_GroupInfo"))
            {
                GroupTable_Data = phoneAppService.State["GroupSMSPro_Data_GroupInfo"] as GroupTable;
                phoneAppService.State.Remove("GroupSMSPro_Data_GroupInfo");
                this.State["GroupSMSPro_Data_GroupInfo"] = GroupTable_Data;
            }
            else if (this.State.ContainsKey("GroupSMSPro_Data_GroupInfo"))
            {
                GroupTable_Data = this.State["GroupSMSPro_Data_GroupInfo"] as GroupTable;
            }

            base.OnNavigatedTo(e);
        }
        #endregion

    }
}
