/*
 * Builds the edit page's application bar with three icon buttons: add a contact, delete the
 * selected contacts, and finish. Each button takes its label from AppResource and is wired to a
 * click handler on the page.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;

namespace GroupSMSProMobi
{
    public partial class EditeGroupPage
    {

        /// <summary>
        /// Sets a new bar each time, so a second call does not stack duplicate buttons.
        /// </summary>
        private void InitEditeGroupPageAppbar()
        {
            this.ApplicationBar = new ApplicationBar();
            this.ApplicationBar.Buttons.Clear();
            this.ApplicationBar.MenuItems.Clear();

            ApplicationBarIconButton btnAddContact = new ApplicationBarIconButton(new Uri("/Images/appbar.add.rest.png", UriKind.Relative));
            ApplicationBarIconButton btnDeleteContact = new ApplicationBarIconButton(new Uri("/Images/appbar.delete.rest.png", UriKind.Relative));
            ApplicationBarIconButton btnComplete = new ApplicationBarIconButton(new Uri("/Images/appbar.check.rest.png", UriKind.Relative));

            btnAddContact.Text = AppResource.AppbarIcon_Group_Add;
            btnDeleteContact.Text = AppResource.AppbarIcon_Group_Delete;
            btnComplete.Text = AppResource.AppbarIcon_Group_Complete;

            btnAddContact.Click += btnAddContact_Click;
            btnDeleteContact.Click += btnDeleteContact_Click;
            btnComplete.Click += btnComplete_Click;

            // Buttons show in the order added: add, delete, complete.
            this.ApplicationBar.Buttons.Add(btnAddContact);
            this.ApplicationBar.Buttons.Add(btnDeleteContact);
            this.ApplicationBar.Buttons.Add(btnComplete);

        }
    }
}
