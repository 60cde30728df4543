/*
 * Keeps one BuildOscilloData reducer per channel and routes each channel's chunk of samples to its
 * own reducer.
 */
using System;
using System.Collections.Generic;

namespace OscilloBuilder
{
    public class OscillogramBuilder
    {
        /// <summary>
        /// Discards existing reducers and creates channelsCount fresh ones; it must run before
        /// AppendData, which requires matching counts.
        /// </summary>
        public void Init(int channelsCount)
        {
            OscilloDatum.Clear();
            for (var i = 0; i < channelsCount; i++)
                OscilloDatum.Add(new BuildOscilloData());
        }

        public void Reset()
        {
            foreach (var oscilloDatum in OscilloDatum)
            {
                oscilloDatum.Reset();
            }
        }

        public void AppendData(IList<short[]> data)
        {
            // Each call must carry exactly one array per channel, in channel order; otherwise
            // nothing is appended.
            if (data.Count != OscilloDatum.Count)
                throw new Exception(string.Format("Oscillo build exeption: channels count -{0}, data arrived - {1}", OscilloDatum.Count, data.Count));
            for (var i = 0; i < data.Count; i++)
            {
                OscilloDatum[i].AppendData(data[i]);
            }
        }

        public IList<BuildOscilloData> OscilloDatum = new List<BuildOscilloData>();
    }
}
