/*
 * Receives a video stream over UDP, rebuilds each compressed frame from numbered datagrams, and
 * hands it to a background decoder thread that raises FrameDecoded. The receive callback builds
 * the frame in _recvFrameBuf. At frame end it copies the frame to _compressedFrameBuf and signals
 * the thread. _isBusyDecoding stops a second frame from overwriting that buffer while it is in
 * use. After a successful decode the flag stays set until ReleaseFrame is called, so frames that
 * arrive meanwhile are dropped.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;

namespace nsVideoStreamReceiver
{
    // capture_size
    // 0x01 : 1920x1080
    // 0x02 : 3840x2160

    public class VideoStreamReceiver : IDisposable
    {
        /// <summary>
        /// Carries the frame size chosen from the stream header and the pointer filled by the
        /// decoder; it is raised on the decoder thread.
        /// </summary>
        public class FrameDecodedEventArgs : System.EventArgs
        {
            public readonly int Width;
            public readonly int Height;
            public readonly IntPtr Image;

            public FrameDecodedEventArgs(int width, int height, IntPtr image)
            {
                Width = width; Height = height; Image = image;
            }
        }

        private readonly IPAddress _localAddress;
        private UdpClient _udpReceiver;
        private int _LocalPort;
        /// <summary>
        /// Holds the frame being built; _recvPos is its fill level, and 0 means no frame is in
        /// progress.
        /// </summary>
        private byte[] _recvFrameBuf = new byte[2000000];
        private bool _isInitialized = false;
        private int _recvPos;
        /// <summary>
        /// Next expected 16-bit sequence number; -1 matches no packet, so the first datagram always
        /// restarts assembly.
        /// </summary>
        private int _rxCounter = -1;
        /// <summary>
        /// Payload bytes still owed to the current slice; bytes outside a slice are not copied.
        /// </summary>
        private int _sliceRemainingBytes;

        private Thread _decoderThread;

        private AutoResetEvent _signalStartDecoding = new AutoResetEvent(false);
        private AutoResetEvent _signalStopDecodingThread = new AutoResetEvent(false);
        /// <summary>
        /// Index 0 starts a decode and index 1 ends the thread, which is the order the main loop
        /// checks in the WaitAny result.
        /// </summary>
        private WaitHandle[] _waitHandles = new WaitHandle[2];

        private bool _isBusyDecoding;

        /// <summary>
        /// A separate copy handed to the decoder, so the receiver can keep filling _recvFrameBuf
        /// while a frame decodes.
        /// </summary>
        private byte[] _compressedFrameBuf = new byte[2000000];
        private int _compressedFrameSize;
        private int _imageWidth;
        private int _imageHeight;
        private IntPtr _decodedImagePtr;

        // コンストラクタ
        public VideoStreamReceiver(IPAddress localAddress, int port = 0)
        {
            _localAddress = localAddress;

            _waitHandles[0] = _signalStartDecoding;
            _waitHandles[1] = _signalStopDecodingThread;

            _udpReceiver = new UdpClient();
            // Port 0 lets the system pick a free port, and LocalPort reports the one it picked.
            // The socket is bound before the decoder thread starts, so a failed Bind leaves no
            // thread behind.
            _udpReceiver.Client.Bind(new IPEndPoint(_localAddress, port)); // ポート番号。
            _LocalPort = (_udpReceiver.Client.LocalEndPoint as IPEndPoint).Port;

            _decoderThread = new Thread(this.DecoderThread_MainLoop);
            _decoderThread.IsBackground = true;
            _decoderThread.Name = "decoder";
            _decoderThread.Start();

            // 704 * 1024 = 720,896 bytes. BeginReceive starts the receive loop, which each
            // callback re-arms.
            _udpReceiver.Client.ReceiveBufferSize = 704 * 1024; // 受信バッファサイズ
            _udpReceiver.BeginReceive(new AsyncCallback(UDPReceiver_ReceiveCallback), _udpReceiver);
        }

        // 破棄
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(_decoderThread != null)
                {
                    // Stop is signalled and the thread joined before the events are closed, so
                    // WaitAny never waits on a closed handle.
                    _signalStopDecodingThread.Set();
                    _decoderThread.Join();
                    _decoderThread = null;
                }

                if (_udpReceiver != null)
                {
                    _udpReceiver.Close();
                    _udpReceiver = null;
                }

                _signalStartDecoding.Close();
                _signalStopDecodingThread.Close();
            }
        }

        public int LocalPort
        {
            get { return _LocalPort; }
        }

        private void UDPReceiver_ReceiveCallback(IAsyncResult result)
        {
            try
            {
                IPEndPoint ipe = null;
                // データグラムの受信完了
                byte[] tmpRecvData = _udpReceiver.EndReceive(result, ref ipe);

                if (tmpRecvData.Length >= 4)
                {
                    // Bytes 2-3 hold a big-endian sequence number. A mismatch with the expected
                    // value drops any partial frame, and then the expected value advances, so
                    // 0xFFFF wraps to 0x0000.
                    int tmpRxCounter = tmpRecvData[2] << 8 | tmpRecvData[3];
                    if (_rxCounter != tmpRxCounter)
                    {
                        _recvPos = 0;
                        _rxCounter = tmpRxCounter;
                    }
                    _rxCounter = ((_rxCounter + 1) & 0xffff);

                    if (_recvPos == 0)
                    {
                        _sliceRemainingBytes = 0;
                    }

                    int tmpIdx = 0;
                    // Each flag needs bit 0x01 together with its own bit: 0x80 for frame start,
                    // 0x40 for slice start, 0x20 for frame end and 0x10 for line end. For example,
                    // 0x81 marks a frame start only.
                    bool tmpIsFrameStart = ((tmpRecvData[tmpIdx] & 0x81) == 0x81);
                    bool tmpIsSliceStart = ((tmpRecvData[tmpIdx] & 0x41) == 0x41);
                    bool tmpIsFrameEnd = ((tmpRecvData[tmpIdx] & 0x21) == 0x21);
                    bool tmpIsLineEnd = ((tmpRecvData[tmpIdx] & 0x11) == 0x11);

                    tmpIdx += 4;
                    int tmpRemainingBytes = tmpRecvData.Length - 4;

                    if (_recvPos == 0)
                    {
                        if (tmpIsFrameStart)
                        {
                            if (!_isInitialized)
                            {
                                // Byte 4 of the 32-byte frame header picks the size. The check
                                // repeats on each frame start until a known code is seen, and
                                // after that the size is kept.
                                if (tmpRecvData[tmpIdx + 4] == 0x01)
                                {
                                    _imageWidth = 1920;
                                    _imageHeight = 1080;
                                }
                                else if (tmpRecvData[tmpIdx + 4] == 0x02)
                                {
                                    _imageWidth = 3840;
                                    _imageHeight = 2160;
                                }

                                if (_imageWidth > 0 && _imageHeight > 0)
                                {
                                    _isInitialized = true;
                                }
                            }
                            // The 32-byte frame header goes at the start of the frame and is
                            // consumed from the packet before any slice data.
                            Array.Copy(tmpRecvData, tmpIdx, _recvFrameBuf, 0 , 32);
                            tmpIdx += 32;
                            tmpRemainingBytes -= 32;
                            _recvPos += 32;
                        }
                    }

                    if (_recvPos != 0)
                    {
                        if (tmpIsSliceStart)
                        {
                            // Payload bytes 2-3 give the slice length in 4-byte words, counted
                            // from the slice header itself because tmpIdx is not advanced; 0x0100
                            // gives 1024 bytes.
                            _sliceRemainingBytes = tmpRecvData[tmpIdx + 2] << 8 | tmpRecvData[tmpIdx + 3];
                            _sliceRemainingBytes *= 4;
                        }

                        if (_sliceRemainingBytes > 0)
                        {
                            // A slice may span datagrams, so only what this packet holds is copied
                            // and the rest stays owed. A negative count, or one that would overrun
                            // the 2,000,000-byte buffer, discards the frame.
                            int tmpCopyBytes = Math.Min(tmpRemainingBytes, _sliceRemainingBytes);
                            if (tmpCopyBytes >= 0 && tmpCopyBytes <= _recvFrameBuf.Length - _recvPos)
                            {
                                Array.Copy(tmpRecvData, tmpIdx, _recvFrameBuf, _recvPos, tmpCopyBytes);
                                _sliceRemainingBytes -= tmpCopyBytes;
                                _recvPos += tmpCopyBytes;
                            }
                            else
                            {
                                _sliceRemainingBytes = 0;
                                _recvPos = 0;
                            }
                        }

                        if (tmpIsLineEnd)
                        {
                            _sliceRemainingBytes = 0;
                        }

                        if (tmpIsFrameEnd)
                        {
                            // A frame that ends while the decoder is busy is dropped. Either way,
                            // assembly waits for the next frame start.
                            if(!_isBusyDecoding && _recvPos > 0)
                            {
                                _isBusyDecoding = true;
                                Array.Copy(_recvFrameBuf, _compressedFrameBuf, _recvPos);
                                _compressedFrameSize = _recvPos;
                                _signalStartDecoding.Set();
                            }
                            _recvPos = 0;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as a datagram too short for the header reads, drops the
                // partial frame and resets the sequence state.
                _recvPos = 0;
                _rxCounter = -1;
            }

            try
            {
                // The next receive is requested after every datagram; if it cannot start, the loop
                // ends silently.
                _udpReceiver.BeginReceive(new AsyncCallback(UDPReceiver_ReceiveCallback), _udpReceiver);
            }
            catch (Exception)
            {

            }
        }

        nsDVC1Decoder.DVC1Decoder _decoder = new nsDVC1Decoder.DVC1Decoder();

        private void DecoderThread_MainLoop()
        {
            while(true)
            {
                int index = WaitHandle.WaitAny(_waitHandles);
                if (index != 0)
                {
                    break;
                }

                // On success _isBusyDecoding stays set, so no new frame is queued until
                // ReleaseFrame. On failure it is cleared at once so the next frame can be taken.
                if(_decoder.Decode(_compressedFrameBuf, _compressedFrameSize, ref _decodedImagePtr))
                {
                    OnFrameDecoded(new FrameDecodedEventArgs(_imageWidth, _imageHeight, _decodedImagePtr));
                }
                else
                {
                    _isBusyDecoding = false;
                }
            }
        }

        public event EventHandler<FrameDecodedEventArgs> FrameDecoded;
        protected void OnFrameDecoded(FrameDecodedEventArgs e)
        {
            FrameDecoded?.Invoke(this, e);
        }


        /// <summary>
        /// Called by the consumer once it is done with the image from FrameDecoded; until then
        /// every completed frame is dropped.
        /// </summary>
        public void ReleaseFrame()
        {
            _isBusyDecoding = false;
        }
    }
}
