/*
 * Stand-in for the Xceed WPF toolkit, which no registry serves: the BusyIndicator and CheckListBox that
 * AnonymOfwordForm uses, under the toolkit's xmlns, with only the members it uses. Where WPF runs, the busy
 * indicator shows BusyContent in place of its content while IsBusy, and the check list shows a check box
 * an item, bound to the item's SelectedMemberPath, and raises ItemSelectionChanged when the user ticks one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Xceed.Wpf.Toolkit.Primitives;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit.Primitives
{
    public class ItemSelectionChangedEventArgs : RoutedEventArgs
    {
        public ItemSelectionChangedEventArgs(object item) { Item = item; }
        public object Item { get; }
    }

    public delegate void ItemSelectionChangedEventHandler(object sender, ItemSelectionChangedEventArgs e);
}

namespace Xceed.Wpf.Toolkit
{
    public class BusyIndicator : ContentControl
    {
        private object idleContent;
        private bool isBusy;

        public object BusyContent { get; set; }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                if (value == isBusy) return;
                isBusy = value;
                if (value) { idleContent = Content; Content = BusyContent; }
                else { Content = idleContent; }
            }
        }
    }

    public class CheckListBox : ItemsControl
    {
        public string SelectedMemberPath { get; set; }
        public event ItemSelectionChangedEventHandler ItemSelectionChanged;

        protected override DependencyObject GetContainerForItemOverride() => new CheckBox();

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var checkBox = (CheckBox)element;
            checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(SelectedMemberPath) { Source = item, Mode = BindingMode.TwoWay });
            checkBox.Click += (sender, e) => ItemSelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs(item));
        }
    }
}
