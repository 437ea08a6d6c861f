namespace RaltaRo
{
    // SKELETON: to be filled by the services work.
    public static class Audio
    {
        public static void GetAudioInputDevices() { }
    }
}
