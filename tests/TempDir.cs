using System;
using System.IO;
using Xunit;

// The code under test keeps its state in statics (Common.CurrentLanguageFile, GlobalHelper,
// ListFilesFilter, XMLHelper.si) and reads HOME through the Documents folder: run one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CamScan.Tests
{
    /// <summary>A fresh folder per test, removed afterwards.</summary>
    public abstract class TempDir : IDisposable
    {
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "camscan-tests-" + Guid.NewGuid().ToString("N"));

        protected TempDir()
        {
            Directory.CreateDirectory(Dir);
        }

        protected string Write(string name, string text)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        protected string Write(string name, byte[] data)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        public virtual void Dispose()
        {
            Directory.Delete(Dir, true);
        }
    }
}
