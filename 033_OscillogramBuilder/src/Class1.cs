/*
 * Turns interleaved multichannel PCM from a data provider into polylines drawn on per-channel
 * bitmaps. Init scans the whole source once, in chunks through a RoundBuffer, and stores a maximum
 * and a minimum frame for each bucket in m_dataReduced. It releases m_locker around each provider
 * read so DataToBmpMultichan can draw from the partly filled data meanwhile. To draw, the window
 * is clamped first. GetPixelsMultichan then either reads raw frames from the provider or uses the
 * reduced copy, and maps samples to pixels one-to-one, by stretching or by a min/max squeeze.
 * m_providerLocker and m_providerMoved let both paths share one provider position.
 */
namespace OscillogramBuilder {
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using System.Drawing;
	using System.Threading;
	using OscillogramBuilder.CalcModule;
	using System.Runtime.InteropServices;
	using RALMEFEN.Utils;

	public class OscilloBuilder {
		/// <summary>
		/// Matches the signature of DataToBmpMultichan below.
		/// </summary>
		public delegate void DataToBmpMultichanDlg(int _index, int _samples, ChannelBitmap[] _targetBitmaps, out SamplesRegion _shownRegion);

		private static ILogTool m_logger = GetLogger();

		/// <summary>
		/// Interleaved like the source PCM but with two frames per bucket, the bucket maximum then
		/// its minimum, so it holds 2 * m_reducedSamplesPerChannel frames.
		/// </summary>
		private short[] m_dataReduced;
		private int m_screenWidth;
		private int m_screenHeight;
		private double m_heightSqueezeCoef;
		/// <summary>
		/// Number of buckets the whole source is reduced to; the constructor caps it at the source
		/// length.
		/// </summary>
		private int m_reducedSamplesPerChannel = 50000;
		private byte m_channelCount;
		/// <summary>
		/// Reduced frames per original frame; multiplying an original frame index or count by it
		/// gives the matching position in m_dataReduced.
		/// </summary>
		private double m_reducedCopyToOrigPcmCoeff;
		private IPcmDataProvider m_dataProvider;
		/// <summary>
		/// m_locker is held while drawing and while Init writes m_dataReduced; m_providerLocker
		/// serialises every use of the provider's read position.
		/// </summary>
		private object m_locker = new object();
		private object m_providerLocker = new object();
		/// <summary>
		/// Set when drawing moves the provider, so Init seeks back to its own offset before its
		/// next read.
		/// </summary>
		private bool m_providerMoved;
		private AutoResetEvent m_newDataLoaded;
		private ThreadStart m_newDataCallback;
		private AutoResetEvent m_stopExecSignal;
		private bool m_EnableReaderoptimizer;
		private double m_ManualHeightSqueezeCoef;

		private static ILogTool Log {
			get {
				return m_logger;
			}
		}

		/// <summary>
		/// Names the logger after the entry assembly's file name in lower case; without an entry
		/// assembly it falls back to the shared log instance.
		/// </summary>
		private static ILogTool GetLogger() {
			if (System.Reflection.Assembly.GetEntryAssembly() != null) {
				var fn = System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetEntryAssembly().Location);
				if (fn != null) {
					return LogTool.GetLogger(fn.ToLower());
				}
			}

			return RALMEFEN.Utils.Log.Instance;
		} // GetLogger

		public int ScreenWidth {
			get {
				return m_screenWidth;
			}

			set {
				m_screenWidth = value;
			}
		}

		public int ScreenHeight {
			get {
				return m_screenHeight;
			}

			set {
				m_screenHeight = value;
			}
		}

		public bool EnableReaderoptimizer {
			get {
				return m_EnableReaderoptimizer;
			}

			set {
				m_EnableReaderoptimizer = value;
			}
		}

		public double ManualHeightSqueezeCoef {
			get {
				return m_ManualHeightSqueezeCoef;
			}

			set {
				m_ManualHeightSqueezeCoef = value;
			}
		}

