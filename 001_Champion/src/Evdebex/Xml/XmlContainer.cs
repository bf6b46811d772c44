/*
 * Base for XML-backed table types. The constraint T : XmlContainer<T> lets the static Load return
 * the derived type directly. Load gets the path from ContainerLoader and opens the file as-is for
 * local builds, or gzip-decompresses it into memory otherwise. It then deserializes the XML as T.
 * The stream is closed in finally, and exceptions reach the caller.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.IO.Compression;

namespace Evdebex.Xml
{
    public abstract class XmlContainer<T> where T : XmlContainer<T>
    {
        protected XmlContainer()
        {
        }

        public static T Load(string filenameWithoutPath, bool localBuild)
        {
            T container = null;
            Stream instream = null;

            try
            {
                ContainerLoader loader = ContainerLoader.instance;

                string path = ContainerLoader.GetTablePathName(filenameWithoutPath, localBuild);

                if (localBuild)
                {
                    instream = new FileStream(path, FileMode.Open);
                }
                else
                {
                    // Non-local builds expect gzip-compressed table files, so the whole file is
                    // read into memory and decompressed before parsing.
                    byte[] fileData = File.ReadAllBytes(path);
                    byte[] decompressed = fileData.DecompressGZip();
                    instream = new MemoryStream(decompressed);
                }

                XmlSerializer serializer = new XmlSerializer(typeof(T));
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Ignore;
                // DTDs are ignored and there is no resolver, so external entity or DTD references
                // are never fetched while the file is read.
                settings.XmlResolver = null;
                using (XmlReader xmlReader = XmlReader.Create(instream, settings))
                {
                    container = (T)serializer.Deserialize(xmlReader);
                }
            }
            finally
            {
                // Runs on both the success and the exception path, so the file handle is released
                // either way.
                if (instream != null) instream.Close();
            }

            return container;
        }
    }
}
