/*
 * Makes the ListBox create UcListBoxItem containers, so every item gets click-to-deselect
 * handling.
 */
using System.Windows.Controls;
using System.Windows;

namespace TeldaRia.App.ClassroomRecord.Controls
{
    public class UcListBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new UcListBoxItem();
        }
    }
}