		/// <summary>
		/// Indexes are in frames: frame k of channel c sits at k*_chanCount + c. Seeds each channel
		/// with the first frame, then widens the bounds over up to _samples frames and stops early
		/// at the buffer end. Returns false with zeroed bounds when the buffer is null or _index is
		/// not below its length.
		/// </summary>
		private static bool GetMinMaxMultichan(short[] _pcmBuff, int _index, int _samples, out SamplesBounds[] _chanBounds, byte _chanCount)
		{
			_chanBounds = new SamplesBounds[_chanCount];

			if (_pcmBuff == null || _index >= _pcmBuff.Length)
			{
				for (byte i = 0; i < _chanCount; i++)
				{
					_chanBounds[i] = new SamplesBounds();
				}

				return false;
			}

			for (byte i = 0; i < _chanCount; i++)
			{
				_chanBounds[i] = new SamplesBounds(_pcmBuff[_index*_chanCount + i]);
			}

			var endIdx = (_index + _samples)*_chanCount;
			for (int idxbase = _index*_chanCount; idxbase < endIdx; idxbase += _chanCount)
			{
				if (idxbase >= _pcmBuff.Length)
				{
					break;
				}

				for (byte i = 0; i < _chanCount; i++)
				{
					_chanBounds[i].CheckNewValue(_pcmBuff[idxbase + i]);
				}
			}

			return true;
		}

		private bool NeedSqueeze(int _samples)
		{
			return _samples > m_screenWidth;
		}

		private bool NeedStretch(int _samples)
		{
			return _samples < m_screenWidth;
		}

