// Stand-in for the PCLStorage package, which no registry here serves: a small working
// replacement on System.IO with only the members that SaveDataManager calls.
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum CreationCollisionOption { ReplaceExisting, OpenIfExists }

    public enum ExistenceCheckResult { NotFound, FileExists }

    public interface IFile
    {
        Task<string> ReadAllTextAsync();
        Task WriteAllTextAsync(string contents);
    }

    public interface IFolder
    {
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
        Task<ExistenceCheckResult> CheckExistsAsync(string name);
        Task<IFile> GetFileAsync(string name);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    }

    public class FileSystem
    {
        private static readonly FileSystem current = new FileSystem();

        public static FileSystem Current { get { return current; } }

        /// <summary>The per-user local application data folder.</summary>
        public IFolder LocalStorage
        {
            get { return new LocalFolder(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)); }
        }
    }

    internal class LocalFolder : IFolder
    {
        public string Path { get; private set; }

        public LocalFolder(string path)
        {
            Path = path;
        }

        /// <summary>
        /// The option is ignored here and an existing folder keeps its contents, whereas PCLStorage
        /// deletes and recreates it for ReplaceExisting; all methods in this stub also work
        /// synchronously and return already completed tasks.
        /// </summary>
        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            string path = System.IO.Path.Combine(Path, desiredName);
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new LocalFolder(path));
        }

        public Task<ExistenceCheckResult> CheckExistsAsync(string name)
        {
            string path = System.IO.Path.Combine(Path, name);
            return Task.FromResult(File.Exists(path) ? ExistenceCheckResult.FileExists : ExistenceCheckResult.NotFound);
        }

        public Task<IFile> GetFileAsync(string name)
        {
            string path = System.IO.Path.Combine(Path, name);
            // A missing file throws here, during the call itself, whereas the library reports it
            // through the returned task.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("file not found: " + path);
            }
            return Task.FromResult<IFile>(new LocalFile(path));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            string path = System.IO.Path.Combine(Path, desiredName);
            if (!File.Exists(path) || option == CreationCollisionOption.ReplaceExisting)
            {
                File.WriteAllText(path, "");
            }
            return Task.FromResult<IFile>(new LocalFile(path));
        }
    }

    internal class LocalFile : IFile
    {
        public string Path { get; private set; }

        public LocalFile(string path)
        {
            Path = path;
        }

        public Task<string> ReadAllTextAsync()
        {
            return Task.FromResult(File.ReadAllText(Path));
        }

        public Task WriteAllTextAsync(string contents)
        {
            File.WriteAllText(Path, contents);
            return Task.FromResult(0);
        }
    }
}
