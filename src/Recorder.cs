using System.IO;
using NAudio.Wave;

namespace RaltaRo
{
    /// <summary>
    /// Records one audio input device into a WAV file, from StartRecording to StopRecording.
    /// </summary>
    public class Recorder
    {
        public bool isRecording;
        private readonly string filePath;
        private readonly WaveIn waveIn;
        private readonly ManualResetEventSlim stopped = new(false);
        private WaveFileWriter writer;

        public Recorder(int deviceNumber, string folder, string fileName)
        {
            filePath = Path.Combine(folder, fileName);

            // WaveIn raises RecordingStopped through the SynchronizationContext current when it is
            // made. Made without one, the event comes on the capture thread, so StopRecording can
            // wait for it on the UI thread without a deadlock.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            waveIn = new WaveIn { DeviceNumber = deviceNumber };
            SynchronizationContext.SetSynchronizationContext(context);

            waveIn.DataAvailable += (s, e) => writer.Write(e.Buffer, 0, e.BytesRecorded);
            waveIn.RecordingStopped += (s, e) =>
            {
                writer.Dispose();
                stopped.Set();
            };
        }

        public void StartRecording()
        {
            writer = new WaveFileWriter(filePath, waveIn.WaveFormat);
            waveIn.StartRecording();
            isRecording = true;
        }

        /// <summary>
        /// Returns once the WAV file is complete and closed.
        /// </summary>
        public void StopRecording()
        {
            waveIn.StopRecording();
            stopped.Wait();
            waveIn.Dispose();
            isRecording = false;
        }
    }
}
