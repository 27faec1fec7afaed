namespace TigerCub
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using log4net;

    /// <summary>
    /// Sends dock messages over one link, first in first out with one message outstanding: the
    /// bytes that arrive are fed to that message, which ends on its reply, a bad frame or its
    /// Timeout, and the next message is sent.
    /// </summary>
    public class CubConnector
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CubConnector));

        private readonly object _lock = new object();
        private readonly Queue<DockMessage> _queue = new Queue<DockMessage>();
        private readonly IComm _comm;
        private DockMessage _current;
        private byte _sent;
        private bool _handling;
        private Timer _timer;

        public string Name { get; private set; }

        public CubConnector(DockDevice dev)
            : this(dev, dev.DevicePath)
        {
        }

        public CubConnector(IComm comm, string name)
        {
            _comm = comm;
            Name = name;
            _comm.CommByteReceived += new CommByteReceivedHandler(comm_CommByteReceived);
        }

        public event DockMessage.MessageReceivedEventHandler MessageReceivedEvent;
        public event DockMessage.MessageReceivedEventHandler MessageFailedEvent;
        public event DockMessage.MessageReceivedEventHandler MessageTimeoutEvent;

        public void SendMessage(DockMessage m)
        {
            lock (_lock)
            {
                _queue.Enqueue(m);
            }
            SendNext();
        }

        private void SendNext()
        {
            DockMessage m;
            lock (_lock)
            {
                if (_current != null || _handling || _queue.Count == 0) return;
                m = _current = _queue.Dequeue();
                _sent = m.Command;
                m.MessageReceivedEvent += new DockMessage.MessageReceivedEventHandler(m_MessageReceivedEvent);
                m.MessageFailedEvent += new DockMessage.MessageReceivedEventHandler(m_MessageFailedEvent);
                _timer = new Timer(MessageTimeout, m, m.Timeout, Timeout.Infinite);
            }
            log.Debug(Name + " send " + m.Command.ToString("X2"));
            // A failed send is left to the timeout.
            _comm.Send(m.FormatMessageToSend());
        }

        private void comm_CommByteReceived(byte b)
        {
            DockMessage m = _current;
            if (m != null) m.ProcessReceive(b);
        }

        /// <summary>
        /// Ends m if it is still the outstanding message; false if it had already ended.
        /// </summary>
        private bool End(DockMessage m)
        {
            lock (_lock)
            {
                if (_current != m) return false;
                _current = null;
                _timer.Dispose();
                m.MessageReceivedEvent -= new DockMessage.MessageReceivedEventHandler(m_MessageReceivedEvent);
                m.MessageFailedEvent -= new DockMessage.MessageReceivedEventHandler(m_MessageFailedEvent);
                return true;
            }
        }

        private void Finish(DockMessage m, DockMessage.MessageReceivedEventHandler handler)
        {
            // Nothing is sent until the handler returns: one on the reading thread (a docked
            // instrument's 1 s wait) holds up the reply, and a message sent meanwhile times out.
            lock (_lock) { if (!End(m)) return; _handling = true; }
            if (handler != null) handler(m);
            lock (_lock) _handling = false;
            SendNext();
        }

        private void m_MessageReceivedEvent(DockMessage m)
        {
            // The late reply to a message that timed out answers another request: it is dropped,
            // and m waits on for its own reply or its timeout.
            if (m == _current && !Answers(m))
            {
                log.Debug(Name + " dropped reply " + m.Command.ToString("X2") + " to " + _sent.ToString("X2"));
                m.Command = _sent;
                return;
            }
            Finish(m, MessageReceivedEvent);
        }

        /// <summary>
        /// A reply answers the request sent when its command is the request's with bit 7 set (or
        /// the EEPROM fail reply, to a dock request), and a pass-through's instrument reply is the
        /// instrument command's with bit 7 set, or its error reply.
        /// </summary>
        private bool Answers(DockMessage m)
        {
            if (m.Command == DockMessage.MSG_REPLYEEPROMFAIL) return m.Cub == null;
            if (m.Command != (_sent | 0x80)) return false;
            return m.Cub == null || m.Data[0] == (m.Cub.Command | 0x80) || m.Data[0] == CubMessage.RPLY_ERROR;
        }

        private void m_MessageFailedEvent(DockMessage m)
        {
            Finish(m, MessageFailedEvent);
        }

        private void MessageTimeout(object state)
        {
            DockMessage m = (DockMessage)state;
            log.Debug(Name + " timeout " + m.Command.ToString("X2"));
            m.TimedOut = true;
            Finish(m, MessageTimeoutEvent);
        }

        /// <summary>
        /// Drops the outstanding message and all queued ones, without raising any event.
        /// </summary>
        public void AbortMessage()
        {
            lock (_lock)
            {
                _queue.Clear();
                if (_current != null) End(_current);
            }
        }

        public void Close()
        {
            AbortMessage();
            _comm.CommByteReceived -= new CommByteReceivedHandler(comm_CommByteReceived);
            _comm.Close();
        }

        /// <summary>
        /// A reversed copy, e.g. BitConverter's little-endian bytes in the dock's high-first order.
        /// </summary>
        public static byte[] ReverseBytes(byte[] b)
        {
            byte[] r = (byte[])b.Clone();
            Array.Reverse(r);
            return r;
        }
    }
}