		/// <summary>
		/// Builds one point array per channel for the window of _origSamplesPerChan frames starting
		/// at _origIndexPerChan. The height factor is computed lazily while it is still zero.
		/// </summary>
		private bool GetPixelsMultichan(int _origIndexPerChan, int _origSamplesPerChan, out Point[][] _allChannelsPoints, out bool _dataProviderUsed)
		{
			Log.Debug("OscilloBuilder.GetPixelsMultichan: Generating pixels array for displayed signal window. Source name: {0}", m_dataProvider.SourceName);

			if (m_heightSqueezeCoef == 0)
			{
				CalcHeightSqueezeCoef();
			}

			// Window length in reduced frames, two per bucket; halving it gives the bucket count.
			int actualSamplesPerChannel = (int)(_origSamplesPerChan * m_reducedCopyToOrigPcmCoeff);
			short[] result;
			int reducedIndexPerChan, reducedSamplesPerChan;

			// When the window covers fewer buckets than screen pixels, the reduced copy is too
			// coarse. Raw frames are then read from the provider into a fresh buffer that starts
			// at the window, which is why the index becomes 0 afterwards.
			if (NeedStretch(actualSamplesPerChannel / 2))
			{
				_dataProviderUsed = true;

				reducedIndexPerChan = _origIndexPerChan;
				reducedSamplesPerChan = _origSamplesPerChan;
				result = new short[reducedSamplesPerChan*m_channelCount];

				lock (m_providerLocker) {
					m_dataProvider.SetPosition(reducedIndexPerChan);
					m_dataProvider.GetData(result, 0, reducedSamplesPerChan);
					// Tells Init that its read position was changed.
					m_providerMoved = true;
				}
				reducedIndexPerChan = 0;
			}
			else
			{
				_dataProviderUsed = false;

				reducedIndexPerChan = (int)(_origIndexPerChan*m_reducedCopyToOrigPcmCoeff);
				result = m_dataReduced;
				reducedSamplesPerChan = actualSamplesPerChannel;
			}

			_allChannelsPoints = new Point[m_channelCount][];

			// Three mappings follow: one frame per pixel, fewer frames stretched over the width,
			// or several frames per pixel squeezed into a min/max line.
			if (!NeedSqueeze(reducedSamplesPerChan))
			{
				if (!NeedStretch(reducedSamplesPerChan)) 
				{
					for (byte chan = 0; chan < m_channelCount; chan++)
					{
						_allChannelsPoints[chan] = new Point[reducedSamplesPerChan];
					}

					var end = reducedSamplesPerChan*m_channelCount + reducedIndexPerChan*m_channelCount;
					int pointIdx = 0;

					for (int pos = reducedIndexPerChan*m_channelCount; pos < end; pos += m_channelCount)
					{
						for (byte chan = 0; chan < m_channelCount; chan++)
						{
							// Zero sits at -m_screenHeight/2, and positive values get a smaller y,
							// which is upward in Graphics coordinates.
							_allChannelsPoints[chan][pointIdx] = new Point(pointIdx, -m_screenHeight/2 - (int)(result[pos + chan]*m_heightSqueezeCoef));
						}

						pointIdx++;
					}
					Log.Debug("OscilloBuilder.GetPixelsMultichan: Generated pixels array for displayed signal window. Pixels count per first chan: {0}. Source name: {1}", _allChannelsPoints[0].Length, m_dataProvider.SourceName);
					return true;
				}

				// stretch
				double stretchCoef = m_screenWidth/(double)reducedSamplesPerChan;
				for (byte chan = 0; chan < m_channelCount; chan++) {
					_allChannelsPoints[chan] = new Point[m_screenWidth];
				}

				int pixOrigAbs = 0; //шаг добавляется в двойном формате, поэтому собираем из двойного, используем целочисленное для более быстрой работы с массивом
				int sampleOrigIdx = 1;
				int endOrig = (reducedSamplesPerChan + reducedIndexPerChan)*m_channelCount;
				int offsetOrig = reducedIndexPerChan*m_channelCount;
				
				while (offsetOrig < endOrig)
				{
					// Repeats the current sample until the pixel reaches sampleOrigIdx *
					// stretchCoef. Example: 4 samples on 10 pixels (factor 2.5) fill pixels 0-1,
					// 2-4, 5-6 and 7-9.
					while (((int)(sampleOrigIdx*stretchCoef) > pixOrigAbs) && (pixOrigAbs < _allChannelsPoints[0].Length))
					{
						for (byte chan = 0; chan < m_channelCount; chan++)
						{
							_allChannelsPoints[chan][pixOrigAbs] = new Point(pixOrigAbs, -m_screenHeight/2 - (int)(result[offsetOrig + chan]*m_heightSqueezeCoef));
						}
						pixOrigAbs++;
					}

					sampleOrigIdx++;
					offsetOrig += m_channelCount;
				}

				// Any pixels left over by rounding get the window's last sample.
				for (; pixOrigAbs < m_screenWidth; pixOrigAbs++)
				{
					for (byte chan = 0; chan < m_channelCount; chan++)
					{
						_allChannelsPoints[chan][pixOrigAbs] = new Point(pixOrigAbs, -m_screenHeight/2 - (int)(result[endOrig-m_channelCount + chan]*m_heightSqueezeCoef));
					}
				}
				Log.Debug("OscilloBuilder.GetPixelsMultichan: Generated pixels array for displayed signal window. Pixels count per first chan: {0}. Source name: {1}", _allChannelsPoints[0].Length, m_dataProvider.SourceName);
				return true;
			}

			// Samples per pixel, above 1 in this branch.
			double samp2pixCoef = reducedSamplesPerChan/(double)m_screenWidth;

			var minMaxList = new System.Collections.ArrayList[m_channelCount];
			for (int i = 0; i < m_channelCount; i++)
			{
				minMaxList[i] = new System.Collections.ArrayList();
			}

			int interstingPtsNum = 0;
			int currReducedIdx = 0;
			int pixNum = 0;

			while (currReducedIdx < reducedSamplesPerChan)
			{
				// Each pixel ends at floor((pixNum + 1) * samp2pixCoef), so counts vary with
				// rounding. For example, 25 samples on 10 pixels give 2, 3, 2, 3 and so on,
				// summing exactly to 25.
				int sampleCount = (int)((pixNum + 1)*samp2pixCoef) - currReducedIdx;

				if (reducedIndexPerChan + currReducedIdx >= 0)
				{
					SamplesBounds[] vals;
					if (!GetMinMaxMultichan(result, reducedIndexPerChan + currReducedIdx, sampleCount, out vals, m_channelCount))
					{
						return false;
					}

					for (byte chan = 0; chan < m_channelCount; chan++)
					{
						minMaxList[chan].Add(new VerticalLine(vals[chan].MinValue, vals[chan].MaxValue));
					}
				}
				else
				{
					// Pixels before the data start get no line, but they shift the x of later
					// ones.
					interstingPtsNum++;
				}

				currReducedIdx += sampleCount;
				pixNum++;
			}

			var count = minMaxList[0].Count;

			for (byte chan = 0; chan < m_channelCount; chan++)
			{
				// Two points per pixel column, minimum then maximum at the same x, so DrawLines
				// draws the vertical span and joins it to the next column.
				_allChannelsPoints[chan] = new Point[count*2];
			}

			for (int i = 0; i < count; i++)
			{
				for (int chan = 0; chan < m_channelCount; chan++)
				{
					_allChannelsPoints[chan][i*2] = new Point(i + interstingPtsNum, -m_screenHeight/2 - (int)(((VerticalLine)minMaxList[chan][i]).Begin*m_heightSqueezeCoef));
					_allChannelsPoints[chan][i*2 + 1] = new Point(i + interstingPtsNum, -m_screenHeight/2 - (int)(((VerticalLine)minMaxList[chan][i]).End*m_heightSqueezeCoef));
				}
			}
			Log.Debug("OscilloBuilder.GetPixelsMultichan: Generated pixels array for displayed signal window. Pixels count per first chan: {0}. Source name: {1}", _allChannelsPoints[0].Length, m_dataProvider.SourceName);
			return true;
		}

