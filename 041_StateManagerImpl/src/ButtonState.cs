/*
 * Keeps the latest SyncInfo for each registered menu button by key, and uses per-button reference
 * counts to keep buttons in mutual-exclusion groups from being enabled together. A button must be
 * registered before RegisterRepelGroup accepts it, and before ChangeState or SyncState has any
 * effect on it. Each state update replaces the stored SyncInfo, may raise StateChanged for that
 * button, and then adjusts counts. Selecting a group's main button raises the count of every
 * member, and selecting a member raises the main button's count. A count above zero is announced
 * through StateChanged as Enabled = false, and a count of zero as Enabled = true. Every dictionary
 * change happens under a lock on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ComponentModel.Composition;
using StateManager.Interface;
using StateManager.Interface.Model;

namespace StateManager.Impl
{
    /// <summary>
    /// Exported to MEF under IButtonState, so importers of that contract receive this
    /// implementation from the composition container.
    /// </summary>
    [Export(typeof(IButtonState))]
    public class ButtonState : IButtonState
    {
        #region private member variable
        
		/// <summary>
		/// Latest SyncInfo per button key; only keys present here can join repel groups or be
		/// updated.
		/// </summary>
		private readonly Dictionary<string, SyncInfo> _stateDic = new Dictionary<string, SyncInfo>();
        /// <summary>
        /// Maps a group's main button key to its member keys; a key can be the main of at most one
        /// group.
        /// </summary>
        private readonly Dictionary<string, string[]> _repelDic = new Dictionary<string, string[]>();
        /// <summary>
        /// Disable count per key: it starts at 1 when the button's Enabled is null or false,
        /// otherwise at 0, and never goes below zero.
        /// </summary>
        private readonly Dictionary<string, int> _repelRefrenceDic = new Dictionary<string, int>();

        #endregion

        #region public methods

        /// <summary>
        /// 当状态发生变化时激活
        /// </summary>
        public event Action<MenuInfo> StateChanged;

        /// <summary>
        /// 当状态发生变化时激活
        /// </summary>
        /// <param name="button"></param>
        protected virtual void OnStateChanged(MenuInfo button)
        {
            // Exceptions from any handler are caught and dropped, so a failing subscriber does not
            // stop the count updates that follow in UpdateStateDic.
            try
            {
                var handler = StateChanged;
                if (handler != null)
                {
                    handler(button);
                }
            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// 记录新生成的Button状态
        /// </summary>
        /// <param name="button"></param>
        public void Register(MenuInfo button)
        {
            lock (this)
            {
                // A duplicate key is ignored, so the first registered SyncInfo stays until
                // ChangeState or SyncState replaces it.
                if (!_stateDic.ContainsKey(button.Key))
                {
                    _stateDic.Add(button.Key, button.SyncInfo);
                }
            }
        }

        /// <summary>
        /// 批量记录新生成的Button的状态
        /// </summary>
        /// <param name="buttons"></param>
        public void Register(MenuInfo[] buttons)
        {
            foreach (var btn in buttons)
            {
                Register(btn);
            }
        }

        /// <summary>
        /// 注册互斥的按钮组
        /// </summary>
        /// <param name="key"></param>
        /// <param name="repelButtonKeys"></param>
        public void RegisterRepelGroup(string key, string[] repelButtonKeys)
        {
            lock (this)
            {
                //注册互斥组
                if (_repelDic.ContainsKey(key))
                {
                    // The group is added to _repelDic only after all membership checks below pass.
                    throw new Exception("每个按钮只能注册一次与其他按钮的互斥.");
                }

                //按钮状态检查
                if (!_stateDic.ContainsKey(key))
                {
                    throw new Exception("注册互斥的key:" + key + "必须是需要管理状态的按钮");
                }

                //主按钮引用计数初始化
                if (!_repelRefrenceDic.ContainsKey(key))
                {
                    // Example: a main button registered with Enabled = true starts at 0; selecting
                    // one of its members raises it to 1 and announces it disabled.
                    _repelRefrenceDic.Add(key, (_stateDic[key].Enabled == null || !_stateDic[key].Enabled.Value) ? 1 : 0);
                }

                //互斥按钮引用计数初始化
                foreach (var item in repelButtonKeys)
                {
                    if (!_stateDic.ContainsKey(item))
                    {
                        throw new Exception("注册互斥的key:" + item + "必须是需要管理状态的按钮");
                    }

                    // A key already counted through another group keeps its current count, so
                    // groups share one count per button. If a later key throws, the counts added
                    // for earlier keys remain.
                    if (!_repelRefrenceDic.ContainsKey(item))
                    {
                        _repelRefrenceDic.Add(item, (_stateDic[item].Enabled == null || !_stateDic[item].Enabled.Value) ? 1 : 0);
                    }
                }

                _repelDic.Add(key, repelButtonKeys);
            }
        }

        /// <summary>
        /// 小接口，用于激活StateChanged事件
        /// </summary>
        /// <param name="button"></param>
        public void ChangeState(MenuInfo button)
        {
            UpdateStateDic(button.Key, button.SyncInfo);
        }
        
        public void SyncState(MenuInfo button)
        {
            // Same update as ChangeState, but no StateChanged is raised for the button itself;
            // enable and disable events caused by repel counts still fire.
            UpdateStateDic(button.Key, button.SyncInfo, false);
        }

        public void ChangeState(MenuInfo[] buttons)
        {
            foreach (var btn in buttons)
            {
                ChangeState(btn);
            }
        }

        #endregion

        #region private method
        private void UpdateStateDic(string key, SyncInfo syncInfo, bool fireEvent = true)
        {
            lock (this)
            {
                CheckArgumentNullException(key);
                // Unregistered keys are ignored: nothing is stored and no event fires.
                if (_stateDic.ContainsKey(key))
                {
                    _stateDic.Remove(key);
                    _stateDic.Add(key, syncInfo);
                    if (fireEvent)
                    {
                        // Raised inside the lock, before the repel counts are adjusted.
                        OnStateChanged(new MenuInfo() { Key = key, SyncInfo = syncInfo });
                    }
                    OnRepelStateChanged(key, syncInfo);
                }
            }
        }

        private void CheckArgumentNullException(object argument)
        {
            if (argument == null)
            {
                throw new ArgumentNullException("argument");
            }
        }

        /// <summary>
        /// Example: group A has members B and C. Selecting A raises B and C by one and disables
        /// them; deselecting A lowers them and re-enables any that reach zero. Selecting B raises
        /// only A. A Selected value other than true, including null, counts as deselection.
        /// </summary>
        private void OnRepelStateChanged(string key, SyncInfo syncInfo)
        {
            //判断该按钮是否属于互斥按钮组的主按钮
            if (_repelDic.ContainsKey(key))
            {
                //由该按钮激活的资源，会激活互斥组所有的成员按钮
                if (syncInfo.Selected == true)
                {
                    IncrementRefrence(_repelDic[key]);
                }
                else
                {
                    DecrementRefrence(_repelDic[key]);
                }
                // Because of this return, a main button is never also checked as a member of other
                // groups.
                return;
            }

            //寻找属于的有自己的互斥组
            foreach (var item in _repelDic)
            {
                //判断该按钮是否属于互斥按钮组的成员按钮
                if (item.Value.Contains(key))
                {
                    if (syncInfo.Selected == true)
                    {
                        //会禁用本组中与自己相关的所有资源
                        IncrementRefrence(item.Key);
                    }
                    else
                    {
                        DecrementRefrence(item.Key);
                    }
                }
            }
        }

        private void IncrementRefrence(string key)
        {
            int count = _repelRefrenceDic[key];
            Interlocked.Increment(ref count);
            _repelRefrenceDic[key] = count;
            //只采用计数Refrence的方式保证互斥性，不尝试激活
            if (count > 0)
            {
                OnStateChanged(new MenuInfo() { Key = key, SyncInfo = new SyncInfo() { Enabled = false } });
            }
        }

        private void IncrementRefrence(string[] keys)
        {
            foreach (var item in keys)
            {
                IncrementRefrence(item);
            }
        }

        private void DecrementRefrence(string key)
        {
            int count = _repelRefrenceDic[key];
            if (count > 0)
            {
                Interlocked.Decrement(ref count);
                _repelRefrenceDic[key] = count;
            }
            // A count already at zero stays at zero but still announces Enabled = true, so extra
            // deselections re-enable the button without making the count negative.
            if (count == 0)
            {
                OnStateChanged(new MenuInfo() { Key = key, SyncInfo = new SyncInfo() { Enabled = true } });
            }
        }

        private void DecrementRefrence(string[] keys)
        {
            foreach (var item in keys)
            {
                DecrementRefrence(item);
            }
        }
        #endregion
    }
}
