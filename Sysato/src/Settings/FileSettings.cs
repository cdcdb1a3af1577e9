namespace Sysato.Settings
{
    using System.IO;
    using System.Xml.Serialization;

    using Sysato.Outlook.Infrastructure.Settings;

    /// <summary>
    /// Stores one settings object of type T as XML in a file; Load with getCached true gives the
    /// object last loaded or saved, so changes made to Item can be saved back.
    /// </summary>
    public class FileSettings<T> : Settings<T> where T : class
    {
        private readonly string path;

        private T cacheItem;

        public FileSettings(string path)
        {
            this.path = path;
        }

        public override void Save(T item)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(this.path));
            using (var writer = new StreamWriter(this.path))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, item);
            }

            this.cacheItem = item;
        }

        public override T Load(bool? getCached = null)
        {
            if (getCached == true && this.cacheItem != null)
            {
                return this.cacheItem;
            }

            if (!File.Exists(this.path))
            {
                return null;
            }

            using (var reader = new StreamReader(this.path))
            {
                this.cacheItem = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }

            return this.cacheItem;
        }

        public override void Clear()
        {
            File.Delete(this.path);
            this.cacheItem = null;
        }
    }
}
