namespace RaltaRo
{
    // SKELETON: to be filled by the services work.
    public static class Themes
    {
        public static void SetMode(int index) { }
        public static void SetTheme(int id) { }
    }
}