		/// <summary>
		/// Runs Init synchronously, so construction returns only after the whole source has been
		/// scanned or the scan has ended on an error.
		/// </summary>
		public OscilloBuilder(IPcmDataProvider _data, int _screenWidth, int _screenHeight, ThreadStart _newDataCallback):this(_data, _screenWidth, _screenHeight, null, _newDataCallback) {
			Init();
		}

		OscilloBuilder(IPcmDataProvider _data, int _screenWidth, int _screenHeight, AutoResetEvent _newDataLoaded, ThreadStart _newDataCallback) {
			m_newDataCallback = _newDataCallback;
			m_stopExecSignal = new AutoResetEvent(false);
			m_screenHeight = _screenHeight;
			m_screenWidth = _screenWidth;
			m_newDataLoaded = _newDataLoaded;
			m_dataProvider = _data;
			m_channelCount = _data.Channels;
			m_reducedSamplesPerChannel = Math.Min(m_reducedSamplesPerChannel, m_dataProvider.SamplesPerChannel);
			// Two frames per bucket, interleaved by channel.
			m_dataReduced = new short[m_reducedSamplesPerChannel*m_dataProvider.Channels*2];
			// Example: 1,000,000 frames per channel gives 50,000 buckets and a factor of 0.1, that
			// is 20 source frames per bucket.
			m_reducedCopyToOrigPcmCoeff = m_reducedSamplesPerChannel/(double)m_dataProvider.SamplesPerChannel*2;
		} // OscilloBuilder

