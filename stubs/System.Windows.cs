// Stand-in for the parts of Silverlight for Windows Phone that the app's files use: the
// Application, the elements that the pages' XAML names, the message box and page navigation.
// Nothing is drawn; the console phone (ConsolePhone.cs) prints what the pages hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using PhoneStandIn;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
            Resources = new Dictionary<object, object>();
            ApplicationLifetimeObjects = new List<object>();
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public Dictionary<object, object> Resources { get; private set; }

        public IList ApplicationLifetimeObjects { get; private set; }
    }

    public class DependencyObject
    {
    }

    public class UIElement : DependencyObject
    {
    }

    public class FrameworkElement : UIElement
    {
        public object DataContext { get; set; }

        public event RoutedEventHandler Loaded;

        internal void RaiseLoaded()
        {
            if (Loaded != null)
            {
                Loaded(this, new RoutedEventArgs());
            }
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel
    }

    public static class MessageBox
    {
        /// <summary>
        /// Prints the caption and the text, then reads the user's answer: ok or cancel.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            // The button argument is ignored, so cancel can be answered even for
            // MessageBoxButton.OK, which on the phone offers only an OK button.
            ConsolePhone.Output.WriteLine("[{0}] {1} (ok/cancel)", caption, messageBoxText);
            string answer = ConsolePhone.Input.ReadLine();
            if (answer != null && answer.Trim() == "ok")
            {
                return MessageBoxResult.OK;
            }
            return MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Controls
{
    public class Page : FrameworkElement
    {
    }

    public class Grid : FrameworkElement
    {
    }

    public class StackPanel : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class CheckBox : FrameworkElement
    {
    }

    public class ListBox : FrameworkElement
    {
        private IEnumerable _itemsSource;

        public ListBox()
        {
            SelectedItems = new List<object>();
            ItemContainerGenerator = new ItemContainerGenerator(this);
        }

        /// <summary>
        /// A new source clears the selection; an item removed from an observable source leaves it.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get
            {
                return _itemsSource;
            }
            set
            {
                if (_itemsSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)_itemsSource).CollectionChanged -= ItemsSource_CollectionChanged;
                }
                _itemsSource = value;
                SelectedItems.Clear();
                if (_itemsSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)_itemsSource).CollectionChanged += ItemsSource_CollectionChanged;
                }
            }
        }

        public IList SelectedItems { get; private set; }

        public ItemContainerGenerator ItemContainerGenerator { get; private set; }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                SelectedItems.Clear();
            }
            else if (e.OldItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    SelectedItems.Remove(item);
                }
            }
        }
    }

    public class ListBoxItem : FrameworkElement
    {
        private readonly ListBox _owner;

        internal ListBoxItem(ListBox owner, object item)
        {
            _owner = owner;
            DataContext = item;
        }

        /// <summary>
        /// Selecting the container adds its item to the owner's SelectedItems; unselecting takes it
        /// out.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _owner.SelectedItems.Contains(DataContext);
            }
            set
            {
                // Items selected before stay selected, since this stub has no SelectionMode;
                // Silverlight's ListBox defaults to single selection and drops the previous item
                // when another is selected.
                if (value && !IsSelected)
                {
                    _owner.SelectedItems.Add(DataContext);
                }
                else if (!value)
                {
                    _owner.SelectedItems.Remove(DataContext);
                }
            }
        }
    }

    public class ItemContainerGenerator
    {
        private readonly ListBox _owner;

        internal ItemContainerGenerator(ListBox owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// The container of an item of the owner's source, or null for an item it does not hold.
        /// </summary>
        public DependencyObject ContainerFromItem(object item)
        {
            if (_owner.ItemsSource == null)
            {
                return null;
            }
            foreach (object sourceItem in _owner.ItemsSource)
            {
                if (sourceItem == item)
                {
                    return new ListBoxItem(_owner, item);
                }
            }
            return null;
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame _frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            _frame = frame;
        }

        public void GoBack()
        {
            _frame.GoBack();
        }
    }

    public class NavigationEventArgs : EventArgs
    {
    }
}
