/*
 * Runs 16-bit audio through a chain of integer fixed-point filters and reports whether an
 * accumulated level crossed a threshold. TestStop splits a byte buffer into samples and feeds each
 * one to testStopSignal. The filter state lives in one Gvars object and carries across calls, so
 * consecutive buffers of one recording must go through the same instance, and a fresh state needs
 * a new instance.
 */
using System;

namespace VNWAgent.Helpers
{
    public class AutoStopRecording
    {
        private class Gvars
        {
            public int m_x;
            public int m_x0;
            public int m_x1;
            public int m_W;
            public int m_z;
            public int m_pow;
            public int m_x_s;
            public int m_y_s;
            public int m_z_s;
        }

        private const int SHIFT_0_06255 = 4;
        private const int ALPHA_0 = 11;
        private const int ALPHA_2 = 10;
        private const int ALPHA_3 = 9;
        private const int GSS_LONG_TR_ABS_LEVEL = 150;
        private const int GSS_LONG_TR_AMPL_LEVEL = 307200;
        private const int GSS_LONG_TR_FINAL_LEVEL = 10240;

        Gvars m_gvars;

        public AutoStopRecording()
        {
            m_gvars = new Gvars();
            
            InitGlobalVars();
        }

        // global variables init
        private void InitGlobalVars()
        {
            m_gvars.m_x1 = m_gvars.m_x0 = m_gvars.m_x = m_gvars.m_z = m_gvars.m_x_s = m_gvars.m_z_s = m_gvars.m_y_s = m_gvars.m_W = 0;
            m_gvars.m_pow = 1000;
            // Seeds W with 1000 << 4 = 16000; m_pow is then reused as the level sum, starting at
            // 10000000.
            m_gvars.m_W = m_gvars.m_pow << SHIFT_0_06255;
            m_gvars.m_pow = 10000000;
        }

        // одно отсчёт в целочисленном формате
        private bool testStopSignal(int New_Data_Sample)
        {
            m_gvars.m_x0 = m_gvars.m_x1;
            m_gvars.m_x1 = New_Data_Sample;
            m_gvars.m_x = m_gvars.m_x1 + m_gvars.m_x0;
            // x first loses W/16, then W absorbs what is left. W therefore tracks 16 times the
            // mean of the pair sums, and x keeps only the deviation from that mean.
            m_gvars.m_W += m_gvars.m_x -= m_gvars.m_W >> SHIFT_0_06255;
            m_gvars.m_x -= m_gvars.m_x >> 5;
            m_gvars.m_x = Math.Abs(m_gvars.m_x);
            // m_pow is a running sum that keeps 2047/2048 of itself each step, and z is
            // m_pow/2048, the average magnitude; at start z = 10000000 >> 11 = 4882.
            m_gvars.m_z = (m_gvars.m_pow += m_gvars.m_x - (m_gvars.m_pow >> ALPHA_0)) >> ALPHA_0;
            if (m_gvars.m_z <= 0)
            {
                m_gvars.m_x = 0;
            }
            else
            {
                m_gvars.m_x = (m_gvars.m_x << ALPHA_2) / (m_gvars.m_z + 256);
            }
            m_gvars.m_x = (m_gvars.m_x_s += m_gvars.m_x - (m_gvars.m_x_s >> ALPHA_3)) >> ALPHA_3;
            m_gvars.m_z = (m_gvars.m_z_s += m_gvars.m_x - (m_gvars.m_z_s >> ALPHA_3)) >> ALPHA_3;
            // The two stages above each keep 511/512 of their sum per step, giving a once-smoothed
            // and a twice-smoothed value; their absolute difference is tested against 150 below.
            m_gvars.m_x = Math.Abs(m_gvars.m_z - m_gvars.m_x);
            if (m_gvars.m_x > GSS_LONG_TR_ABS_LEVEL)
            {
                m_gvars.m_y_s += 1024;
            }
            if (m_gvars.m_y_s > GSS_LONG_TR_AMPL_LEVEL)
            {
                m_gvars.m_y_s = GSS_LONG_TR_AMPL_LEVEL;
            }
            // Shift binds looser than subtraction, so this is ((y << 10) - y) >> 10, a decay by
            // 1023/1024. Starting from zero, eleven samples in a row above 150 raise y_s to 11198,
            // past 10240; ten give only 10185.
            m_gvars.m_y_s = (m_gvars.m_y_s << ALPHA_2) - m_gvars.m_y_s >> ALPHA_2;
            if (m_gvars.m_y_s > GSS_LONG_TR_FINAL_LEVEL)
            {
                return true;
            }
            return false;
        }

        // тест на наличие паузы 
        public bool TestStop(byte[] sound_data)
        {
            int len = sound_data.Length;
            // An odd trailing byte is dropped, and samples are read in the machine's byte order.
            Int16[] buf = new Int16[len / sizeof(Int16)];
            Buffer.BlockCopy(sound_data, 0, buf, 0, buf.Length * sizeof(Int16));
            UInt32 sz8000 = (UInt32)buf.Length;

            bool result = false;
            for (UInt32 i = (UInt32)0; i < sz8000; i++)
            {
                bool tStop = testStopSignal(buf[i]);
                // Every sample is still processed after a hit, so the filter state keeps pace with
                // the audio.
                if (tStop) result = true;
            }

            return result;
        }
    }
}
