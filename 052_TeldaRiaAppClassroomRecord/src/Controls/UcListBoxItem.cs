/*
 * Lets a left click on an already selected list item clear that item's selection.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;

namespace TeldaRia.App.ClassroomRecord.Controls
{
    public class UcListBoxItem : ListBoxItem
    {
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                //查找元素树上第一个ListBoxItem的父容器元素  
                DependencyObject parentItem = (DependencyObject)e.OriginalSource;
                // Walks up the visual tree from the clicked element to the nearest ListBoxItem.
                while (parentItem != null && ((!(parentItem is ListBoxItem))))
                {
                    parentItem = VisualTreeHelper.GetParent(parentItem);
                }
                // If no ListBoxItem is found, the method returns before the base handler runs.
                if (parentItem == null) return;
                ListBoxItem item = parentItem as ListBoxItem;
                // Only items that are already selected are changed here. Unselected items go
                // straight to the base handler.
                if (item.IsSelected)
                {
                    item.IsSelected = false;
                }
            }
            catch { }
            base.OnMouseLeftButtonDown(e);
        }
    }
}
