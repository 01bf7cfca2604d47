using System.Text.Json;

namespace Fenrevel.Core.Files
{
    /// <summary>
    /// A file holding one object of <typeparamref name="T"/> as JSON.
    /// </summary>
    public class JsonFile<T> : FileSystemFile where T : class
    {
        public JsonFile(string path) : base(path) { }

        /// <summary>
        /// Reads the object, or null when the file does not exist.
        /// </summary>
        public virtual T? Read() => Exists ? JsonSerializer.Deserialize<T>(File.ReadAllText(FullPath)) : null;

        public virtual void Write(T data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FullPath)));
            File.WriteAllText(FullPath, JsonSerializer.Serialize(data));
        }
    }
}