		/// <summary>
		/// Fills m_dataReduced in one pass over the provider. It holds one of the two WorkTaskPool
		/// slots for the whole scan and lowers the current thread's priority.
		/// </summary>
		private void Init() {
			try {
				System.Threading.Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
				m_stopExecSignal.Reset();
				WorkTaskPool.Instance.AllocTaskExecResource();

				System.Threading.Monitor.Enter(m_locker);
				try {
					Log.Debug("OscilloBuilder.Init: Started oscillogram mini image calculating... Source name: {0}", m_dataProvider.SourceName);
					int offset = 0;
					double srcDstCopyCoef = m_reducedCopyToOrigPcmCoeff/2;
					byte chancnt = m_dataProvider.Channels;
					int minChannels = chancnt;
					// RoundBuffer capacity in shorts: ten times the frames per bucket, or with the
					// optimizer at least 1,048,576 values per channel.
					var readoptimizer = (int)(10.0 * m_dataProvider.SamplesPerChannel/m_reducedSamplesPerChannel);
					if (m_EnableReaderoptimizer) {
						readoptimizer = Math.Max(readoptimizer,1024*1024*minChannels);
					}
					var pcmSrc = new RoundBuffer(readoptimizer, false, null);
					var tmpBuff = new short[readoptimizer];
					int prevTmpReducedPtr = 0;
				
					for (int globalSamplesCounter = 0; globalSamplesCounter < m_reducedSamplesPerChannel; globalSamplesCounter++) {
						// Cumulative source frames up to the end of this bucket. The difference
						// from the previous value is this bucket's frame count, so rounding never
						// drops or repeats frames.
						var tmpReducedPtr = (int)((globalSamplesCounter + 1)/srcDstCopyCoef);
						var nextReducedPortion = tmpReducedPtr - prevTmpReducedPtr;
						int needReadSamples = nextReducedPortion*minChannels;
						if (needReadSamples > pcmSrc.AvlbDataSize) {
							// m_locker is released while reading, so drawing can run on the partly
							// filled copy; the callback and the event then announce the data so
							// far.
							System.Threading.Monitor.Exit(m_locker);

							if (m_stopExecSignal.WaitOne(0, false)) {
								Log.Debug("OscilloBuilder.Init: Oscillogram mini image calculating stopped. Exit signal cought. Source name: {0}", m_dataProvider.SourceName);
								return;
							}

							if (m_newDataCallback != null) {
								m_newDataCallback();
							}

							if (m_newDataLoaded != null) {
								m_newDataLoaded.Set();
							}
						
							lock (m_providerLocker) {
								// A draw may have moved the shared provider; resume from the last read frame.
								if (m_providerMoved) {
									m_dataProvider.SetPosition(offset);
									m_providerMoved = false;
								}
								AsyncReader(pcmSrc, m_dataProvider, tmpBuff, ref offset);
							}
		
							// The stop signal is checked before and after each read. Returning
							// here leaves the lock released, which the finally block tolerates.
							if (m_stopExecSignal.WaitOne(0, false)) {
								Log.Debug("OscilloBuilder.Init: Oscillogram mini image calculating stopped. Exit signal cought. Source name: {0}", m_dataProvider.SourceName);
								return;
							}

							System.Threading.Monitor.Enter(m_locker);
						}

						// Near the end of the source, fewer values than requested may remain.
						needReadSamples = Math.Min(needReadSamples, pcmSrc.AvlbDataSize);

						if (pcmSrc.Get(tmpBuff, 0, needReadSamples) != needReadSamples) {
							throw new ApplicationException("Achtung!!!");
						}

						SamplesBounds[] vals;
						if (!GetMinMaxMultichan(tmpBuff, 0, nextReducedPortion, out vals, chancnt)) {
							throw new ApplicationException("Achtung 2!!!");
						}

						for (int chan = 0; chan < minChannels; chan++) {
							// Bucket g writes its maximum frame at reduced frame 2g and its
							// minimum at 2g + 1.
							m_dataReduced[globalSamplesCounter*2*minChannels + chan] = vals[chan].MaxValue;
							m_dataReduced[(globalSamplesCounter*2 + 1)*minChannels + chan] = vals[chan].MinValue;
						}

						prevTmpReducedPtr = tmpReducedPtr;
					}
				
					if (m_newDataCallback != null) {
						System.Threading.Monitor.Exit(m_locker);
						m_newDataCallback();
						System.Threading.Monitor.Enter(m_locker);
					}

					// Scales to the finished data unless a manual factor is set.
					CalcHeightSqueezeCoef();

					Log.Debug("OscilloBuilder.Init: {0} samples per channel was read. Source name: {1}", prevTmpReducedPtr, m_dataProvider.SourceName);
				} catch (Exception exc) {
					Log.Debug("OscilloBuilder.Init: {0}, {1}{2}.", exc, Environment.NewLine, exc.StackTrace);
				} finally {
					// Returns the pool slot on every exit path. Monitor.Exit throws
					// SynchronizationLockException when Init left at a stop check without the
					// lock, and that exception is ignored.
					WorkTaskPool.Instance.FreeTaskExecResource();
					try {
						System.Threading.Monitor.Exit(m_locker);
					} catch (SynchronizationLockException) {
						// nop
					} catch (Exception exc) {
						Log.Debug("OscilloBuilder.Init: {0}, {1}{2}.", exc, Environment.NewLine, exc.StackTrace);
					}
				}
			} catch (Exception) {
				throw;
			}
		} // Init

