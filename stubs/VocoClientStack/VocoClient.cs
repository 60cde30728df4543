// Stand-in for the dictation program's client stack (VocoClientStack) through which 020's
// VocoAsrRecognizer streams sound. The real stack talks over a web socket to a separate dictation
// program; here that program's recognition runs inside the client, on the client's own thread:
// the sound of a stream (16 kHz, 16-bit mono) goes through the shared energy segmenter
// (stubs/SpeechSegmenter), and its words come back as the program's messages would — interim
// words while a word sounds, final words when it ends, the rest when the stream stops.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SpeechStandIn;
using WsCommands;

namespace VocoClientStack
{
    public interface VocoClientStackLog
    {
        void Debug(object message);
        void Debug(object message, Exception exception);
        void DebugFormat(string format, params object[] args);
        void Info(object message);
        void Info(object message, Exception exception);
        void InfoFormat(string format, params object[] args);
        void Warn(object message);
        void Warn(object message, Exception exception);
        void WarnFormat(string format, params object[] args);
    }

    /// <summary>How to reach the dictation program; it runs inside the client here, so there is
    /// nothing to reach.</summary>
    public sealed class VocoClientSettings
    {
    }

    /// <summary>Reads the dictation program's settings file. The program is part of this client
    /// here, so no file is needed.</summary>
    public sealed class DesktopIdHelper
    {
        public DesktopIdHelper(string path)
        {
        }

        public VocoClientSettings Read()
        {
            return new VocoClientSettings();
        }
    }

    public sealed class VocoClientFactory
    {
        public VocoClient CreateWebSocketImpl(VocoClientSettings settings, string clientName, VocoClientStackLog log)
        {
            return new VocoClient(clientName, log);
        }
    }

    public sealed class VocoClient
    {
        private const int SampleRate = 16000;
        private const int QueueCapacity = 200;

        private readonly BlockingCollection<Action> input = new BlockingCollection<Action>(QueueCapacity);
        private readonly string name;
        private readonly VocoClientStackLog log;
        private SpeechSegmenter segmenter;
        private int streamId;

        public event EventHandler<bool> ServerConnected;
        public event EventHandler<bool> ServerDisconnected;
        public event EventHandler<MessageState> StateReceived;
        public event EventHandler<MessageText> TextReceived;
        public event EventHandler<MessageStream> StreamReceived;
        public event EventHandler<MessageForUser> ShutdownNotificationReceived;
        public event EventHandler<MessagePing> PingReceived;
        public event EventHandler<MessageMikeLevel> MikeLevelReceived;

        internal VocoClient(string clientName, VocoClientStackLog log)
        {
            name = clientName;
            this.log = log;
        }

        public void Init()
        {
            log.InfoFormat("{0}: client started", name);
            new Thread(Work) { IsBackground = true, Name = name }.Start();
        }

        /// <summary>Connects; the program answers that it is ready.</summary>
        public void Start()
        {
            Post(() => Raise(ServerConnected, true));
        }

        public void Shutdown()
        {
            input.CompleteAdding();
        }

        public void SendStartStopStream(MessageStream message)
        {
            Post(() => StartStop(message));
        }

        public void SendSoundData(byte[] data, int offset, int count)
        {
            var sound = new byte[count];
            Buffer.BlockCopy(data, offset, sound, 0, count);
            Post(() => Sound(sound));
        }

        public void RequestState(int seq)
        {
            Post(() => Raise(StateReceived, new MessageState { seq = seq, queueSizePercents = input.Count * 100 / QueueCapacity }));
        }

        private void Post(Action message)
        {
            try
            {
                input.Add(message);
            }
            catch (InvalidOperationException) // shut down
            {
                log.Warn("the client is shut down");
            }
        }

        private void Work()
        {
            foreach (var message in input.GetConsumingEnumerable())
                message();
            Raise(ServerDisconnected, false);
        }

        private void StartStop(MessageStream message)
        {
            if (message.isStart)
            {
                segmenter = new SpeechSegmenter(SampleRate);
                streamId = message.streamId;
            }
            else if (segmenter != null && message.streamId == streamId)
            {
                if (message.isWaitForResult)
                    Final(segmenter.Finish(), true);
                segmenter = null;
            }
            Raise(StreamReceived, message);
        }

        private void Sound(byte[] sound)
        {
            if (segmenter == null)
                return;
            var words = segmenter.Add(sound, 0, sound.Length);
            Final(words, false);
            var current = segmenter.Current;
            if (current != null)
                Raise(TextReceived, new MessageText { streamId = streamId, isFinal = false, words = new[] { Word(current) } });
        }

        private void Final(List<SpeechWord> words, bool endOfStream)
        {
            if (words.Count == 0)
                return;
            var message = new MessageText { streamId = streamId, isFinal = true, words = words.Select(Word).ToArray() };
            if (endOfStream)
                message.words.Last().EndSentence = AsrSdkWord.TypeOfStops.POINT;
            Raise(TextReceived, message);
        }

        private static AsrSdkWord Word(SpeechWord word)
        {
            return new AsrSdkWord { Text = word.Text, Begin = (int)word.Begin, Length = (int)word.Length };
        }

        private void Raise<T>(EventHandler<T> handler, T message)
        {
            log.DebugFormat("{0}: {1}", name, message);
            if (handler != null)
                handler(this, message);
        }
    }
}
