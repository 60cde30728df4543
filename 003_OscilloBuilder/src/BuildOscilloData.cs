/*
 * Reduces a stream of 16-bit samples to at most 10000 points, each the maximum of a block of _step
 * input samples. AppendData folds incoming chunks into _data under _mutex, carrying unfinished
 * blocks across calls through _residue and _stepLeft. When the buffer fills, RescaleReduces halves
 * it and doubles _step. GetData returns a copy under the same lock, while Dirty and
 * PropertyChanged tell readers that new points arrived.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace OscilloBuilder
{
    public class BuildOscilloData : INotifyPropertyChanged
    {
        public const int MaxReducedSamples = 10000;
        private readonly short[] _data = new short[MaxReducedSamples];
        private int _step;
        /// <summary>
        /// Holds 1 when unread changes exist and 0 otherwise; it is written with Interlocked so
        /// readers on other threads see it without taking _mutex.
        /// </summary>
        private volatile int _dirty;
        private readonly object _mutex = new object();
        /// <summary>
        /// Samples still owed to the block currently being filled across calls; 0 means no partial
        /// block is open.
        /// </summary>
        private int _stepLeft = 0;
        /// <summary>
        /// Tail of the previous chunk that was too short to form a block; it is prepended to the
        /// next chunk.
        /// </summary>
        private short[] _residue = new short[0];

        public int ReducedLen { get; private set; }

        public short[] GetData()
        {
            try
            {
                Monitor.Enter(_mutex);
                // Copies only the filled prefix, so callers never see slots past ReducedLen or
                // later writes.
                var data = new short[ReducedLen];
                Array.Copy(_data, data, ReducedLen);
                return data;
            }
            finally
            {
                Monitor.Exit(_mutex);
            }
        }

        public long OriginalSamplesCount { get; private set; }

        /// <summary>
        ///     —оздаЄт экземпл€р класса буферизатора осцилограмм и устанавливает св-во Dirty в 'истину'
        /// </summary>
        public BuildOscilloData()
        {
            Reset();
        }

        public bool Dirty
        {
            get
            {
                return _dirty == 1;
            }
        }

        void SetDirty()
        {
            Interlocked.Exchange(ref _dirty, 1);
        }

        public void ClearDirty()
        {
            Interlocked.Exchange(ref _dirty, 0);
        }

        public BuildOscilloData(short[] data, int reduceLen, int origSamples)
        {
            Array.Copy(data, _data, reduceLen);
            ReducedLen = reduceLen;
            OriginalSamplesCount = origSamples;
            SetDirty();
            // Picks the block size that fits the original count into the buffer, with a minimum of
            // 1; for example, 25000 samples gives 2.5, which rounds away from zero to 3.
            _step = Math.Max(1, (int)Math.Round(OriginalSamplesCount / (double)MaxReducedSamples, MidpointRounding.AwayFromZero));
        }

        public void Reset()
        {
            SetDirty();
            OriginalSamplesCount = 0;
            _step = 1;
            _stepLeft = 0;
            _residue = new short[0];
            ReducedLen = 0;
        }

        /// <summary>
        /// Returns the largest value in data[offset..offset+count), stopping at the array end; it
        /// returns short.MinValue if the range is empty.
        /// </summary>
        private short CalcAverage(short[] data, int offset, int count)
        {
            short max = short.MinValue;
            for (int i = offset; i < offset + count; i++)
            {
                if (i >= data.Length)
                    break;
                if (data[i] > max)
                    max = data[i];
            }

            return max;
        }

        private void RescaleReduces()
        {
            int idx = 0;
            // Merges neighbours pairwise by their maximum, writing in place from the front, since
            // idx never passes i; 10000 points become 5000, each covering twice as many samples.
            for (int i = 0; i < ReducedLen; i += 2)
            {
                _data[idx] = CalcAverage(_data, i, 2);
                idx++;
            }

            ReducedLen = idx;
            _step *= 2;
        }

        public void AppendData(short[] data1)
        {
            try
            {
                Monitor.Enter(_mutex);
                OriginalSamplesCount += data1.Length;
                short[] data;
                if (_residue != null && _residue.Length > 0)
                {
                    data = new short[data1.Length + _residue.Length];
                    Array.Copy(_residue, data, _residue.Length);
                    Array.Copy(data1, 0, data, _residue.Length, data1.Length);
                    _residue = new short[0];
                }
                else
                    data = data1;
                int curStep = _step;
                // A chunk shorter than one block opens a partial block that later calls complete.
                if (_stepLeft <= 0 && data.Length < _step)
                    _stepLeft = _step;
                // While a partial block is open, the whole chunk is folded into it in one pass.
                if (_stepLeft > 0)
                    curStep = data.Length;

                int currentPos = 0;
                while (currentPos < data.Length)
                {
                    // Too few samples remain for a block, so they are kept as residue for the next
                    // call.
                    if (curStep > data.Length - currentPos)
                    {
                        _residue = new short[data.Length - currentPos];
                        Array.Copy(data, currentPos, _residue, 0, data.Length - currentPos);
                    }
                    else
                    {
                        // The buffer is full: halve it, then, if the rest of the chunk is shorter
                        // than the doubled step, start a partial block with what remains.
                        if (ReducedLen >= _data.Length)
                        {
                            RescaleReduces();
                            curStep = _step;
                            var left = data.Length - currentPos;
                            if (left < _step)
                            {
                                _stepLeft = _step;
                                curStep = left;
                            }
                        }

                        var avr = CalcAverage(data, currentPos, curStep);
                        // Continuing a partial block merges with the value already stored in the
                        // slot instead of overwriting it.
                        var first = _stepLeft > 0 && _stepLeft < _step;
                        _stepLeft -= curStep;
                        if (!first)
                            _data[ReducedLen] = avr;
                        else
                            _data[ReducedLen] = Math.Max(avr, _data[ReducedLen]);
                        // Only a completed block advances ReducedLen; an unfinished one keeps its
                        // slot for the next call.
                        if (_stepLeft <= 0)
                        {
                            _stepLeft = 0;
                            ReducedLen += 1;
                        }
                    }

                    currentPos += curStep;
                }

                SetDirty();
            }
            finally
            {
                Monitor.Exit(_mutex);
            }

            // Raised outside the lock, so handlers do not run while _mutex is held.
            RisePropertyChanged("Data");
        }

        /// <summary>
        ///     “очка, в которой событие уже произошло. ¬ызывает событие INotifyPropertyChanged.PropertyChanged
        /// </summary>
        /// <param name="info"> »м€ измененного параметра</param>
        private void RisePropertyChanged(string info)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(info));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
