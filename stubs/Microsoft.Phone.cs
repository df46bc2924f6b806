// Stand-in for the Windows Phone 7.1 SDK's Microsoft.Phone assembly: the page and its frame, the
// application bar, the application's state, the phone number chooser and the phone's contacts.
// The chooser and the contacts answer from the console phone (ConsolePhone.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;
using Microsoft.Phone.UserData;
using PhoneStandIn;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
        public ApplicationBar ApplicationBar { get; set; }

        public NavigationService NavigationService { get; internal set; }

        public IDictionary<string, object> State { get; internal set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo(NavigationEventArgs e)
        {
            OnNavigatedTo(e);
        }
    }

    public class PhoneApplicationFrame : FrameworkElement
    {
        private readonly Stack<KeyValuePair<Uri, PhoneApplicationPage>> _backStack = new Stack<KeyValuePair<Uri, PhoneApplicationPage>>();

        public object Content { get; private set; }

        public Uri CurrentSource { get; private set; }

        /// <summary>
        /// Creates the class that the XAML at the URI names in x:Class, then shows it. The page
        /// shown before stays behind it.
        /// </summary>
        public bool Navigate(Uri source)
        {
            return Open(source, new Dictionary<string, object>());
        }

        /// <summary>
        /// Stands in for the app being tombstoned and opened again: the page shown is made anew
        /// with only its State kept, and PhoneApplicationService.State is kept too.
        /// </summary>
        internal void Tombstone()
        {
            IDictionary<string, object> state = ((PhoneApplicationPage)Content).State;
            Content = null;
            Open(CurrentSource, state);
        }

        private bool Open(Uri source, IDictionary<string, object> state)
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            string className = (string)ConsolePhone.Resource(source).Root.Attribute(x + "Class");
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(Application.Current.GetType().Assembly.GetType(className, true));
            page.NavigationService = new NavigationService(this);
            page.State = state;
            if (Content != null)
            {
                _backStack.Push(new KeyValuePair<Uri, PhoneApplicationPage>(CurrentSource, (PhoneApplicationPage)Content));
            }
            Show(source, page);
            return true;
        }

        /// <summary>
        /// Shows the page behind the current one; with none behind it, the app closes and the frame
        /// is left empty.
        /// </summary>
        public void GoBack()
        {
            if (_backStack.Count == 0)
            {
                Content = null;
                CurrentSource = null;
                return;
            }
            KeyValuePair<Uri, PhoneApplicationPage> entry = _backStack.Pop();
            Show(entry.Key, entry.Value);
        }

        private void Show(Uri source, PhoneApplicationPage page)
        {
            Content = page;
            CurrentSource = source;
            page.NavigatedTo(new NavigationEventArgs());
            page.RaiseLoaded();
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBar
    {
        public ApplicationBar()
        {
            Buttons = new List<object>();
            MenuItems = new List<object>();
        }

        public IList Buttons { get; private set; }

        public IList MenuItems { get; private set; }
    }

    public class ApplicationBarIconButton
    {
        public ApplicationBarIconButton(Uri iconUri)
        {
        }

        public string Text { get; set; }

        public event EventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
            State = new Dictionary<string, object>();
        }

        public static PhoneApplicationService Current { get; private set; }

        public IDictionary<string, object> State { get; private set; }
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult
    {
        None,
        OK,
        Cancel
    }

    public class PhoneNumberResult : EventArgs
    {
        internal PhoneNumberResult(string displayName, string phoneNumber, TaskResult taskResult)
        {
            DisplayName = displayName;
            PhoneNumber = phoneNumber;
            TaskResult = taskResult;
        }

        public TaskResult TaskResult { get; private set; }

        public string DisplayName { get; private set; }

        public string PhoneNumber { get; private set; }
    }

    public class PhoneNumberChooserTask
    {
        public event EventHandler<PhoneNumberResult> Completed;

        /// <summary>
        /// Lists every number of the phone's contacts, numbered from 1, and reads the number of the
        /// line picked. A pick that names no line cancels: Completed gets TaskResult.Cancel and no
        /// name or number.
        /// </summary>
        public void Show()
        {
            List<PhoneNumberResult> choices = new List<PhoneNumberResult>();
            foreach (Contact contact in ConsolePhone.Contacts)
            {
                foreach (ContactPhoneNumber number in contact.PhoneNumbers)
                {
                    choices.Add(new PhoneNumberResult(contact.DisplayName, number.PhoneNumber, TaskResult.OK));
                    ConsolePhone.Output.WriteLine("  {0}. {1} {2}", choices.Count, contact.DisplayName, number.PhoneNumber);
                }
            }
            ConsolePhone.Output.WriteLine("choose a phone number (1-{0}):", choices.Count);
            string line = ConsolePhone.Input.ReadLine();
            int pick = 0;
            if (Completed != null)
            {
                bool picked = line != null && int.TryParse(line.Trim(), out pick) && pick >= 1 && pick <= choices.Count;
                Completed(this, picked ? choices[pick - 1] : new PhoneNumberResult(null, null, TaskResult.Cancel));
            }
        }
    }
}

namespace Microsoft.Phone.UserData
{
    public enum FilterKind
    {
        None
    }

    public class ContactPhoneNumber
    {
        public string PhoneNumber { get; internal set; }

        /// <summary>
        /// The number itself, as the contacts page shows it through string.Concat.
        /// </summary>
        public override string ToString()
        {
            return PhoneNumber;
        }
    }

    public class Contact
    {
        public string DisplayName { get; internal set; }

        public IEnumerable<ContactPhoneNumber> PhoneNumbers { get; internal set; }
    }

    public class ContactsSearchEventArgs : EventArgs
    {
        public IEnumerable<Contact> Results { get; internal set; }
    }

    public class Contacts
    {
        public event EventHandler<ContactsSearchEventArgs> SearchCompleted;

        /// <summary>
        /// An empty filter of FilterKind.None finds every contact of the phone. The results are
        /// handed to SearchCompleted before the call returns.
        /// </summary>
        public void SearchAsync(string filter, FilterKind filterKind, object state)
        {
            if (SearchCompleted != null)
            {
                SearchCompleted(this, new ContactsSearchEventArgs() { Results = ConsolePhone.Contacts });
            }
        }
    }
}
