// The console phone: a stand-in for the device that runs the app. It creates the App, opens the
// manifest's start page in the App's frame and prints the page after each step. The phone's
// contacts come from a file; the user's actions, the chooser's picks and the message box's
// answers from standard input. --group NAME stands in for the group list page, which is not part
// of this project: it opens EditeGroupPage for the stored group NAME, storing it first if need be.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using GroupSMSProMobi;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.UserData;

namespace PhoneStandIn
{
    public static class ConsolePhone
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic;

        internal static TextReader Input;
        internal static TextWriter Output;
        internal static List<Contact> Contacts;

        public static int Main(string[] args)
        {
            List<string> words = args.ToList();
            string group = null;
            int option = words.IndexOf("--group");
            if (option >= 0 && option + 1 < words.Count)
            {
                group = words[option + 1];
                words.RemoveRange(option, 2);
            }
            if (words.Count != 1)
            {
                Console.Error.WriteLine("usage: CONTACTS-FILE [--group NAME]");
                return 2;
            }
            Run(words[0], group, Console.In, Console.Out);
            return 0;
        }

        /// <summary>
        /// Runs the app until the input ends or the app closes. Commands: tap LABEL, tick N,
        /// untick N, back, tombstone.
        /// </summary>
        public static void Run(string contactsFile, string group, TextReader input, TextWriter output)
        {
            Input = input;
            Output = output;
            Contacts = new List<Contact>();
            foreach (string line in File.ReadAllLines(contactsFile).Where(l => l.Trim().Length > 0))
            {
                string[] fields = line.Split('\t');
                Contacts.Add(new Contact()
                {
                    DisplayName = fields[0],
                    PhoneNumbers = fields.Skip(1).Select(n => new ContactPhoneNumber() { PhoneNumber = n }).ToList(),
                });
            }

            PhoneApplicationFrame frame = (PhoneApplicationFrame)new App().RootVisual;
            if (group == null)
            {
                XElement task = Resource(new Uri("/WMAppManifest.xml", UriKind.Relative)).Descendants("DefaultTask").First();
                frame.Navigate(new Uri("/" + (string)task.Attribute("NavigationPage"), UriKind.Relative));
            }
            else
            {
                PhoneApplicationService.Current.State["GroupSMSPro_Data_GroupInfo"] = StoredGroup(group);
                frame.Navigate(new Uri("/EditeGroupPage.xaml", UriKind.Relative));
            }
            Print(frame);

            string command;
            while (frame.Content != null && (command = input.ReadLine()) != null)
            {
                Act(frame, command.Trim());
                Print(frame);
            }
        }

        internal static XDocument Resource(Uri source)
        {
            using (Stream stream = typeof(ConsolePhone).Assembly.GetManifestResourceStream(source.OriginalString.TrimStart('/')))
            {
                return XDocument.Load(stream);
            }
        }

        private static GroupTable StoredGroup(string name)
        {
            GroupDataContext groupDB = new GroupDataContext();
            if (!groupDB.DatabaseExists())
            {
                groupDB.CreateDatabase();
            }
            GroupTable group = groupDB.Rows.FirstOrDefault(g => g.GroupName == name);
            if (group == null)
            {
                group = new GroupTable() { GroupName = name };
                groupDB.Rows.InsertOnSubmit(group);
                groupDB.SubmitChanges();
            }
            return group;
        }

        private static void Act(PhoneApplicationFrame frame, string command)
        {
            PhoneApplicationPage page = (PhoneApplicationPage)frame.Content;
            string[] words = command.Split(new[] { ' ' }, 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            ApplicationBarIconButton button = page.ApplicationBar == null ? null
                : page.ApplicationBar.Buttons.Cast<ApplicationBarIconButton>().FirstOrDefault(b => b.Text == argument);
            if (words[0] == "back")
            {
                frame.GoBack();
            }
            else if (words[0] == "tombstone")
            {
                frame.Tombstone();
            }
            else if (words[0] == "tap" && button != null)
            {
                button.RaiseClick();
            }
            else if (words[0] == "tick" || words[0] == "untick")
            {
                Tick(frame, argument, words[0] == "tick");
            }
            else
            {
                Output.WriteLine("no such command or button: " + command);
            }
        }

        /// <summary>
        /// Raises the Checked or Unchecked handler that the page's item template names, for a
        /// CheckBox whose DataContext is the item of row N.
        /// </summary>
        private static void Tick(PhoneApplicationFrame frame, string argument, bool check)
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            XElement box = Resource(frame.CurrentSource).Descendants().FirstOrDefault(e => e.Name.LocalName == "CheckBox");
            int row;
            if (box == null || !int.TryParse(argument, out row))
            {
                Output.WriteLine("no row to tick: " + argument);
                return;
            }
            string list = (string)box.Ancestors().First(e => e.Name.LocalName == "ListBox").Attribute(x + "Name");
            object[] items = ((ListBox)frame.Content.GetType().GetField(list, Members).GetValue(frame.Content)).ItemsSource.Cast<object>().ToArray();
            if (row < 1 || row > items.Length)
            {
                Output.WriteLine("no row to tick: " + argument);
                return;
            }
            MethodInfo handler = frame.Content.GetType().GetMethod((string)box.Attribute(check ? "Checked" : "Unchecked"), Members);
            handler.Invoke(frame.Content, new object[] { new CheckBox() { DataContext = items[row - 1] }, new RoutedEventArgs() });
        }

        /// <summary>
        /// Prints the Text of each TextBox, each ListBox's rows with the values of their items, and
        /// the labels of the app bar's buttons.
        /// </summary>
        private static void Print(PhoneApplicationFrame frame)
        {
            if (frame.Content == null)
            {
                Output.WriteLine("(the app has closed)");
                return;
            }
            Output.WriteLine("--- " + frame.CurrentSource);
            foreach (FieldInfo field in frame.Content.GetType().GetFields(Members))
            {
                object element = field.GetValue(frame.Content);
                if (element is TextBox)
                {
                    Output.WriteLine("{0}: {1}", field.Name, ((TextBox)element).Text);
                }
                else if (element is ListBox)
                {
                    ListBox list = (ListBox)element;
                    Output.WriteLine(field.Name + ":");
                    int row = 0;
                    foreach (object item in list.ItemsSource ?? new object[0])
                    {
                        Output.WriteLine("  {0}. {1}{2}", ++row,
                            string.Join(", ", item.GetType().GetProperties().Select(p => p.Name + "=" + p.GetValue(item))),
                            list.SelectedItems.Contains(item) ? " (selected)" : "");
                    }
                }
            }
            ApplicationBar appBar = ((PhoneApplicationPage)frame.Content).ApplicationBar;
            if (appBar != null)
            {
                Output.WriteLine("app bar: " + string.Join(" | ", appBar.Buttons.Cast<ApplicationBarIconButton>().Select(b => b.Text)));
            }
        }
    }
}
