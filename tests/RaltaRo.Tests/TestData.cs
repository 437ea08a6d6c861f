using RaltaRo.Controller;
using Xunit;

// The tested classes share static state (Utilities, DataHandler.path): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RaltaRo.Tests
{
    /// <summary>
    /// Gives each test an empty data folder of its own as DataHandler.path and empty note lists,
    /// and removes the folder afterwards.
    /// </summary>
    public abstract class TestData : IDisposable
    {
        protected readonly string root = Path.Combine(Path.GetTempPath(), "raltaro-tests-" + Guid.NewGuid().ToString("N"));

        protected TestData()
        {
            Directory.CreateDirectory(root);
            DataHandler.path = root;
            Utilities.listNotes = [];
            Utilities.listNotePads = [];
            Utilities.pages = [];
            Utilities.currentNotesIndex = -1;
        }

        public void Dispose()
        {
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
            GC.SuppressFinalize(this);
        }
    }
}
