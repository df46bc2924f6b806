using System.Collections.ObjectModel;
using System.Linq;

namespace GroupSMSProMobi
{
    /// <summary>
    /// One view model for the pages. It holds the contact database and the members of the group
    /// being edited.
    /// </summary>
    public class MainViewModel
    {
        private static MainViewModel _Instance;
        private ContactDataContext _ContactDB;

        public ObservableCollection<ContactTable> ItemsContact { get; private set; }

        private MainViewModel()
        {
            _ContactDB = new ContactDataContext();
            if (!_ContactDB.DatabaseExists())
            {
                _ContactDB.CreateDatabase();
            }
            ItemsContact = new ObservableCollection<ContactTable>();
        }

        public static MainViewModel GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = new MainViewModel();
            }
            return _Instance;
        }

        #region 联系人数据
        /// <summary>
        /// Fills ItemsContact with the stored members of the group whose GroupIndex is given.
        /// </summary>
        public void SelectContactData(int groupIndex)
        {
            ItemsContact.Clear();
            foreach (ContactTable Contact_Data in _ContactDB.Rows.Where(c => c.ContactGroupId == groupIndex))
            {
                ItemsContact.Add(Contact_Data);
            }
        }

        public void SaveContactData(ContactTable Contact_NewData)
        {
            _ContactDB.Rows.InsertOnSubmit(Contact_NewData);
            _ContactDB.SubmitChanges();
            ItemsContact.Add(Contact_NewData);
        }

        public void DeleteContactData(ContactTable Contact_deleteData)
        {
            _ContactDB.Rows.DeleteOnSubmit(Contact_deleteData);
            _ContactDB.SubmitChanges();
            ItemsContact.Remove(Contact_deleteData);
        }
        #endregion
    }
}
