namespace RaltaRo
{
    // SKELETON: to be filled by the services work.
    public class Recorder
    {
        public bool isRecording;
        public Recorder(int deviceNumber, string folder, string fileName) { }
        public void StartRecording() { }
        public void StopRecording() { }
    }
}
