/*
 * Exercises ButtonState: registering menus, changing a menu's state and registering a repel group.
 * Every change is recorded through StateChanged as key, Enabled and Selected, which shows that
 * selecting a group's leader disables its members and deselecting it enables them again. A group
 * naming an unregistered key is refused.
 */
using System;
using System.Collections.Generic;
using StateManager.Impl;
using StateManager.Interface.Model;
using Xunit;

namespace TeldaRia.Tests.Parts
{
    public class StateManagerTests
    {
        /// <summary>
        /// Enabled and Selected stay null unless given, and a null prints as empty text in the
        /// recorded events.
        /// </summary>
        static MenuInfo Menu(string key, bool? enabled = null, bool? selected = null) =>
            new MenuInfo { Key = key, SyncInfo = new SyncInfo { Enabled = enabled, Selected = selected } };

        [Fact]
        public void ChangeStateRaisesStateChangedAndRepelGroupTogglesMembers()
        {
            var states = new ButtonState();
            var events = new List<string>();
            states.StateChanged += m => events.Add(m.Key + ":" + m.SyncInfo.Enabled + ":" + m.SyncInfo.Selected);
            states.Register(new[] { Menu("LockScreen", true), Menu("SendFile", true), Menu("Exit", true) });
            states.RegisterRepelGroup("LockScreen", new[] { "SendFile" });

            // Exit belongs to no group, so only its own change is raised.
            states.ChangeState(Menu("Exit", true, true));
            // Selecting LockScreen also raises SendFile with Enabled false and Selected unset.
            states.ChangeState(Menu("LockScreen", true, true));
            // Deselecting LockScreen enables SendFile again.
            states.ChangeState(Menu("LockScreen", true, false));
            Assert.Equal(new[] { "Exit:True:True", "LockScreen:True:True", "SendFile:False:", "LockScreen:True:False", "SendFile:True:" }, events);
        }

        [Fact]
        public void RepelGroupWithAnUnregisteredMemberIsRefusedWhole()
        {
            var states = new ButtonState();
            var events = new List<string>();
            states.StateChanged += m => events.Add(m.Key + ":" + m.SyncInfo.Enabled + ":" + m.SyncInfo.Selected);
            states.Register(new[] { Menu("LockScreen", true), Menu("SendFile", true) });
            // AskQuestion was never registered, so the whole group is refused.
            Assert.ThrowsAny<Exception>(() => states.RegisterRepelGroup("LockScreen", new[] { "SendFile", "AskQuestion" }));

            states.RegisterRepelGroup("LockScreen", new[] { "SendFile" });
            states.ChangeState(Menu("LockScreen", true, true));
            // The refused group left nothing behind: selecting LockScreen touches only SendFile.
            Assert.Equal(new[] { "LockScreen:True:True", "SendFile:False:" }, events);
        }
    }
}
