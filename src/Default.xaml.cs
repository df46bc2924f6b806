/*
 * Fills the page's list with every contact on the phone, showing each one's name and first phone
 * number. The constructor starts an asynchronous search of all contacts. When the search
 * completes, the handler adds a Contact item per result to the page's collection, and only then
 * binds that collection to DefaultList. A contact with no phone number shows a resource text in
 * place of the number.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Collections.ObjectModel ;
using System.Linq;
using Microsoft.Phone.Tasks;


namespace GroupSMSProMobi
{
    public partial class DefaultGroupPage : PhoneApplicationPage
    {
        #region 列表绑定类
        public class Contact
        {
            public string DefaultName
            {
                get;
                set;
            }

            public string DefaultNumber
            {
                get;
                set;
            }
        }
        #endregion
        
        private ObservableCollection<Contact> contacts;
        
        #region 初始化
        public DefaultGroupPage()
        {
            InitializeComponent();
            InitGroupList();

        }


        /// <summary>
        /// 初始化列表
        /// </summary>
        private void InitGroupList()
        {
            contacts = new ObservableCollection<Contact>();
            Microsoft.Phone.UserData.Contacts objContacts = new Microsoft.Phone.UserData.Contacts();
            objContacts.SearchCompleted += new System.EventHandler<Microsoft.Phone.UserData.ContactsSearchEventArgs>(objContacts_SearchCompleted);
            // An empty filter with FilterKind.None asks for all contacts; the results arrive in
            // objContacts_SearchCompleted.
            objContacts.SearchAsync(string.Empty, Microsoft.Phone.UserData.FilterKind.None, null);
        }

        void objContacts_SearchCompleted(object sender, Microsoft.Phone.UserData.ContactsSearchEventArgs e)
        {
            string str_Number = string.Empty;
            foreach (var result in e.Results)
            {

                // FirstOrDefault gives null for a contact without numbers, and string.Concat turns
                // null into an empty string, which the next check replaces.
                str_Number = string.Concat(result.PhoneNumbers.FirstOrDefault());
                if (str_Number.Length == 0)
                {
                    str_Number = AppResource.EditeGroupInfoPage_Number_Null;
                }
                contacts.Add(new Contact()
                {
                    DefaultName = result.DisplayName,
                    DefaultNumber = str_Number,
                });
            }

            DefaultList.ItemsSource = contacts;
        }
        #endregion
    }
}
