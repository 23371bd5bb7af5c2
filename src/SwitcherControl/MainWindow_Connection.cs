/*
 * Manages the main window's link to the switcher: it connects to the entered IP address, reacts to
 * the connection's state, settings, memory-operation, LED, handle and remote-button events, and
 * tears everything down again. Connection and device-search events arrive off the UI thread, so
 * each handler queues its work on the Dispatcher before it touches controls or refreshes tabs.
 * Once a connection succeeds, the source lists are rebuilt, a background thread starts polling UDP
 * port 9020 for audio meter levels, and every tab is refreshed. Disconnecting releases held panel
 * buttons, stops the connection and joins that thread. The window chrome handlers, close handling
 * and a device search that can rewrite the switcher's two network configurations also live here.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using nsTextValuePair;
using SwitcherControl.Properties;

namespace SwitcherControl {
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window {
		/// <summary>
		/// Rebuilds every source list the tabs bind to from fixed entries, and does nothing while
		/// there is no connection; it runs on each successful connect.
		/// </summary>
		private void InitializeNumberOfInputs () {
			if (Connection == null) {
				return;
			}


			// Turns off event processing for PiP, audio mixer and source mapping while the lists
			// are cleared and refilled, so handlers guarded by these flags ignore changes while
			// the lists are half built. The flags are set back to true at the end.
			Pip_ProcessEvents = false;
			AudioMixer_ProcessEvents = false;
			SourceMapping_ProcessEvents = false;


			// Values are zero-based: label "1" is value 0, "11" is 10, and the two MP entries are
			// 11 and 12.
			InputsList.Clear ();
			InputsList.Add (new TextValuePair ("1", 0));
			InputsList.Add (new TextValuePair ("2", 1));
			InputsList.Add (new TextValuePair ("3", 2));
			InputsList.Add (new TextValuePair ("4", 3));
			InputsList.Add (new TextValuePair ("5", 4));
			InputsList.Add (new TextValuePair ("6", 5));
			InputsList.Add (new TextValuePair ("7", 6));
			InputsList.Add (new TextValuePair ("8", 7));
			InputsList.Add (new TextValuePair ("9", 8));
			InputsList.Add (new TextValuePair ("10", 9));
			InputsList.Add (new TextValuePair ("11", 10));
			InputsList.Add (new TextValuePair ("MP 1", 11));
			InputsList.Add (new TextValuePair ("MP 2", 12));


			InputsListPiPBackgroundNames.Clear ();
			InputsListPiPBackgroundNames.Add (new TextValuePair ("1", 0));
			InputsListPiPBackgroundNames.Add (new TextValuePair ("2", 1));
			InputsListPiPBackgroundNames.Add (new TextValuePair ("3", 2));
			InputsListPiPBackgroundNames.Add (new TextValuePair ("4", 3));
			InputsListPiPBackgroundNames.Add (new TextValuePair ("5", 4));
			InputsListPiPBackgroundNames.Add (new TextValuePair ("6", 5));
			InputsListPiPBackgroundNames.Add (new TextValuePair ("7", 6));
			InputsListPiPBackgroundNames.Add (new TextValuePair ("8", 7));
			InputsListPiPBackgroundNames.Add (new TextValuePair ("9", 8));
			InputsListPiPBackgroundNames.Add (new TextValuePair ("10", 9));
			InputsListPiPBackgroundNames.Add (new TextValuePair ("11", 10));
			InputsListPiPBackgroundNames.Add (new TextValuePair ("MP 1", 11));
			InputsListPiPBackgroundNames.Add (new TextValuePair ("MP 2", 12));


			// Copies the 13 PiP entries before "REPLAY" is added below, so replay sources get
			// those 13 plus five outputs numbered 13 to 17, while the PiP list ends with REPLAY,
			// also numbered 13. If the REPLAY line moved above this copy, REPLAY would appear in
			// the replay sources too. The same TextValuePair instances end up in both lists.
			InputsListInternalReplaySources.Clear ();
			foreach (TextValuePair value in InputsListPiPBackgroundNames) {
				InputsListInternalReplaySources.Add (value);
			}

			InputsListInternalReplaySources.Add (new TextValuePair ("Program", 13));
			InputsListInternalReplaySources.Add (new TextValuePair ("Clean Feed + CG", 14));
			InputsListInternalReplaySources.Add (new TextValuePair ("Clean Feed", 15));
			InputsListInternalReplaySources.Add (new TextValuePair ("Preview", 16));
			InputsListInternalReplaySources.Add (new TextValuePair ("Multiviewer", 17));

			InputsListPiPBackgroundNames.Add (new TextValuePair ("REPLAY", 13));


			// Numbers its own entries from 0, so its values do not line up with those in the first
			// replay list.
			InputsListInternalReplaySources2.Clear ();
			InputsListInternalReplaySources2.Add (new TextValuePair ("AUX 1", 0));
			InputsListInternalReplaySources2.Add (new TextValuePair ("AUX 2", 1));
			InputsListInternalReplaySources2.Add (new TextValuePair ("AUX 3", 2));
			InputsListInternalReplaySources2.Add (new TextValuePair ("Program", 3));
			InputsListInternalReplaySources2.Add (new TextValuePair ("Clean Feed + CG", 4));
			InputsListInternalReplaySources2.Add (new TextValuePair ("Clean Feed", 5));
			InputsListInternalReplaySources2.Add (new TextValuePair ("Preview", 6));
			InputsListInternalReplaySources2.Add (new TextValuePair ("Multiviewer", 7));


			// Runs after REPLAY is added, so the background items hold 14 entries, values 0 to 13.
			InputsListPiPBackgroundItems.Clear ();
			foreach (TextValuePair value in InputsListPiPBackgroundNames) {
				InputsListPiPBackgroundItems.Add (new ControlItemPiPBackground (value.Text, value.Value));
			}


			InputsListVideoSources.Clear ();
			InputsListVideoSources.Add (new TextValuePair ("IN 1", 0));
			InputsListVideoSources.Add (new TextValuePair ("IN 2", 1));
			InputsListVideoSources.Add (new TextValuePair ("IN 3", 2));
			InputsListVideoSources.Add (new TextValuePair ("IN 4", 3));
			InputsListVideoSources.Add (new TextValuePair ("IN 5", 4));
			InputsListVideoSources.Add (new TextValuePair ("IN 6", 5));
			InputsListVideoSources.Add (new TextValuePair ("IN 7", 6));
			InputsListVideoSources.Add (new TextValuePair ("IN 8", 7));
			InputsListVideoSources.Add (new TextValuePair ("IN 9", 8));
			InputsListVideoSources.Add (new TextValuePair ("IN 10", 9));
			InputsListVideoSources.Add (new TextValuePair ("IN 11", 10));
			InputsListVideoSources.Add (new TextValuePair ("MP 1", 11));
			InputsListVideoSources.Add (new TextValuePair ("MP 2", 12));


			InputsListAudioSources.Clear ();
			InputsListAudioSources.Add (new TextValuePair ("IN 1", 0));
			InputsListAudioSources.Add (new TextValuePair ("IN 2", 1));
			InputsListAudioSources.Add (new TextValuePair ("IN 3", 2));
			InputsListAudioSources.Add (new TextValuePair ("IN 4", 3));
			InputsListAudioSources.Add (new TextValuePair ("IN 5", 4));
			InputsListAudioSources.Add (new TextValuePair ("IN 6", 5));
			InputsListAudioSources.Add (new TextValuePair ("IN 7", 6));
			InputsListAudioSources.Add (new TextValuePair ("IN 8", 7));
			InputsListAudioSources.Add (new TextValuePair ("IN 9", 8));
			InputsListAudioSources.Add (new TextValuePair ("IN 10", 9));
			InputsListAudioSources.Add (new TextValuePair ("IN 11", 10));

			// Copies the 13 video sources, IN 1 to IN 11 plus MP 1 and MP 2.
			InputsListExternalReplaySources.Clear();
			foreach (TextValuePair value in InputsListVideoSources)
			{
				InputsListExternalReplaySources.Add(value);
			}

			// Continues numbering after IN 11 (10), so MP 1 is 11 and SILENCE is 20, giving 21
			// audio entries.
			InputsListAudioSources.Add (new TextValuePair ("MP 1", 11));
			InputsListAudioSources.Add (new TextValuePair ("MP 2", 12));
			InputsListAudioSources.Add (new TextValuePair ("XLR 1 2 STEREO", 13));
			InputsListAudioSources.Add (new TextValuePair ("XLR 1 LEFT", 14));
			InputsListAudioSources.Add (new TextValuePair ("XLR 2 RIGHT", 15));
			InputsListAudioSources.Add (new TextValuePair ("XLR 3 4 STEREO", 16));
			InputsListAudioSources.Add (new TextValuePair ("XLR 3 LEFT", 17));
			InputsListAudioSources.Add (new TextValuePair ("XLR 4 RIGHT", 18));
			InputsListAudioSources.Add (new TextValuePair ("TEST 1KHz", 19));
			InputsListAudioSources.Add (new TextValuePair ("SILENCE", 20));

			// The replay audio list gets all 21 entries, because it is copied only after the MP,
			// XLR, TEST and SILENCE entries are added.
			InputsListAudioSourcesReplay.Clear ();
			foreach (TextValuePair value in InputsListAudioSources) {
				InputsListAudioSourcesReplay.Add (value);
			}


			Pip_ProcessEvents = true;
			AudioMixer_ProcessEvents = true;
			SourceMapping_ProcessEvents = true;
		}

		/// <summary>
		/// Called next to InitializeNumberOfInputs on connect, and has an empty body.
		/// </summary>
		private void InitializeNumberOfOutputs () {
		}

		/// <summary>
		/// An empty string from the IP control means the address is incomplete. In that case focus
		/// moves to the empty part and no connection is attempted.
		/// </summary>
		private void SwitcherConnection_Connect () {
			string connectionIP = ipAddressMain.GetIPAddress();
			if (connectionIP == string.Empty)
			{
				ipAddressMain.FocusOnEmpty();
				return;
			}
			
			// The address is saved before connecting because SecondaryInterface_Start and
			// SecondaryInterface_MainLoop read it from settings rather than from the control.
			Settings.Default.SwitcherIPAddress = connectionIP;
			Settings.Default.Save();
			
			// The state becomes Connecting and WasConnected is cleared before UI_SwitchMainWindow,
			// so the switched view sees the new attempt.
			connectionState = ConnectionState.Connecting;
			WasConnected = false;

			UI_SwitchMainWindow ();

			// All handlers are attached before Start, so events the connection raises once started
			// reach this window.
			Connection = new SwitcherConnection.SwitcherConnection (IPAddress.Parse (connectionIP));
			Connection.ConnectionStateChanged += SwitcherConnection_OnStateChanged;
			Connection.SettingsUpdated += SwitcherConnection_OnSettingsUpdated;
			Connection.LEDStateChanged += SwitcherConnection_OnLEDsChanged;
			Connection.MemoryIOEvent += SwitcherConnection_OnMemoryOperationEvent;
			Connection.HandlePosChanged += SwitcherConnection_OnHandlePosChanged;
			Connection.RemoteButtonPressed += SwitcherConnection_OnRemoteButtonPressed;

			Connection.Start ();
		}

		/// <summary>
		/// Does nothing while there is no connection. Each held panel button with a nonzero release
		/// code has that code sent first, so the switcher is not left with a press active.
		/// </summary>
		private void SwitcherConnection_Disconnect () {
			if (Connection != null) {
				bool releaseCodeSent = false;
				
				foreach (PanelButton button in ControlPanelButtons) {
					if (button.IsHeld && button.ReleaseCode != 0) {
						Connection.SendKeyCode(button.ReleaseCode);
						releaseCodeSent = true;
					}
				}

				if (releaseCodeSent) {
					// Runs only if at least one release code went out, and blocks the calling
					// thread, usually the UI thread, for half a second before the connection is
					// stopped.
					Thread.Sleep(500);
				}

				Connection.Stop ();
				// With Connection null, InitializeNumberOfInputs and the sync button do nothing,
				// and a later connect creates a fresh connection object.
				Connection = null;

				// Joins the polling thread. The loop checks its stop flag once per pass, so this
				// can wait for that pass's sleeps and socket timeouts.
				SecondaryInterface_Stop();
				PTZ_Stop();

				MultiViewer_Stop();
			}
		}

		/// <summary>
		/// Only Connected counts. Connecting and Error both return false, so the exit and
		/// disconnect prompts are skipped in those states.
		/// </summary>
		private bool SwitcherConnection_IsConnected () {
			return (connectionState == ConnectionState.Connected);
		}

		/// <summary>
		/// Runs the state change on the UI thread at Render priority. On success it rebuilds the
		/// lists, starts the UDP thread and PTZ, and then refreshes every tab. On failure it stores
		/// the error and calls SwitcherConnection_Disconnect, so the next attempt through
		/// SwitcherConnection_Connect starts with a fresh object.
		/// </summary>
		private void SwitcherConnection_OnStateChanged (object sender, SwitcherConnection.ConnectionStateChangedEventArgs e) {
			Dispatcher.BeginInvoke (new Action (() => {
				if (e.isConnected) {
					connectionState = ConnectionState.Connected;
				
					WasConnected = true;

					// The lists are rebuilt before the tab refreshes below, so those refreshes see
					// the current entries.
					InitializeNumberOfInputs ();
					InitializeNumberOfOutputs ();

					SecondaryInterface_Start();
					PTZ_Start();

					// The multiviewer is started here only when its tab is the selected one.
					if (TabControlLeftTop.SelectedItem == controlTabMV) {
						MultiViewer_Start();
					}

					Tab_Events_Update ();
					Tab_ControlPanel_Update ();
					Tab_AudioMixer_Update ();
					Tab_SourceMapping_Update ();
					Tab_OutputMatrix_Update ();
					Tab_Pip_Update ();
					Tab_Logo_Update ();
					Tab_Palette_Update ();
					Tab_Transitions_Update ();
					Tab_Media_Update ();
					Tab_OutputSettings_Update ();
					Tab_SourceSettings_Update();
					Tab_MiscSettings_Update();
					Tab_ReplaySettings_Update();
					Tab_MultiViewLabels_Update();
					Tab_SourceStills_Update();
				} else {
					connectionState = ConnectionState.Error;
					// The error is kept in connectionError before UI_SwitchMainWindow runs below.
					connectionError = e.Error;

					SwitcherConnection_Disconnect();
				}

				// Runs in both branches, after connectionState has been set.
				UI_SwitchMainWindow ();

				// The hint points at a button of the main view, so it waits until that is shown.
				if (e.isConnected && !isAddPlaylistHintShown) {
					isAddPlaylistHintShown = true;
					Player_OnWindowContentRendered();
				}
			}), DispatcherPriority.Render);
		}

		/// <summary>
		/// Refreshes the same tabs as a successful connect, except Events, ControlPanel and Media.
		/// </summary>
		private void SwitcherConnection_OnSettingsUpdated (object sender, EventArgs e) {
			Dispatcher.BeginInvoke (new Action (() => {
				Tab_AudioMixer_Update ();
				Tab_SourceMapping_Update ();
				Tab_OutputMatrix_Update ();
				Tab_Pip_Update ();
				Tab_Logo_Update ();
				Tab_Palette_Update ();
				Tab_Transitions_Update ();
				Tab_OutputSettings_Update ();
				Tab_SourceSettings_Update();
				Tab_MiscSettings_Update();
				Tab_ReplaySettings_Update();
				Tab_MultiViewLabels_Update();
				Tab_SourceStills_Update();
			}), DispatcherPriority.Render);
		}

		private void SwitcherConnection_OnRemoteButtonPressed (object sender, SwitcherConnection.RemoteButtonEventArgs e) {
			// Queued at the default Dispatcher priority rather than Render.
			Dispatcher.BeginInvoke (new Action (() => Remote_ButtonPressed (e.Action)));
		}

		/// <summary>
		/// Media uploads and downloads pass every progress event to the media tab. Labels and
		/// thumbnails react only when finished, whether completed or aborted, and the thumbnail
		/// call receives true only on completion. Other event types are ignored.
		/// </summary>
		private void SwitcherConnection_OnMemoryOperationEvent (object sender, SwitcherConnection.MemoryOperationEventArgs e) {
			Dispatcher.BeginInvoke (new Action (() => {
				switch (e.Type) {
				case SwitcherConnection.MemoryOperationEventArgs.EventType.UploadMedia:
				case SwitcherConnection.MemoryOperationEventArgs.EventType.DownloadMedia:
					TabMedia_MemoryOperationEvent(e);
					break;

				case SwitcherConnection.MemoryOperationEventArgs.EventType.DownloadLabels:
					if ((e.ProgressEvent == SwitcherConnection.MemoryOperationEventArgs.EventType.Completed) || (e.ProgressEvent == SwitcherConnection.MemoryOperationEventArgs.EventType.Aborted)) {
						MultiViewLabels_WriteComplete();
					}
					break;

				case SwitcherConnection.MemoryOperationEventArgs.EventType.DownloadMediaThumbnails:
					if ((e.ProgressEvent == SwitcherConnection.MemoryOperationEventArgs.EventType.Completed) || (e.ProgressEvent == SwitcherConnection.MemoryOperationEventArgs.EventType.Aborted)) {
						TabMedia_LoadThumbnails_Complete(e.ProgressEvent == SwitcherConnection.MemoryOperationEventArgs.EventType.Completed);
					}
					break;
				}
			}), DispatcherPriority.Render);
		}

		private void SwitcherConnection_Button_Connect_OnClick(object sender, RoutedEventArgs e) {
			SwitcherConnection_Connect ();
		}

		private void SwitcherConnection_Checkbox_Auto_OnClick (object sender, RoutedEventArgs e) {
			// Only an explicit check counts; null and false both store false.
			// Window_OnContentRendered reads the checkbox at startup to decide whether to connect.
			Settings.Default.AutoConnect = (ConnectCheckboxAuto.IsChecked == true);
			Settings.Default.Save();
		}

		private void Playout_Button_Sync_OnClick (object sender, RoutedEventArgs e) {
			// Does nothing while there is no connection.
			if (Connection != null) {
				Connection.SyncTime ();
			}
		}

		private void Playout_Button_Settings_Click (object sender, RoutedEventArgs e) {
			Player_OnChangeSettings ();
		}

		/// <summary>
		/// Only sets the flag that SecondaryInterface_MainLoop checks each pass; it does not wait
		/// for the thread.
		/// </summary>
		private void SecondaryInterface_RequestStop () {
			SecondaryInterface_ShouldStop = true;
		}

		/// <summary>
		/// Runs on the background thread. It reads the address once at start, so a later change in
		/// settings is picked up only when the thread restarts. Each pass opens a UDP socket if
		/// needed, sends the query when due, waits briefly for a reply, and marks the query due
		/// again after 5 s. If the address is invalid, no socket is made and each pass sleeps 500
		/// ms until stopped.
		/// </summary>
		private void SecondaryInterface_MainLoop () {
			string switcherIPAddress = Settings.Default.SwitcherIPAddress;

			bool needReconnect = false;
			bool need_request = true;
			UdpClient udpClient = null;

			DateTime lastQueryTime = DateTime.Now;

			// An 18-byte buffer with only its first two bytes set; the send below transmits just
			// the first 7 bytes, the rest zero.
			byte[] queryPacket = new byte[18];
			queryPacket[0] = 0x00;
			queryPacket[1] = 0x02;

			while (!SecondaryInterface_ShouldStop) {
				if (udpClient == null) {
					// After a failure, this pass sleeps 1 s instead of reopening, and the
					// following pass tries again.
					if (needReconnect) {
						needReconnect = false;
						Thread.Sleep(1000);

					} else {
						try {
							if (nsIPAddressEdit.IPAddressEdit.IsValid(switcherIPAddress)) {
								udpClient = new UdpClient();
								udpClient.Connect(IPAddress.Parse(switcherIPAddress), 9020);
								// Short timeouts keep each pass brief, so the stop flag is seen
								// soon.
								udpClient.Client.ReceiveTimeout = 50;
								udpClient.Client.SendTimeout = 10;
							}
						} catch {
							if (udpClient != null) {
								udpClient.Close();
								udpClient = null;
							}

							needReconnect = true;
						}
					}
				}

				if (udpClient != null) {
					// The query goes out once, then again only after the 5-second check at the
					// bottom sets need_request.
					if (need_request) {
						try {
							udpClient.Send(queryPacket, 7);
							lastQueryTime = DateTime.Now;

							need_request = false;
						} catch {
							udpClient.Close();
							udpClient = null;

							needReconnect = true;
						}
					}
				}

				if (udpClient != null) {
					try {
						IPEndPoint from = null;

						// Socket.Poll waits 50 microseconds. When nothing is readable, the else
						// branch sleeps 50 ms instead.
						if (udpClient.Client.Poll(50, SelectMode.SelectRead)) {
							byte[] result = udpClient.Receive(ref from);

							// Packets shorter than 4 bytes are dropped. The first two bytes are
							// read as a big-endian 16-bit command.
							if (result.Length >= 4) {
								BinaryReader readerBuffer = new BinaryReader(new MemoryStream(result));

								int cmd = IPAddress.NetworkToHostOrder(readerBuffer.ReadInt16());

								// Command 3 is read as 15 groups of 4 bytes after the 2-byte
								// command, so 62 bytes in all. A shorter packet makes ReadByte
								// throw, the empty catch swallows it, and any groups already
								// handled keep their updates.
								if (cmd == 0x0003) {
									for (int i = 0; i < 15; i++) {
										bool need_update = false;

										for (int j = 0; j < 4; j++) {
											byte value = readerBuffer.ReadByte();

											// AudioIndicatorLevels is flat with index i * 4 + j;
											// for example, group 2 byte 3 is index 11. Only groups
											// where some byte changed are sent to the UI.
											if (AudioIndicatorLevels[i * 4 + j] != value) {
												AudioIndicatorLevels[i * 4 + j] = value;

												need_update = true;
											}
										}

										if (need_update) {
											// The values are copied into locals so the queued
											// delegate keeps this group's values even if the next
											// packet overwrites the shared array first. Within a
											// group the order is right peak, left peak, right
											// current, left current, and the call passes them as
											// left current, left peak, right current, right peak.
											int audioInIndex = i;
											int audioInRightPeak = AudioIndicatorLevels[i * 4 + 0];
											int audioInLeftPeak = AudioIndicatorLevels[i * 4 + 1];
											int audioInRightCur = AudioIndicatorLevels[i * 4 + 2];
											int audioInLeftCur = AudioIndicatorLevels[i * 4 + 3];

											Dispatcher.BeginInvoke((Action) delegate {
												AudioMixer_UpdateIndicatorByIndex(audioInIndex, audioInLeftCur, audioInLeftPeak, audioInRightCur, audioInRightPeak);
											});
										}
									}
								}
							}
						} else {
							Thread.Sleep(50);
						}
					} catch {
					}
				} else {
					// Without a socket the loop sleeps 500 ms per pass.
					Thread.Sleep(500);
				}

				if (udpClient != null) {
					if (!need_request) {
						// For example, a query sent at 0 s is due again from 5 s, and the next
						// pass resends it. Replies do not reset the timer.
						if ((DateTime.Now - lastQueryTime).TotalSeconds >= 5) {
							need_request = true;
						}
					}
				}
			}

			// Closes the socket when the loop ends, so Join in SecondaryInterface_Stop returns
			// with no socket left open.
			if (udpClient != null) {
				udpClient.Close();
				udpClient = null;
			}
		}

		/// <summary>
		/// The stop flag is cleared first so an earlier stop request does not end the new thread at
		/// once. No thread starts when no address is saved. A background thread does not keep the
		/// process alive.
		/// </summary>
		private void SecondaryInterface_Start () {
			SecondaryInterface_ShouldStop = false;

			if (string.IsNullOrEmpty(Settings.Default.SwitcherIPAddress)) {
				return;
			}

			SecondaryInterface_Thread = new Thread(SecondaryInterface_MainLoop);
			SecondaryInterface_Thread.IsBackground = true;
			SecondaryInterface_Thread.Name = "Switcher Interface";
			SecondaryInterface_Thread.Start();
		}

		/// <summary>
		/// Blocks until the loop exits, then drops the reference so a later
		/// SecondaryInterface_Start creates a new thread.
		/// </summary>
		private void SecondaryInterface_Stop () {
			if (SecondaryInterface_Thread != null) {
				SecondaryInterface_RequestStop ();
				SecondaryInterface_Thread.Join ();
				SecondaryInterface_Thread = null;
			}
		}

		/// <summary>
		/// Toggles the shared blink state once per tick and pushes that same state to every panel
		/// button, so they all blink in step.
		/// </summary>
		private void Window_OnTimerElapsed (object sender, EventArgs e) {
			Player_CurrentTimeChanged ();

			PanelButton.ChangeGlobalBlinkingState ();

			foreach (PanelButton button in ControlPanelButtons) {
				button.UpdateBlinkingState (PanelButton.GlobalBlinkingState);
			}
		}


		private void WindowTitle_Button_Close_OnMouseLeftButtonDown (object sender, MouseButtonEventArgs e) {
			Close ();
		}

		private void WindowTitle_Button_Minimize_OnMouseLeftButtonDown (object sender, MouseButtonEventArgs e) {
			WindowState = WindowState.Minimized;
		}

		private void WindowTitle_Button_Restore_OnMouseLeftButtonDown (object sender, MouseButtonEventArgs e) {
			if (WindowState == WindowState.Maximized) {
				WindowState = WindowState.Normal;
				SizeMovePanel.Cursor = Cursors.SizeAll;
			} else {
				// MaxHeight is capped to the primary screen's maximized height before maximizing.
				// The move cursor is shown only in the normal state.
				MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;

				WindowState = WindowState.Maximized;
				SizeMovePanel.Cursor = null;
			}
		}

		private void WindowTitle_OnMouseLeftButtonDown (object sender, MouseButtonEventArgs e) {
			DragMove ();
		}

		private void Window_Hyperlink_OnMouseLeftButtonDown (object sender, MouseButtonEventArgs e) {
			Process.Start ("http://www.vendor.example");
		}

		/// <summary>
		/// Asks for confirmation only while connected.
		/// </summary>
		private void WindowTitle_Button_Disconnect_OnMouseLeftButtonDown (object sender, MouseButtonEventArgs e) {
			if (!SwitcherConnection_IsConnected()) {
				return;
			}

			if (AskCloseWindow.Show (this, Properties.Resources.Form_AskDisconnect)) {
				SwitcherConnection_Disconnect ();
			}
		}

		private void Window_OnLoaded (object sender, RoutedEventArgs e) {
			// Appends the build date as yyyyMMdd to the title.
			controlWindowTitle.Text += " v." + ApplicationInformation.CompileDate.ToString("yyyyMMdd");

			Tab_Media_Loaded();
		}

		/// <summary>
		/// Auto connect waits until the content is rendered, so the connect path's UI changes apply
		/// to a shown window.
		/// </summary>
		private void Window_OnContentRendered (object sender, EventArgs e) {
			if (ConnectCheckboxAuto.IsChecked == true) {
				SwitcherConnection_Connect ();
			}
		}

		/// <summary>
		/// Asks only while connected; cancelling keeps the window open and skips saving tab
		/// positions and single-clip mode.
		/// </summary>
		private void Window_OnClosing (object sender, CancelEventArgs e) {
			if (SwitcherConnection_IsConnected()) {
				if (!AskCloseWindow.Show (this, Properties.Resources.Form_AskExit)) {
					e.Cancel = true;
					return;
				}
			}

			Settings.Default.SelectedTabLeftTop = TabControlLeftTop.SelectedIndex;
			Settings.Default.SelectedTabRigthTop = TabControlRightTop.SelectedIndex;
			Settings.Default.SelectedTabRigthBottom = TabControlRightBottom.SelectedIndex;
			Settings.Default.SingleClipMode = isSingleClipMode;
			Settings.Default.Save ();

			Player_OnWindowClosing ();
		}

		/// <summary>
		/// Disconnect also stops the UDP thread, PTZ and multiviewer; the device search object is
		/// stopped last.
		/// </summary>
		private void Window_OnClosed (object sender, EventArgs e) {
			SwitcherConnection_Disconnect ();
			Player_OnWindowClosed ();

			Tab_MultiViewer_Done();

			if (SwitcherDeviceIPConfig != null) {
				SwitcherDeviceIPConfig.Stop();
				SwitcherDeviceIPConfig = null;
			}
		}


		private void TabControl_RightBottom_OnSelectionChanged (object sender, SelectionChangedEventArgs e) {
			// SelectionChanged bubbles up from selectors inside the tabs, and this check keeps
			// only real tab switches. Each switch locks the settings again.
			if (e.OriginalSource != TabControlRightBottom) {
				return;
			}

			Settings_IsLocked = true;
			Settings_LockUpdate ();
			MiscSettings_FactorySettingsLock ();
		}

		private void Window_OnLocationChanged (object sender, EventArgs e) {
			// Snaps to the screen edge within 7 pixels: Left 5 becomes 0, while Left 8 stays.
			if ((Left > -8) && (Left < 8)) {
				Left = 0;
			}
			if ((Top > -8) && (Top < 8)) {
				Top = 0;
			}
		}

		private void DeviceIPConfig_Button_Search_OnClick (object sender, RoutedEventArgs e) {
			// The search object is created once and reused, so the handlers are attached only once
			// and repeated searches do not duplicate them.
			if (SwitcherDeviceIPConfig == null) {
				SwitcherDeviceIPConfig = new DeviceIPConfig(2, 16);
				SwitcherDeviceIPConfig.Found += DeviceIPConfig_OnFound;
				SwitcherDeviceIPConfig.NotFound += DeviceIPConfig_OnNotFound;
			}

			GroupConnecting.Visibility = Visibility.Visible;
			GroupConnect.Visibility = Visibility.Collapsed;

			ControlButtonSetIPConfigConfigure.Visibility = Visibility.Collapsed;
			ControlTextBlockIPConfigConfigure.Visibility = Visibility.Collapsed;

			GroupSetIPConfig.Visibility = Visibility.Collapsed;

			// Resets the font size because the off-network message shrinks it to 14.
			ControlConnectMessage.FontSize = 18;
			ControlConnectMessageExtra.Visibility = Visibility.Collapsed;

			SwitcherDeviceIPConfig.Search();
		}

		/// <summary>
		/// Stores the found device, makes its address the main address and saves it. Then it checks
		/// whether the device sits on the host's network and shows either the configure button or
		/// the edit group with a warning.
		/// </summary>
		private void DeviceIPConfig_OnFound (object sender, DeviceIPConfig.DeviceFoundEventArgs e) {
			Dispatcher.BeginInvoke((Action) delegate {
				SwitcherFoundDevice = e;

				ipAddressMain.SetIPAddress(SwitcherFoundDevice.Device.address);

				Settings.Default.SwitcherIPAddress = ipAddressMain.GetIPAddress();
				Settings.Default.Save();

				// Address bytes are read as integers in machine byte order. Both sides are read
				// the same way, so ANDing with the host mask and comparing works regardless of
				// endianness.
				uint dev1_addr_u = BitConverter.ToUInt32(SwitcherFoundDevice.Device.address, 0);
				uint host_addr_u = BitConverter.ToUInt32(e.LocalAddress.Address.GetAddressBytes(), 0);
				uint host_mask_u = BitConverter.ToUInt32(e.LocalAddress.IPv4Mask.GetAddressBytes(), 0);

				ipAddressChangeIPAddress1.SetIPAddress(SwitcherFoundDevice.Device.address);
				ipAddressChangeMask1.SetIPAddress(SwitcherFoundDevice.Device.mask);
				ipAddressChangeGateway1.SetIPAddress(SwitcherFoundDevice.Device.gateway);
				ipAddressChangeIPAddress2.SetIPAddress(SwitcherFoundDevice.Device.address2);
				ipAddressChangeMask2.SetIPAddress(SwitcherFoundDevice.Device.mask2);
				ipAddressChangeGateway2.SetIPAddress(SwitcherFoundDevice.Device.gateway2);

				if ((dev1_addr_u & host_mask_u) == (host_addr_u & host_mask_u)) {
					ControlConnectMessage.Text = "Switcher found!";
					ControlConnectMessage.Foreground = System.Windows.Media.Brushes.LimeGreen;
					ControlConnectMessage.Visibility = Visibility.Visible;

					ControlButtonSetIPConfigConfigure.Visibility = Visibility.Visible;
				} else {
					ControlConnectMessage.Foreground = System.Windows.Media.Brushes.Yellow;

					// Shows host bytes where the mask byte is nonzero and "xxx" elsewhere; a mask
					// with three nonzero bytes gives three numbers followed by xxx.
					string networkString = string.Empty;
					for (int i = 0; i < 4; i++) {
						if (networkString.Length > 0) {
							networkString += ".";
						}

						if (e.LocalAddress.IPv4Mask.GetAddressBytes()[i] != 0) {
							networkString += e.LocalAddress.Address.GetAddressBytes()[i].ToString();
						} else {
							networkString += "xxx";
						}
					}

					ControlConnectMessage.Text = "Switcher IP address doesn't belong to local network " + networkString + " ! Please change it.";
					ControlConnectMessage.FontSize = 14;
					ControlConnectMessage.Visibility = Visibility.Visible;

					ControlButtonSetIPConfigConfigure.Visibility = Visibility.Collapsed;
					ControlTextBlockIPConfigConfigure.Visibility = Visibility.Visible;
					GroupSetIPConfig.Visibility = Visibility.Visible;
				}

				GroupConnecting.Visibility = Visibility.Collapsed;
				GroupConnect.Visibility = Visibility.Visible;
			}, DispatcherPriority.Render);
		}

		/// <summary>
		/// Marks the search as failed and restores the connect group.
		/// </summary>
		private void DeviceIPConfig_OnNotFound (object sender, EventArgs e) {
			Dispatcher.BeginInvoke((Action) delegate {
				ControlConnectMessage.Foreground = System.Windows.Media.Brushes.Red;
				ControlConnectMessage.Text = "Switcher not found!";
				ControlConnectMessage.Visibility = Visibility.Visible;

				GroupConnecting.Visibility = Visibility.Collapsed;
				GroupConnect.Visibility = Visibility.Visible;
			}, DispatcherPriority.Render);
		}

		/// <summary>
		/// All six fields must be complete; otherwise a red message is shown and nothing changes.
		/// Each field is compared with the found device's value, and only the fields that differ
		/// are overwritten. SwitcherFoundDevice must already have been set by
		/// DeviceIPConfig_OnFound.
		/// </summary>
		private void DeviceIPConfig_Button_Configure_Save_OnClick(object sender, RoutedEventArgs e) {
			string ip1_addr = ipAddressChangeIPAddress1.GetIPAddress();
			string ip1_mask = ipAddressChangeMask1.GetIPAddress();
			string ip1_gw = ipAddressChangeGateway1.GetIPAddress();
			string ip2_addr = ipAddressChangeIPAddress2.GetIPAddress();
			string ip2_mask = ipAddressChangeMask2.GetIPAddress();
			string ip2_gw = ipAddressChangeGateway2.GetIPAddress();

			ControlConnectMessage.FontSize = 18;

			if (ip1_addr.Length == 0 || ip1_mask.Length == 0 || ip1_gw.Length == 0 || ip2_addr.Length == 0 || ip2_mask.Length == 0 || ip2_gw.Length == 0) {
				ControlConnectMessage.Foreground = System.Windows.Media.Brushes.Red;
				ControlConnectMessage.Text = "Invalid settings!";
				ControlConnectMessage.Visibility = Visibility.Visible;

				return;
			}

			bool need_save = false;

			if (!DeviceIPConfig.IsAddressEqual(SwitcherFoundDevice.Device.address,  ip1_addr)) {
				SwitcherFoundDevice.Device.address = IPAddress.Parse(ip1_addr).GetAddressBytes();
				need_save = true;
			}
			if (!DeviceIPConfig.IsAddressEqual(SwitcherFoundDevice.Device.mask,     ip1_mask)) {
				SwitcherFoundDevice.Device.mask = IPAddress.Parse(ip1_mask).GetAddressBytes();
				need_save = true;
			}
			if (!DeviceIPConfig.IsAddressEqual(SwitcherFoundDevice.Device.gateway,  ip1_gw)) {
				SwitcherFoundDevice.Device.gateway = IPAddress.Parse(ip1_gw).GetAddressBytes();
				need_save = true;
			}
			if (!DeviceIPConfig.IsAddressEqual(SwitcherFoundDevice.Device.address2, ip2_addr)) {
				SwitcherFoundDevice.Device.address2 = IPAddress.Parse(ip2_addr).GetAddressBytes();
				need_save = true;
			}
			if (!DeviceIPConfig.IsAddressEqual(SwitcherFoundDevice.Device.mask2,    ip2_mask)) {
				SwitcherFoundDevice.Device.mask2 = IPAddress.Parse(ip2_mask).GetAddressBytes();
				need_save = true;
			}
			if (!DeviceIPConfig.IsAddressEqual(SwitcherFoundDevice.Device.gateway2, ip2_gw)) {
				SwitcherFoundDevice.Device.gateway2 = IPAddress.Parse(ip2_gw).GetAddressBytes();
				need_save = true;
			}

			// The main address field is updated even when nothing changed.
			ipAddressMain.SetIPAddress(SwitcherFoundDevice.Device.address);

			ControlButtonSetIPConfigConfigure.Visibility = Visibility.Visible;
			ControlTextBlockIPConfigConfigure.Visibility = Visibility.Collapsed;

			GroupSetIPConfig.Visibility = Visibility.Collapsed;

			if (need_save) {
				// Sent only when at least one field differs; the first address is then saved as
				// the switcher address.
				DeviceIPConfig.ChangeSettings(SwitcherFoundDevice.Device, SwitcherFoundDevice.LocalAddress);

				ControlConnectMessage.Foreground = System.Windows.Media.Brushes.LimeGreen;
				ControlConnectMessage.Text = "Settings changed!";
				ControlConnectMessage.Visibility = Visibility.Visible;

				Settings.Default.SwitcherIPAddress = ip1_addr;
				Settings.Default.Save();
			} else {
				ControlConnectMessage.Visibility = Visibility.Collapsed;
			}
		}
	}
}
