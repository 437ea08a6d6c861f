namespace RaltaRo.Controller
{
    // SKELETON: to be filled by the data-layer work.
    public static class DeleteController
    {
        public static void DeleteWorkspace(string name) { }
    }
}
