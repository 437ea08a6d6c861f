namespace RaltaRo.Web
{
    // SKELETON: to be filled by the services work.
    public static class GetWebData
    {
        public static Task GetVersion() => Task.CompletedTask;
        public static Task GetChangelog() => Task.CompletedTask;
    }
}
