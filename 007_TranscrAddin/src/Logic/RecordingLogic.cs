/*
 * Looks up the unsigned volume control for a wave-in device's mixer and returns null when none is
 * found. Windows major version 6 and later map the wave-in id to a mixer id and search one
 * destination, chosen by channelNumber. Earlier versions open a Mixer on the device id itself and
 * search the microphone sources under wave-in destinations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using NAudio.Mixer;

namespace TranscrAddin.Logic
{
    public class RecordingLogic
    {
        public static UnsignedMixerControl TryGetVolumeControl(int deviceId, int channelNumber)
        {
            // Negative device ids return null before any mixer is queried.
            if (deviceId < 0)
            {
                return null;
            }
            var id = MixerLine.GetMixerIdForWaveIn(deviceId);
            var mixers = new List<Mixer>(Mixer.Mixers);

            if (Environment.OSVersion.Version.Major >= 6) // Vista and over
            {
                // channelNumber picks the destination line on the mixer that MixerLine mapped from
                // the wave-in id.
                var destination = mixers[id].GetDestination(channelNumber);

                foreach (var control in destination.Controls)
                {
                    // Only the first Volume control is considered. If it is not an
                    // UnsignedMixerControl, the loop breaks and the method returns null without
                    // trying later controls.
                    if (control.ControlType == MixerControlType.Volume)
                    {
                        var umc = control as UnsignedMixerControl;
                        if (umc == null)
                        {
                            break;
                        }
                        return umc;
                    }
                }
            }
            else
            {
                var mixer = new Mixer(deviceId);
                foreach (var destination in mixer.Destinations.Where(d => d.ComponentType == MixerLineComponentType.DestinationWaveIn))
                {
                    foreach (var source in destination.Sources.Where(source => source.ComponentType == MixerLineComponentType.SourceMicrophone))
                    {
                        foreach (var control in source.Controls.Where(control => control.ControlType == MixerControlType.Volume))
                        {
                            // Returns the first volume control on the first microphone source; the
                            // cast yields null if that control is not unsigned.
                            return control as UnsignedMixerControl;
                        }
                    }
                }
            }
            return null;
        }
    }
}