		/// <summary>
		/// Reads as many frames as fit in the free space (free values divided by channels),
		/// advances posPerChan by the frames read and appends them. Returns false when nothing was
		/// read although there was room.
		/// </summary>
		private bool AsyncReader(RoundBuffer roundBuff, IPcmDataProvider _data, short[] tmpBuff, ref int posPerChan)
		{
			int needReadSamplePer = roundBuff.AvlbFreeSpace/_data.Channels;

			int readLen = _data.GetData(tmpBuff, 0, needReadSamplePer);

			if (readLen == 0 && needReadSamplePer > 0)
			{
				return false;
			}

			posPerChan += readLen;

			roundBuff.AddRange(tmpBuff, 0, readLen*_data.Channels);
			return true;
		}

		/// <summary>
		/// Starts Init through the delegate's BeginInvoke and returns at once. _newDataLoaded is
		/// set on each refill, and _allDataLoaded is the invoke's wait handle, signalled when Init
		/// finishes. The screen size is 10 by 10 until callers set it.
		/// </summary>
		public static OscilloBuilder AsyncLoad(IPcmDataProvider _data, out WaitHandle _newDataLoaded,
		                                       out WaitHandle _allDataLoaded, ThreadStart _newDataCallback, bool _EnableReaderoptimizer, double _HeightSqueezeCoef)
		{
			try {
				_newDataLoaded = new AutoResetEvent(false);
				OscilloBuilder instance = new OscilloBuilder(_data, 10, 10, (AutoResetEvent)_newDataLoaded, _newDataCallback);
				instance.EnableReaderoptimizer = _EnableReaderoptimizer;
				instance.ManualHeightSqueezeCoef = _HeightSqueezeCoef;
				InitDlg initDlg = new InitDlg(instance.Init);
				OscilloCreateResult result = new OscilloCreateResult(initDlg, initDlg.BeginInvoke(null, null), (AutoResetEvent)_newDataLoaded, instance);

				_allDataLoaded = result.AsyncWaitHandle;
				return instance;
			} catch (Exception) {
				throw;
			}
		} // AsyncLoad

