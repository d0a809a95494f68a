/*
 * Wraps a list box of page items and reports page moves through PageChanged, passing the selected
 * index and item. A ListCollectionView over the list's items, captured on Loaded or on the first
 * SelectItem call, is shared by the two commands and SelectItem. These move the view's current
 * item and then read the outcome from the list box's selection. Stepping past either end reports
 * -1 or Int32.MaxValue with a null item, then puts the view back on the nearest end.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace TeldaRia.App.WhiteBoard.userControl
{
    public partial class ImagePager : UserControl
    {
        public event Action<int,object> PageChanged;

        /// <summary>
        /// Any exception thrown by a PageChanged handler is caught and dropped, so a failing
        /// listener doesn't stop navigation.
        /// </summary>
        protected virtual void OnPageChanged(int currentPageNo,object sender)
        {
            try
            {
                if (PageChanged != null)
                {
                    PageChanged(currentPageNo,sender);
                }
            }
            catch (Exception)
            {
            }
        }

        public ImagePager()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler(UserControl1_Loaded);

            listBox.SelectionChanged += new SelectionChangedEventHandler(ListBox_SelectionChanged);
        }

        void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes that happen before the view is captured are not reported, and neither is a
            // cleared selection.
            if (view!=null&&listBox.SelectedItem!=null)
            {
                OnPageChanged(listBox.SelectedIndex,listBox.SelectedItem);
            }
        }

        void UserControl1_Loaded(object sender, RoutedEventArgs e)
        {            
            view = CollectionViewSource.GetDefaultView(listBox.ItemsSource) as ListCollectionView;
        }

        ListCollectionView view;

        public ICommand PreviousCommand
        {
            get
            {
                // Each get builds a new command. Its action uses the shared view field, which
                // Loaded or SelectItem must have set before the command runs.
                return new MyCommand(()=>{

                    // If the current position is already outside the list, it is moved to the
                    // nearest end instead of stepping.
                    if (view.IsCurrentBeforeFirst)
                    {
                        view.MoveCurrentToFirst();
                        return;
                    }
                    if (view.IsCurrentAfterLast)
                    {
                        view.MoveCurrentToLast();
                        return;
                    }
                    view.MoveCurrentToPrevious();

                    // Stepping back from index 0 leaves no selection, so listeners get -1 with a
                    // null item, and the view then returns to the first item.
                    if (listBox.SelectedItem==null)
                    {
                        OnPageChanged(-1,null);
                        view.MoveCurrentToFirst();
                    }
                    else
                    {
                        listBox.ScrollIntoView(listBox.SelectedItem);
                    }

                });
            }
        }
        public ICommand NextCommand
        {
            get
            {
                return new MyCommand(() =>
                {
                    view.MoveCurrentToNext();

                    // Stepping forward from the last item leaves no selection, so Int32.MaxValue
                    // with a null item marks the end, and the view is then put back on the last
                    // item.
                    if (listBox.SelectedItem == null)
                    {
                        OnPageChanged(Int32.MaxValue, null);
                        view.MoveCurrentToLast();
                    }
                    else
                    {
                        listBox.ScrollIntoView(listBox.SelectedItem);
                    }
                });
            }
        }

        public void SelectItem(int index)
        {
            // The board selects its first page before this control's Loaded has run.
            view = view ?? CollectionViewSource.GetDefaultView(listBox.ItemsSource) as ListCollectionView;
            // The index is not checked here, and ListCollectionView throws for positions below -1
            // or above Count.
            view.MoveCurrentToPosition(index);

            listBox.ScrollIntoView(listBox.SelectedItem);
                         
        }
    }
}
