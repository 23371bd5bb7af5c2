/*
 * Shows the switcher's transitions in an items control and sends each edit back with
 * Connection.UpdateTransition for the index carried by the event. A default-lock toggle guards the
 * button that restores the default transitions. The button is enabled only while unlocked, and
 * pressing it flips the lock again before Connection.TransitionsSetDefaut runs. During that call
 * Transitions_ProcessEvents is cleared, so any Modified events it raises are ignored.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region Transitions

        private void Tab_Transitions_Init()
        {
            // transitions tab
        }

        private void Tab_Transitions_Update()
        {
            Transitions_ProcessEvents = false;

            // Exactly seven transitions are assumed and subscribed; the handler is removed first,
            // so repeated calls keep one handler a transition.
            controlTransitions.ItemsSource = Connection.Transitions;
            for (int i = 0; i < 7; i++)
            {
                Connection.Transitions[i].Modified -= Transitions_OnModified;
                Connection.Transitions[i].Modified += Transitions_OnModified;
            }

            Transitions_ProcessEvents = true;
        }

        private void Transitions_OnModified(object sender, SettingModifiedEventArgs e)
        {
            // ignore settings modifyed when initializing UI
            if (Transitions_ProcessEvents == false)
                return;

            // update 
            if (Connection != null)
            {
                Connection.UpdateTransition(e.Index);
            }
        }

        private void Transitions_Buttons_DefaultLock_OnClick(object sender, RoutedEventArgs e)
        {
            Transitions_DefaultLockChange();
        }

        private void Transitions_DefaultLockChange()
        {
            // Each call flips the lock, and both the icon and the default button's enabled state
            // follow it.
            Transitions_IsDefaultLocked = !Transitions_IsDefaultLocked;
            TabTransitionsDefaultLock.Source = Transitions_IsDefaultLocked ? ImageLockClosed : ImageLockOpen;
            TabTransitionsDefaultButton.IsEnabled = !Transitions_IsDefaultLocked;
        }

        private void Transitions_Button_Default_OnClick(object sender, RoutedEventArgs e)
        {
            // The lock flips before the event check, so the button relocks even when the reset is
            // skipped.
            Transitions_DefaultLockChange();

            // ignore settings modifyed when initializing UI
            if (Transitions_ProcessEvents == false)
                return;

            // update 
            if (Connection != null)
            {
                Transitions_ProcessEvents = false;
                Connection.TransitionsSetDefaut();
                Transitions_ProcessEvents = true;
            }
        }

        #endregion
    }
}