		/// <summary>
		/// A nonzero manual factor takes precedence. Otherwise the whole reduced copy is scanned as
		/// one channel, and the larger magnitude is doubled plus 10%, so a peak lands about 45% of
		/// the height from the zero line. Example: height 200, max 1000 and min -500 give 200 /
		/// 2200, about 0.091.
		/// </summary>
		public double CalcHeightSqueezeCoef() {
			if (m_ManualHeightSqueezeCoef != 0) {
				m_heightSqueezeCoef = m_ManualHeightSqueezeCoef;
				return m_heightSqueezeCoef;
			}

			short min, max;
			SamplesBounds[] bounds;
			if (!GetMinMaxMultichan(m_dataReduced, 0, m_dataReduced.Length, out bounds, 1)) {
				m_heightSqueezeCoef = 0;
			} else {
				min = bounds[0].MinValue;
				max = bounds[0].MaxValue;

				double modMax = 0;
				// With no positive maximum, modMax stays 0 and the division gives infinity, which
				// is replaced by 1 below.
				if (max > 0) {
					if (-min < max) {
						modMax = 2*max*1.1;
					} else {
						modMax = -2*min*1.1;
					}
				}

				m_heightSqueezeCoef = m_screenHeight/modMax;
			}

			if (double.IsPositiveInfinity(m_heightSqueezeCoef)) {
				m_heightSqueezeCoef = 1;
			} else if (double.IsNegativeInfinity(m_heightSqueezeCoef)) {
				m_heightSqueezeCoef = 1;
			}

			return m_heightSqueezeCoef;
		}

		/// <summary>
		/// Clamps the window to the source: _samples to the total first, then _index so the window
		/// ends at the last frame, then _index to at least 0. Example: 1000 frames, index 900 and
		/// 200 samples give index 800.
		/// </summary>
		public void DataToBmpMultichan(int _index, int _samples, ChannelBitmap[] _targetBitmaps, out SamplesRegion _shownRegion)
		{
			// Holds m_locker for the whole draw, so drawing waits while Init is writing a bucket.
			lock (m_locker) {
				if (_samples > m_dataProvider.SamplesPerChannel) {
					_samples = m_dataProvider.SamplesPerChannel;
				}

				if (_samples + _index > m_dataProvider.SamplesPerChannel) {
					_index = m_dataProvider.SamplesPerChannel - _samples;
				}

				if (_index < 0) {
					_index = 0;
				}

				_shownRegion = new SamplesRegion();
				_shownRegion.ShownSamples = _samples;
				_shownRegion.StartSample = _index;

				Point[][] points;
				if (!GetPixelsMultichan(_index, _samples, out points, out _shownRegion.DataProviderUsed)) {
					throw new ApplicationException("!GetPixelsMultichan(_index, _samples, out points)");
				}

				if (points == null || points.Length == 0) {
					throw new ApplicationException("((points == null) || (points.Length == 0))");
				}

				// Bitmap i draws channel i's points, translated to the bitmap's left edge and to a
				// y offset of its height plus top divided by the channel count.
				for (int i = 0; i < _targetBitmaps.Length; i++) {
					Graphics graphChan = _targetBitmaps[i].ImageForChan;
					graphChan.ResetTransform();
					int translatex = _targetBitmaps[i].LeftUpperCorner.X;
					int translatey = (_targetBitmaps[i].Height + _targetBitmaps[i].LeftUpperCorner.Y)/m_channelCount;
					graphChan.TranslateTransform(translatex, translatey);

					var p = new Pen(_targetBitmaps[i].PenColor, 1);
					graphChan.DrawLines(p, points[i]);
				}
			}
		} // DataToBmpMultichan

