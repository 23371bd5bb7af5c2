/*
 * Turns joystick, slider, button and combo-box input into VISCA command packets sent over UDP to
 * one camera. Start connects a UdpClient to port 1259 of the given IP address and keeps a receive
 * loop running that reads and throws away each reply; Stop closes the client, which ends that
 * loop. Every command method builds its packet in the shared sendBuf and sendLen:
 * VISCA_packet_init reserves byte 0, VISCA_packet_append adds payload bytes, and VISCA_packet_send
 * fills in the header, appends 0xFF and sends. Because all commands share one buffer, each one
 * must reach its send before the next begins.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Net.Sockets;
using System.Windows.Threading;
using System.Xml.Serialization;
using nsJoystickControl;
using nsHorizontalThumbControl;
using System.Collections.ObjectModel;
using nsTextValuePair;

namespace nsPTZControl
{
	/// <summary>
	/// Interaction logic for PTZControl.xaml
	/// </summary>
	public partial class PTZControl : UserControl
	{
		/// <summary>
		/// Combo-box items whose Value is sent as the mode byte; the leading blank item with Value
		/// -1 is the one the selection handlers skip, so choosing it sends nothing.
		/// </summary>
		ObservableCollection<TextValuePair> valuesListWhiteBalance = new ObservableCollection<TextValuePair>();
		ObservableCollection<TextValuePair> valuesListExposure = new ObservableCollection<TextValuePair>();

		public PTZControl()
		{
			InitializeComponent();

			// The joystick distance becomes the Speed of VISCA_pantilt, so this limit bounds the
			// speed formula there; distance 10 at angle 0 gives a pan speed byte of 24.
			joystickPanZoom.DistanceLimit = 10;
			joystickPanZoom.DistanceStep = 1;
			joystickPanZoom.AngleStep = 15;

			// Thumb distance is passed on as the zoom and focus speed; a distance of 7 becomes
			// byte 0x26 when _IsSpeedSupported is true.
			thumbZoom.DistanceLimit = 7;
			thumbZoom.DistanceStep = 1;
			
			thumbFocus.DistanceLimit = 7;
			thumbFocus.DistanceStep = 1;

			// The same Delay of 60000 goes to reset, home, auto-focus and every Default button,
			// but not to any Plus or Minus button.
			buttonReset.Delay = 60000;
			buttonHome.Delay = 60000;
			buttonFocusAuto.Delay = 60000;
			buttonGainDefault.Delay = 60000;
			buttonBrightnessDefault.Delay = 60000;
			buttonShutterDefault.Delay = 60000;
			buttonIrisDefault.Delay = 60000;
			buttonApertureDefault.Delay = 60000;
			buttonRGainDefault.Delay = 60000;
			buttonBGainDefault.Delay = 60000;

			valuesListWhiteBalance.Add(new TextValuePair("", -1));
			valuesListWhiteBalance.Add(new TextValuePair("Auto", 0));
			valuesListWhiteBalance.Add(new TextValuePair("Indoor", 1));
			valuesListWhiteBalance.Add(new TextValuePair("Outdoor", 2));
			valuesListWhiteBalance.Add(new TextValuePair("One Push", 3));
			valuesListWhiteBalance.Add(new TextValuePair("ATW", 4));
			valuesListWhiteBalance.Add(new TextValuePair("Manual", 5));
			
			// DisplayMemberPath shows Text while SelectedValuePath makes SelectedValue return
			// Value, which the SelectionChanged handler reads.
			comboWhiteBallance.ItemsSource = valuesListWhiteBalance;
			comboWhiteBallance.DisplayMemberPath = "Text";
			comboWhiteBallance.SelectedValuePath = "Value";

			valuesListExposure.Add(new TextValuePair("", -1));
			valuesListExposure.Add(new TextValuePair("Auto", 0));
			// The exposure values are not consecutive; each is cast to a byte by VISCA_Exposure,
			// so Shutter sends 0x0A after the 0x39 item byte.
			valuesListExposure.Add(new TextValuePair("Manual", 3));
			valuesListExposure.Add(new TextValuePair("Shutter", 10));
			valuesListExposure.Add(new TextValuePair("Iris", 11));
			valuesListExposure.Add(new TextValuePair("Bright", 13));

			comboExposure.ItemsSource = valuesListExposure;
			comboExposure.DisplayMemberPath = "Text";
			comboExposure.SelectedValuePath = "Value";
		}                                                        

		/// <summary>
		/// Guards Start and Stop: a second Start does nothing, and Stop before a successful Start
		/// does nothing.
		/// </summary>
		private bool _IsStarted;
		private UdpClient udpClient;
		/// <summary>
		/// Camera address put into the header of every packet the handlers send; with the default 1
		/// the header is 0x81.
		/// </summary>
		private int VISCA_Address = 1;
		/// <summary>
		/// Byte 0 holds the header; the longest packet built here, a pan-tilt move, uses 9 of the
		/// 16 bytes.
		/// </summary>
		private byte[] sendBuf = new byte[16];
		private int sendLen;
		/// <summary>
		/// When false, zoom and focus send the fixed bytes 0x02 or 0x03 instead of speed-coded
		/// ones.
		/// </summary>
		private bool _IsSpeedSupported;

		public void Start(string ipAddress, int viscaAddress)
		{
			if (_IsStarted)
				return;

			VISCA_Address = viscaAddress;

			sendLen = 0;

			try
			{
				udpClient = new UdpClient();
				// Connect fixes the default remote end point, which is why VISCA_packet_send can
				// call Send without an address.
				udpClient.Connect(IPAddress.Parse(ipAddress), 1259);
				udpClient.BeginReceive(new AsyncCallback(UdpClient_ReceiveCallback), udpClient);

				// Set only after the socket is connected and listening, so a failed Parse or
				// Connect leaves the control stopped and Start can be called again.
				_IsStarted = true;
			}
			catch
			{
				// The socket made for this try is closed, so a retry does not leave it open.
				if (udpClient != null)
				{
					udpClient.Close();
					udpClient = null;
				}
			}
		}

		public void Stop()
		{
			if (!_IsStarted)
				return;

			try
			{
				// Closing the socket completes the pending receive, and since udpClient is then
				// null the callback does not start another one.
				udpClient.Close();
				udpClient = null;
			}
			catch
			{
			}

			// Cleared even if Close threw, so a later Start is not blocked.
			_IsStarted = false;
		}

		private void UdpClient_ReceiveCallback(IAsyncResult result)
		{
			try
			{
				// Runs on a thread-pool thread; the datagram read here is discarded.
				if (udpClient != null) 
				{
					IPEndPoint ipEndPoint = null;
					udpClient.EndReceive(result, ref ipEndPoint);
				}
			}
			catch (Exception)
			{
			}

			try
			{
				// Re-arms the receive so the next reply is read; this stops once Stop has set
				// udpClient to null.
				if (udpClient != null)
					udpClient.BeginReceive(new AsyncCallback(UdpClient_ReceiveCallback), udpClient);
			}
			catch (Exception)
			{
			}
		}

		private void VISCA_packet_init()
		{
			// Starts at 1 so index 0 stays free for the header that VISCA_packet_send writes last.
			sendLen = 1;
		}

		private void VISCA_packet_append(byte data)
		{
			// Writes at sendLen and then advances it, so sendLen is always the count of bytes
			// filled so far.
			sendBuf[sendLen++] = data;
		}

		private void VISCA_packet_send(int address)
		{
			// The header is 0x80 ORed with the address: address 1 gives 0x81 and 0x8 gives 0x88.
			sendBuf[0] = (byte)(0x80 | address);
			
			// Every packet ends with 0xFF, so sendLen now counts header, payload and terminator.
			VISCA_packet_append(0xFF);

			try
			{
				// Errors are swallowed, including the one raised when Start has not succeeded and
				// udpClient is null, so the packet is just dropped.
				udpClient.Send(sendBuf, sendLen);
			}
			catch
			{
			}
		}

		/// <summary>
		/// 設定IP控制地址
		/// </summary>
		private void VISCA_set_address()
		{
			// Sent to address 0x8, so the bytes are 88 30 01 FF whatever VISCA_Address is.
			VISCA_packet_init();
			VISCA_packet_append(0x30);
			VISCA_packet_append(0x01);
			VISCA_packet_send(0x8);
		}

		/// <summary>
		/// 清除控制命令緩衝區
		/// </summary>
		private void VISCA_clear()
		{
			// Also sent with header 0x88; the bytes are 88 01 00 01 FF.
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x00);
			VISCA_packet_append(0x01);
			VISCA_packet_send(0x8);
		}

		/// <summary>
		/// These two flags remember which axes the previous joystick move drove, so the handler can
		/// tell when an axis goes idle.
		/// </summary>
		bool _lastPanActive;
		bool _lastTiltActive;

		/// <summary>
		/// Going by the direction bytes in VISCA_pantilt, 0 degrees is right, 90 down, 180 left and
		/// 270 up; pan is off only at 90 and 270.
		/// </summary>
		private bool IsPanActive(int Angle)
		{
			return (Angle != 90) && (Angle != 270);
		}

		/// <summary>
		/// Left for angles strictly between 90 and 270, such as 135; 0 and angles above 270 count
		/// as right.
		/// </summary>
		private bool IsPanLeft(int Angle)
		{
			return (Angle > 90) && (Angle < 270);
		}

		/// <summary>
		/// Tilt is off only at 0 and 180, the purely horizontal directions.
		/// </summary>
		private bool IsTiltActive(int Angle)
		{
			return (Angle != 0) && (Angle != 180);
		}

		/// <summary>
		/// Down for angles strictly between 0 and 180; angles above 180 count as up.
		/// </summary>
		private bool IsTiltDown(int Angle)
		{
			return (Angle > 0) && (Angle < 180);
		}

		/// <summary>
		/// 雲臺的上下左右繞動
		/// </summary>
		private void VISCA_pantilt(int Address, int Angle, int Speed)
		{
			// Payload is 01 06 01, then pan speed, tilt speed, pan direction and tilt direction,
			// giving 9 bytes in all with header and terminator.
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x06);
			VISCA_packet_append(0x01);

			// Speed 0 builds a stop for both axes, 03 03, with both speed bytes at 1; the angle is
			// ignored.
			if (Speed == 0)
			{
				VISCA_packet_append(0x01);
				VISCA_packet_append(0x01);
				VISCA_packet_append(0x03);
				VISCA_packet_append(0x03);
			}
			else
			{
				byte ctrSpeedX;
				byte ctrSpeedY;

				// Each speed is 1 + round(2.3 * Speed * |cos| or |sin|): Speed 10 at angle 0 gives
				// pan 24 and tilt 1, and at angle 45 gives 1 + round(16.26) = 17 for both;
				// Math.Round sends halves to the even neighbour.
				ctrSpeedX = Convert.ToByte(1 + System.Math.Round(23 * Speed * System.Math.Abs(System.Math.Cos(Angle * System.Math.PI / 180)) / 10));
				ctrSpeedY = Convert.ToByte(1 + System.Math.Round(23 * Speed * System.Math.Abs(System.Math.Sin(Angle * System.Math.PI / 180)) / 10));
				
				VISCA_packet_append(ctrSpeedX); //PanSpeed
				VISCA_packet_append(ctrSpeedY); //TiltSpeed

				// Pan byte is 01 left, 02 right, 03 stop, and tilt is 01 up, 02 down, 03 stop;
				// angle 135 gives pan 01 and tilt 02.
				if (!(IsPanActive(Angle)))
				{
					//停止
					VISCA_packet_append(0x03);
				}
				else if (IsPanLeft(Angle))
				{
					//左移
					VISCA_packet_append(0x01);
				}
				else
				{
					//右移
					VISCA_packet_append(0x02);
				}

				if (!(IsTiltActive(Angle)))
				{
					//停止
					VISCA_packet_append(0x03);
				}
				else if (IsTiltDown(Angle))
				{
					//低頭
					VISCA_packet_append(0x02);
				}
				else
				{
					//抬頭
					VISCA_packet_append(0x01);
				}
			}

			VISCA_packet_send(Address);
		}

		/// <summary>
		/// 雲臺回歸原位
		/// </summary>
		private void VISCA_pantilt_home(int Address)
		{
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x06);
			VISCA_packet_append(0x04);
			VISCA_packet_send(Address);
		}

		/// <summary>
		/// 雲臺重置
		/// </summary>
		private void VISCA_pantilt_reset(int Address)
		{
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x06);
			VISCA_packet_append(0x05);
			VISCA_packet_send(Address);
		}

		private void VISCA_Gain(int Address, int Command)
		{ 
			// Command is reduced to its sign after the item byte: 0 sends 00, any positive value
			// 02, any negative 03; the Brightness, Shutter, Iris, Aperture, RGain and BGain
			// methods below differ only in that item byte.
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x04);
			VISCA_packet_append(0x0C);
			VISCA_packet_append((byte)(Command==0 ? 0x00 : Command>0 ? 0x02 : 0x03));
			VISCA_packet_send(Address);
		}

		private void VISCA_Brightness(int Address, int Command)
		{ 
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x04);
			VISCA_packet_append(0x0D);
			VISCA_packet_append((byte)(Command==0 ? 0x00 : Command>0 ? 0x02 : 0x03));
			VISCA_packet_send(Address);
		}

		private void VISCA_Shutter(int Address, int Command)
		{ 
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x04);
			VISCA_packet_append(0x0A);
			VISCA_packet_append((byte)(Command==0 ? 0x00 : Command>0 ? 0x02 : 0x03));
			VISCA_packet_send(Address);
		}

		private void VISCA_Iris(int Address, int Command)
		{ 
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x04);
			VISCA_packet_append(0x0B);
			VISCA_packet_append((byte)(Command==0 ? 0x00 : Command>0 ? 0x02 : 0x03));
			VISCA_packet_send(Address);
		}

		private void VISCA_Aperture(int Address, int Command)
		{ 
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x04);
			VISCA_packet_append(0x02);
			VISCA_packet_append((byte)(Command==0 ? 0x00 : Command>0 ? 0x02 : 0x03));
			VISCA_packet_send(Address);
		}

		private void VISCA_RGain(int Address, int Command)
		{ 
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x04);
			VISCA_packet_append(0x03);
			VISCA_packet_append((byte)(Command==0 ? 0x00 : Command>0 ? 0x02 : 0x03));
			VISCA_packet_send(Address);
		}

		private void VISCA_BGain(int Address, int Command)
		{ 
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x04);
			VISCA_packet_append(0x04);
			VISCA_packet_append((byte)(Command==0 ? 0x00 : Command>0 ? 0x02 : 0x03));
			VISCA_packet_send(Address);
		}

		private void VISCA_WB(int Address, int Mode)
		{
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x04);
			VISCA_packet_append(0x35);
			// Mode is sent unchanged as the byte value from valuesListWhiteBalance.
			VISCA_packet_append((byte)Mode);
			VISCA_packet_send(Address);

			// Mode 3, the One Push entry, also sends 01 04 10 05 straight after the mode packet;
			// init runs again because the first send has used the buffer.
			if (Mode == 3)
			{ 
				VISCA_packet_init();
				VISCA_packet_append(0x01);
				VISCA_packet_append(0x04);
				VISCA_packet_append(0x10);
				VISCA_packet_append(0x05);
				VISCA_packet_send(Address);
			}
		}

		private void VISCA_Exposure(int Address, int Mode)
		{
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x04);
			VISCA_packet_append(0x39);
			// The combo values 0, 3, 10, 11 and 13 go out as the mode byte unchanged.
			VISCA_packet_append((byte)Mode);
			VISCA_packet_send(Address);
		}

		private void VISCA_Focus_Auto(int Address)
		{ 
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x04);
			VISCA_packet_append(0x38);
			VISCA_packet_append(0x02);
			VISCA_packet_send(Address);
		}

		private void VISCA_zoom(int Address, int Direction, int Speed)
		{
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x04);
			VISCA_packet_append(0x07);

			// The sign of Speed picks the direction: 0 stops with 00, positive sends 02 or 0x2p,
			// negative 03 or 0x3p, where p is the magnitude minus 1.
			if (Speed == 0)
			{
				//停止
				VISCA_packet_append(0);
			}
			else if (Speed > 0)
			{
				if (_IsSpeedSupported)
				{
					// Speed 7 gives 0x20 | 6 = 0x26, and speed 1 gives 0x20.
					VISCA_packet_append((byte)(0x20 | (System.Math.Abs(Speed - 1))));
				}
				else
				{
					VISCA_packet_append(0x02);
				}
			}
			else
			{
				if (_IsSpeedSupported)
				{
					// Speed -3 gives 0x30 | 2 = 0x32.
					VISCA_packet_append((byte)(0x30 | (System.Math.Abs(Speed) - 1)));
				}
				else
				{
					VISCA_packet_append(0x03);
				}
			}
			
			VISCA_packet_send(Address);
		}

		private void VISCA_focus(int Address, int Direction, int Speed)
		{
			VISCA_packet_init();
			VISCA_packet_append(0x01);
			VISCA_packet_append(0x04);
			VISCA_packet_append(0x08);

			// Same byte coding as VISCA_zoom, under the item byte 08 instead of 07.
			if (Speed == 0)
			{
				//停止
				VISCA_packet_append(0);
			}
			else if (Speed > 0)
			{
				if (_IsSpeedSupported)
				{
					VISCA_packet_append((byte)(0x20 | (System.Math.Abs(Speed - 1))));
				}
				else
				{
					VISCA_packet_append(0x02);
				}
			}
			else
			{
				if (_IsSpeedSupported)
				{
					VISCA_packet_append((byte)(0x30 | (System.Math.Abs(Speed) - 1)));
				}
				else
				{
					VISCA_packet_append(0x03);
				}
			}
			
			VISCA_packet_send(Address);
		}

		private void joystickPanZoom_Moved(object sender, JoystickControl.JoystickMoveEventArgs e)
		{
			// Converted to int so the exact comparisons against 0, 90, 180 and 270 see whole
			// degrees.
			int angle = Convert.ToInt32(e.Angle);
			int distance = Convert.ToInt32(e.Distance);

			// Distance 0 means release: the flags are cleared and the call below, with Speed 0,
			// sends the stop packet.
			if (distance == 0)
			{
				_lastPanActive = false;
				_lastTiltActive = false;
			}
			else
			{
				// If an axis that was moving would now be idle, such as pan when going from angle
				// 45 to 90, a separate stop packet goes out before the new move.
				bool needStop = false;
				if (_lastPanActive && !(IsPanActive(angle)))
					needStop = true;
				else if (_lastTiltActive && !(IsTiltActive(angle)))
					needStop = true;

				if (needStop)
					VISCA_pantilt(VISCA_Address, 0, 0);

				_lastPanActive = IsPanActive(angle);
				_lastTiltActive = IsTiltActive(angle);
			}

			// Sent on every move event, including release, with the joystick distance as Speed.
			VISCA_pantilt(VISCA_Address, angle, distance);
		}

		private void thumbZoom_Moved(object sender, HorizontalThumbControl.ThumbMoveEventArgs e)
		{
			int distance = Convert.ToInt32(e.Distance);

			// The zoom byte is built from the Speed argument, so the sign of the distance sets the
			// direction.
			VISCA_zoom(VISCA_Address, distance, distance);
		}

		private void thumbFocus_Moved(object sender, HorizontalThumbControl.ThumbMoveEventArgs e)
		{
			int distance = Convert.ToInt32(e.Distance);

			VISCA_focus(VISCA_Address, distance, distance);
		}

		private void buttonHome_Click(object sender, RoutedEventArgs e)
		{
			VISCA_pantilt_home(VISCA_Address);
		}

		private void buttonReset_Click(object sender, RoutedEventArgs e)
		{
			VISCA_pantilt_reset(VISCA_Address);
		}

		private void buttonFocusAuto_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Focus_Auto(VISCA_Address);
		}

		private void buttonGainMinus_Click(object sender, RoutedEventArgs e)
		{
			// Minus, Plus and Default pass -1, 1 and 0, which the VISCA methods turn into bytes
			// 03, 02 and 00.
			VISCA_Gain(VISCA_Address, -1);
		}

		private void buttonGainPlus_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Gain(VISCA_Address, 1);
		}

		private void buttonGainDefault_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Gain(VISCA_Address, 0);
		}

		private void buttonBrightnessMinus_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Brightness(VISCA_Address, -1);
		}

		private void buttonBrightnessPlus_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Brightness(VISCA_Address, 1);
		}

		private void buttonBrightnessDefault_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Brightness(VISCA_Address, 0);
		}

		private void buttonShutterMinus_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Shutter(VISCA_Address, -1);
		}

		private void buttonShutterPlus_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Shutter(VISCA_Address, 1);
		}

		private void buttonShutterDefault_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Shutter(VISCA_Address, 0);
		}

		private void buttonIrisMinus_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Iris(VISCA_Address, -1);
		}

		private void buttonIrisPlus_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Iris(VISCA_Address, 1);
		}

		private void buttonIrisDefault_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Iris(VISCA_Address, 0);
		}

		private void buttonApertureMinus_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Aperture(VISCA_Address, -1);
		}

		private void buttonAperturePlus_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Aperture(VISCA_Address, 1);
		}

		private void buttonApertureDefault_Click(object sender, RoutedEventArgs e)
		{
			VISCA_Aperture(VISCA_Address, 0);
		}

		private void buttonBGainMinus_Click(object sender, RoutedEventArgs e)
		{
			VISCA_BGain(VISCA_Address, -1);
		}

		private void buttonBGainPlus_Click(object sender, RoutedEventArgs e)
		{
			VISCA_BGain(VISCA_Address, 1);
		}

		private void buttonBGainDefault_Click(object sender, RoutedEventArgs e)
		{
			VISCA_BGain(VISCA_Address, 0);
		}

		private void buttonRGainMinus_Click(object sender, RoutedEventArgs e)
		{
			VISCA_RGain(VISCA_Address, -1);
		}

		private void buttonRGainPlus_Click(object sender, RoutedEventArgs e)
		{
			VISCA_RGain(VISCA_Address, 1);
		}

		private void buttonRGainDefault_Click(object sender, RoutedEventArgs e)
		{
			VISCA_RGain(VISCA_Address, 0);
		}

		private void comboWhiteBallance_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SelectedValue is the chosen pair's Value; the blank item's -1 is skipped so nothing
			// is sent.
			int mode = Convert.ToInt32(comboWhiteBallance.SelectedValue);
			
			if (mode != -1)
			{
				VISCA_WB(VISCA_Address, mode);
			}
		}

		private void comboExposure_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Same rule as white balance: -1 from the blank item sends nothing, and any other
			// value goes straight to VISCA_Exposure.
			int mode = Convert.ToInt32(comboExposure.SelectedValue);
			
			if (mode != -1)
			{
				VISCA_Exposure(VISCA_Address, mode);
			}
		}
	}
}
