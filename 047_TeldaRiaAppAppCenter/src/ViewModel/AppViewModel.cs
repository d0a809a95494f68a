/*
 * Wraps one AppModel for a list entry and raises PropertyChanged when the model, download
 * percentage or button status changes. MainViewModel sets OnCancel while a download runs, so the
 * entry can stop it.
 */
#region

using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Windows;
using AppPermission;
using log4net;
using TeldaRia.App.AppCenter.Command;
using TeldaRia.App.AppCenter.Services;
using TeldaRia.Core.DataAccess;

#endregion

namespace TeldaRia.App.AppCenter.ViewModel
{
    public class AppViewModel : INotifyPropertyChanged
    {
      private AppModel _model;

      private float downloadPercentage;
      /// <summary>
      /// -1 means "not set yet"; the ButtonStatus getter then reads Model.AppAction once and keeps
      /// that value.
      /// </summary>
      private int _buttonStatus=-1;


      public AppModel Model
      {
        get => _model;
        set
        {
          _model = value;
          OnPropertyChanged("Model");
        }
      }

      public float DownloadPercentage
        {
          get => downloadPercentage;
          set
          {
            downloadPercentage = value;
            OnPropertyChanged("DownloadPercentage");
          }
        }

        public int ButtonStatus
        {
          get
          {
            if(_buttonStatus == -1)
            {
              _buttonStatus = Model.AppAction;
            }
            return _buttonStatus;
          }
          set
          {
            _buttonStatus = value;
            OnPropertyChanged("ButtonStatus");
          }
        }
        /// <summary>
        /// Set by SetupApp to the action that cancels the shared download; the Setup command calls
        /// it while the status is Downloading.
        /// </summary>
        public Action OnCancel { get; set; }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
