/*
 * Runs the app center window. The constructor builds a MainViewModel, which loads the app list
 * right away, and shows a message and calls Close when that list is empty. It then binds the view
 * model as DataContext, shows the view model's ShowMessage text in message boxes, and merges a
 * skin style dictionary. The add button lets the user pick a local .exe, saves its icon next to
 * the file, passes both paths to AddLocalApp and scrolls the list to the new entry.
 */
#region

using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using Microsoft.Win32;

using TeldaRia.App.AppCenter.ViewModel;
using TeldaRia.Core.Common;
using System.Drawing;
using System.Drawing.Imaging;

#endregion

namespace TeldaRia.App.AppCenter
{
  /// <summary>
  ///   MainWindow.xaml 的交互逻辑
  /// </summary>
  public partial class MainWindow : Window
  {
    private readonly MainViewModel viewModel;

    public MainWindow()
    {
      InitializeComponent();
      viewModel = new MainViewModel();
      // The AppModels getter returns an empty collection when loading failed, so a failed load
      // shows up here as a count of zero.
      if (viewModel.AppModels == null||viewModel.AppModels.Count==0)
      {
        MessageBox.Show("未从服务器获取到应用套餐相关数据");
        Close();
      }
      DataContext = viewModel;
      viewModel.ShowMessage += ViewModel_ShowMessage;
      IsVisibleChanged += MainWindow_IsVisibleChanged;
      SetStyles(); 
    }

    private void SetStyles()
    {
      // The skin name from the global settings picks the file under Styles, for example "x" gives
      // Styles/x.xaml in the TeldaRia.Core.Styles assembly.
      var theme = GlobalVariant.GetValue<string>("skin");
      Resources.MergedDictionaries.Add(new ResourceDictionary
      {
        Source = new Uri("pack://application:,,,/TeldaRia.Core.Styles;component/Styles/" + theme + ".xaml")
      });
    }

    private void ViewModel_ShowMessage(string obj)
    {
      MessageBox.Show(obj);
    }

    private void MainWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
    }

    private void MainWindow_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // DragMove throws when the primary mouse button is not down, so other buttons reach the
        // empty catch and do nothing.
        DragMove();
      }
      catch (Exception)
      {
      }
    }

    private void CloseBtn_MouseDown(object sender, MouseButtonEventArgs e)
    {
      // Hiding keeps the window and its view model alive, along with the launched processes it
      // tracks in OpenedModules.
      Hide();
    }

    private void BtnAddApp_Click(object sender, RoutedEventArgs e)
    {
      OpenFileDialog openFileDialog = new OpenFileDialog
      {
        Multiselect = false,
        InitialDirectory = Environment.CurrentDirectory,
        Filter = "可执行文件|*.exe",
        RestoreDirectory = true,
        DereferenceLinks = false
      };

      try
      {
        if(openFileDialog.ShowDialog()==true)
        {
          // DereferenceLinks is false, so picking a shortcut returns the .lnk path itself, which
          // this check then rejects.
          if(Path.GetExtension(openFileDialog.FileName) != ".lnk")
          {
            var dir = Path.GetDirectoryName(openFileDialog.FileName);
            // The icon file sits in the exe's folder and is extracted only when absent;
            // AddLocalApp copies it and then deletes it.
            var newImgFile = $"{dir}\\app_log.png";
            if (!File.Exists(newImgFile))
            {
              Bitmap img = System.Drawing.Icon.ExtractAssociatedIcon(openFileDialog.FileName).ToBitmap();
              img.Save(newImgFile, ImageFormat.Icon);
              img.Dispose();
            }
            viewModel.AddLocalApp(openFileDialog.FileName, newImgFile);
            // BeginInvoke runs the scroll after the current work on the dispatcher, once the list
            // has taken the item that AddLocalApp appended last.
            appList.Dispatcher.BeginInvoke(new Action(() =>
            {
              var listViewItem = appList.Items[appList.Items.Count - 1];//布局更新
              this.UpdateLayout();
              appList.ScrollIntoView(listViewItem);
          }));
          }
          else
          {
            MessageBox.Show("不能添加快捷方式！");
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
      }
      finally
      {
        openFileDialog.InitialDirectory = "";
      }
    }


    /// <summary>
    /// Selects and scrolls to the item only when its parent is a ListView; any other item is left
    /// alone.
    /// </summary>
    private void SetSelectedItemInBackground(ListViewItem item)
    {
      if(item.Parent is ListView)
      {
        var lv = item.Parent as ListView;
        lv.SelectedItem = item;
        lv.ScrollIntoView(item);
      }
    }
  }
}
