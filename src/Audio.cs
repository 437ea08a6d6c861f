using NAudio.Wave;

namespace RaltaRo
{
    /// <summary>
    /// Lists the audio input devices.
    /// </summary>
    public static class Audio
    {
        /// <summary>
        /// Refills Utilities.audioDevices with the input devices' names, index = device number.
        /// </summary>
        public static void GetAudioInputDevices()
        {
            Utilities.audioDevices.Clear();
            for (int i = 0; i < WaveIn.DeviceCount; i++)
            {
                Utilities.audioDevices.Add(WaveIn.GetCapabilities(i).ProductName);
            }
        }
    }
}