		/// <summary>
		/// Only sets the signal; Init notices it at its next check around a provider read.
		/// </summary>
		public void StopExecutionAsync() {
			if (m_stopExecSignal != null) {
				try {
					Log.Debug("OscilloBuilder.StopExecutionAsync: Stop signal set. Source name: {0}", m_dataProvider.SourceName);
					m_stopExecSignal.Set();
				} catch (Exception e) {
					Log.Exception(e).Error("Unhandled exception");
					throw;
				}
			}
		}
	} // OscilloBuilder

	/// <summary>
	/// Wraps the IAsyncResult of the background Init together with the builder and its new-data
	/// event; the IAsyncResult members pass through to the wrapped result.
	/// </summary>
	public class OscilloCreateResult : IAsyncResult {
		private IAsyncResult m_baseAsyncResult;
		private AutoResetEvent m_newDataLoaded;
		private OscilloBuilder m_signalBuilder;
		private InitDlg m_execDelegate;

		internal OscilloCreateResult(InitDlg _execDelegate, IAsyncResult _baseAsyncResult, AutoResetEvent _newDataLoaded, OscilloBuilder _signalBuilder) {
			m_signalBuilder = _signalBuilder;
			m_newDataLoaded = _newDataLoaded;
			m_baseAsyncResult = _baseAsyncResult;
			m_execDelegate = _execDelegate;
		} // OscilocopeCreateResult

		internal InitDlg ExecDelegate {
			get {
				return m_execDelegate;
			}
		}

		internal OscilloBuilder OscilloBuilderInstance {
			get {
				return m_signalBuilder;
			}
		}

		#region IAsyncResult Members

		public object AsyncState {
			get {
				return m_baseAsyncResult.AsyncState;
			}
		}

		public bool CompletedSynchronously {
			get {
				return m_baseAsyncResult.CompletedSynchronously;
			}
		}

		public WaitHandle AsyncWaitHandle {
			get {
				return m_baseAsyncResult.AsyncWaitHandle;
			}
		}

		#endregion

		public AutoResetEvent NewDataLoaded {
			get {
				return m_newDataLoaded;
			}
		} // NewDataLoaded

		public bool IsCompleted {
			get {
				return m_baseAsyncResult.IsCompleted;
			}
		} // IsCompleted

		/// <summary>
		/// Draws the whole source. Width comes from the first bitmap, and per-channel height is its
		/// height divided by the bitmap count; int.MaxValue is clamped to the total frames.
		/// </summary>
		public void DataToBmpMultichan(ChannelBitmap[] _targetBitmaps) {
			m_signalBuilder.ScreenWidth = _targetBitmaps[0].Width;
			m_signalBuilder.ScreenHeight = _targetBitmaps[0].Height/_targetBitmaps.Length;
			m_signalBuilder.CalcHeightSqueezeCoef();
			SamplesRegion region;
			m_signalBuilder.DataToBmpMultichan(0, int.MaxValue, _targetBitmaps, out region);
		} // DataToBmp

		/// <summary>
		/// Blocks until Init finishes, then returns the builder.
		/// </summary>
		public OscilloBuilder EndCreate() {
			m_execDelegate.EndInvoke(m_baseAsyncResult);
			return m_signalBuilder;
		} // EndCreate
	} //OscilloCreateResult

	/// <summary>
	/// Measures intervals in microseconds with the Windows high-resolution counter.
	/// </summary>
	public struct PerfCounter {
		[DllImport("kernel32.dll")]public static extern bool QueryPerformanceFrequency(out long _frequencyLONG);

		[DllImport("kernel32.dll")]public static extern bool QueryPerformanceCounter(out long _perfCountLONG);

		private long m_startPoint;
		private static long m_freq;

		[DllImport("kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
		public static extern bool QueryPerformanceFrequency(IntPtr _frequencyLONG);

		[DllImport("kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
		public static extern bool QueryPerformanceCounter(IntPtr _perfCountLONG);

		public static PerfCounter Create() {
			PerfCounter counter = new PerfCounter();
			QueryPerformanceCounter(out counter.m_startPoint);
			return counter;
		}

		/// <summary>
		/// Stores counter ticks per microsecond; the integer division truncates the frequency.
		/// </summary>
		static PerfCounter() {
			QueryPerformanceFrequency(out m_freq);
			m_freq /= 1000000;	//микросекунд
		}

		/// <summary>
		/// Example: 10 ticks per microsecond and 2,500 elapsed ticks give 250.
		/// </summary>
		public long GetDuration() {
			long end;
			QueryPerformanceCounter(out end);
			return (end - m_startPoint)/m_freq;
		}
	} // PerfCounter
} //OscillogramBuilder
