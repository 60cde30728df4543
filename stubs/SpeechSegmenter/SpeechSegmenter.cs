// Shared by the recognizer stand-ins (stubs/VocoClientStack, stubs/VNWebServer,
// stubs/ASRRecognize), compiled into each: it stands in for the speech engine behind them. It
// finds speech in 16-bit mono PCM by its energy: each stretch of sound louder than the background
// becomes one word, timed in samples and named after its pitch (counted by zero crossings).
using System;
using System.Collections.Generic;

namespace SpeechStandIn
{
    public sealed class SpeechWord
    {
        public long Begin;
        public long Length;
        public string Text;
        /// <summary>The share of the word's time that is loud, 0..1.</summary>
        public double Confidence;
    }

    public sealed class SpeechSegmenter
    {
        private const int FrameMs = 10;
        /// <summary>A word ends after this much quiet.</summary>
        private const int PauseMs = 200;
        /// <summary>Shorter bursts are clicks, not words.</summary>
        private const int MinWordMs = 60;
        /// <summary>The quietest RMS level taken for speech.</summary>
        private const double MinLevel = 300;

        private readonly int rate;
        private readonly short[] frame;
        private int filled;
        private int oddByte = -1;
        private long framesDone;
        private double noise = MinLevel / 4;

        private long wordBegin = -1, wordEnd, loudSamples, crossings;
        private short lastSample;

        public SpeechSegmenter(int sampleRate)
        {
            rate = sampleRate;
            frame = new short[sampleRate * FrameMs / 1000];
        }

        /// <summary>The word being spoken now, or null.</summary>
        public SpeechWord Current
        {
            get { return wordBegin < 0 ? null : Word(); }
        }

        /// <summary>Takes little-endian 16-bit samples; returns the words that ended in them.</summary>
        public List<SpeechWord> Add(byte[] data, int offset, int count)
        {
            var words = new List<SpeechWord>();
            for (int i = offset; i < offset + count; i++)
            {
                if (oddByte < 0)
                {
                    oddByte = data[i];
                    continue;
                }
                frame[filled++] = (short)(oddByte | (data[i] << 8));
                oddByte = -1;
                if (filled == frame.Length)
                {
                    Frame(words);
                    filled = 0;
                }
            }
            return words;
        }

        /// <summary>The end of the sound: the word still open ends here.</summary>
        public List<SpeechWord> Finish()
        {
            var words = new List<SpeechWord>();
            if (wordBegin >= 0 && wordEnd - wordBegin >= MinWordMs * rate / 1000)
                words.Add(Word());
            wordBegin = -1;
            return words;
        }

        private void Frame(List<SpeechWord> words)
        {
            double sum = 0;
            int frameCrossings = 0;
            foreach (var s in frame)
            {
                sum += (double)s * s;
                if ((s < 0) != (lastSample < 0))
                    frameCrossings++;
                lastSample = s;
            }
            double level = Math.Sqrt(sum / frame.Length);
            long start = framesDone * frame.Length;
            framesDone++;
            if (level > Math.Max(MinLevel, noise * 3))
            {
                if (wordBegin < 0)
                {
                    wordBegin = start;
                    loudSamples = crossings = 0;
                }
                wordEnd = start + frame.Length;
                loudSamples += frame.Length;
                crossings += frameCrossings;
                return;
            }
            noise = noise * 0.95 + level * 0.05;
            if (wordBegin >= 0 && start + frame.Length - wordEnd >= PauseMs * rate / 1000)
                words.AddRange(Finish());
        }

        private SpeechWord Word()
        {
            long hz = loudSamples == 0 ? 0 : crossings * rate / 2 / loudSamples;
            return new SpeechWord
            {
                Begin = wordBegin,
                Length = wordEnd - wordBegin,
                Text = "тон" + (hz + 5) / 10 * 10,
                Confidence = (double)loudSamples / (wordEnd - wordBegin)
            };
        }
    }
}
