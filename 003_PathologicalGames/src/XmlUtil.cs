/*
 * Reads and writes XmlSerializer data, either plain or DES-encrypted, from Unity Resources when
 * the path contains the resource directory, or else from the file system. The untyped
 * DecryptDeserialize keeps the last loaded object per type in a shared locked dictionary that
 * GetContainer reads back. The generic Deserialize overloads return their result without storing
 * it there. Split and the validity checks help parse comma-separated config values, with "0"
 * treated as unset.
 */
#region using
using UnityEngine;

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Text;

using System.Security.Cryptography;
#endregion using

/// <summary>
/// XML工具类
/// </summary>
public class XmlUtil {

    /// <summary>
    /// A plain StringWriter reports UTF-16, so XmlSerializer would write encoding="utf-16" in the
    /// XML declaration; reporting UTF-8 keeps the declaration in line with the UTF-8 bytes that
    /// StreamWriter writes in Serialize.
    /// </summary>
    public class Utf8StringWriter : StringWriter {
        public override Encoding Encoding {
            get {
                return Encoding.UTF8;
            }
        }
    }

    //配置文件属性分隔符.
    public static readonly char Seperator = ',';

    //资源文件的资源目录，正式包中是指Resources目录，开发中可指向Asset资源目录.
    protected static readonly string resourcePath = "Assets/Resources/";

    //配置文件扩展名.
    public static readonly string extSource = ".xml";

    //序列化数据文件扩展名.
    public static readonly string extExport = ".bytes";

    //无效配置值.
    private static readonly string InvalidValueString = "0";

    public XmlUtil() {
    }

    public static bool IsXmlFile(string pathname) {
        // GetExtension keeps the dot and ToLower makes the test case-insensitive, so "Item.XML"
        // counts as XML.
        string ext = Path.GetExtension(pathname);
        return ext.ToLower() == extSource;
    }

    public static bool IsResourceFile(string pathname) {
        // A plain substring test on the forward-slash form "Assets/Resources/"; separators are not
        // normalized here, unlike in GetResourceFileName.
        return pathname.Contains(resourcePath);
    }

    //已加载的容器，按类型保存，供表格取用.
    private static readonly Dictionary<Type, object> containers = new Dictionary<Type, object>();

    public static bool IsValidString(string value) {
        // True only if at least one non-whitespace character is present: "  " gives false, " a "
        // gives true.
        return !string.IsNullOrEmpty(value) && value.Trim().Length > 0;
    }

    /// <summary>
    /// 最近一次加载的该类型容器，未加载时为 null.
    /// </summary>
    public static object GetContainer(Type type) {
        // The dictionary is shared static state that DecryptDeserialize writes, so reads take the
        // same lock; TryGetValue leaves null when the type was never loaded.
        lock (containers) {
            object container;
            containers.TryGetValue(type, out container);
            return container;
        }
    }

    public static object Deserialize(Type type, string filename) {
        return DecryptDeserialize(type, filename, null);
    }

    /// <summary>
    /// 反序列化并保存容器；key 为空时按明文读取. 文件不存在时返回 null.
    /// </summary>
    public static object DecryptDeserialize(Type type, string filename, string encryptionKey) {
        // Resource paths load a TextAsset by the name GetResourceFileName returns, which is
        // relative to Resources and has no extension; other paths are read from disk.
        Stream stream = null;
        if (IsResourceFile(filename)) {
            TextAsset textAsset = Resources.Load(GetResourceFileName(filename), typeof(TextAsset)) as TextAsset;
            if (textAsset != null) {
                stream = new MemoryStream(textAsset.bytes);
            }
        }
        else if (File.Exists(filename)) {
            stream = File.OpenRead(filename);
        }
        // A missing resource or file returns null and leaves any earlier cached container for this
        // type in place.
        if (stream == null) {
            return null;
        }

        using (stream) {
            Stream source = stream;
            // A null or empty key means the stream is read as plain XML.
            if (!string.IsNullOrEmpty(encryptionKey)) {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                // The ASCII bytes of the key serve as both key and IV; DES needs 8 bytes, so the
                // key must be 8 ASCII characters.
                ICryptoTransform ct = des.CreateDecryptor(ASCIIEncoding.ASCII.GetBytes(encryptionKey), ASCIIEncoding.ASCII.GetBytes(encryptionKey));
                source = new CryptoStream(stream, ct, CryptoStreamMode.Read);
            }
            // A parse or decryption error throws here, before the cache is touched.
            object container = new XmlSerializer(type).Deserialize(source);
            lock (containers) {
                // Overwrites the earlier entry for this type, so the most recent successful load
                // wins.
                containers[type] = container;
            }
            return container;
        }
    }

    public static bool IsValidValue(string value) {
        // Only the exact string "0" counts as unset; " 0" is valid because nothing is trimmed.
        return !string.IsNullOrEmpty(value) && !value.Equals(InvalidValueString);
    }

    public static string[] Split(string value) {
        string[] temp = null;
        if (IsValidValue(value)) {
            // Spaces are removed before splitting, so "1, 2,3" gives ["1","2","3"], while "1,,2"
            // keeps an empty entry. Null, empty or "0" input returns null, not an empty array.
            string tempStr = value.Replace(" ", string.Empty);
            temp = tempStr.Split(Seperator);
        }
        return temp;
    }

    public static string GetExportFileName(string pathname) {
        // "Config/item.xml" becomes "Config/item.bytes"; a path with no extension gets ".bytes"
        // appended.
        return Path.ChangeExtension(pathname, extExport);
    }

    protected static string GetResourceFileName(string pathname) {
        string name = string.Empty;
        // Backslashes are turned into forward slashes so Windows paths match the marker, e.g.
        // "C:\P\Assets\Resources\Config\item.xml" gives "Config/item".
        pathname = pathname.Replace('\\', '/');

        int index = pathname.LastIndexOf(resourcePath);
        // When the marker is absent the result stays an empty string.
        if (index >= 0) {
            name = pathname.Substring(index + resourcePath.Length);
            // Resources.Load names carry no extension, so it is cut off.
            if (Path.HasExtension(name)) {
                string ext = Path.GetExtension(name);
                name = name.Substring(0, name.Length - ext.Length);
            }
        }

        return name;
    }

    /// <summary>
    /// 序列化.
    /// </summary>
    /// <param name="filename">文件</param>
    /// <param name="obj">序列类型</param>
    public static void Serialize<T>(string filename, T obj) {
        // The XML is built in memory first and then written in one call; the StreamWriter creates
        // or overwrites the file.
        using (StreamWriter write = new StreamWriter(filename)) {
            using (StringWriter textWriter = new Utf8StringWriter()) {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                xmlSerializer.Serialize(textWriter, obj);
                write.Write(textWriter.ToString());
            }
        }
    }

    public static void Serialize<T>(string filename, T obj, string encryptionKey) {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        ICryptoTransform ct = des.CreateEncryptor(ASCIIEncoding.ASCII.GetBytes(encryptionKey), ASCIIEncoding.ASCII.GetBytes(encryptionKey));
        // FileMode.Create truncates an existing file. The CryptoStream is disposed inside the
        // FileStream's using, so the final padded block is flushed before the file closes.
        using (FileStream fs = System.IO.File.Open(filename, FileMode.Create)) {
            using (CryptoStream cs = new CryptoStream(fs, ct, CryptoStreamMode.Write)) {
                XmlSerializer xml = new XmlSerializer(typeof(T));
                xml.Serialize(cs, obj);
            }
        }
    }

    /// <summary>
    /// 反序列化.
    /// </summary>
    /// <param name="filename">文件</param>
    /// <returns>成功：反序列的类别 失败：null</returns>
    public static T Deserialize<T>(string filename) {
        // The result is returned without being stored in the container cache.
        if (IsResourceFile(filename)) {
            string resourceName = GetResourceFileName(filename);
            return DeserializeFromResource<T>(resourceName);
        }
        else {
            return DeserializeFromFile<T>(filename);
        }
    }

    public static T Deserialize<T>(string filename, string encryptionKey) {
        if (IsResourceFile(filename)) {
            string resourceName = GetResourceFileName(filename);
            return DeserializeFromResource<T>(resourceName, encryptionKey);
        }
        else {
            return DeserializeFromFile<T>(filename, encryptionKey);
        }
    }

    private static T DeserializeFromFile<T>(string filename) {
        FileInfo file = new FileInfo(filename);
        // A missing file gives default(T), which is null for reference types.
        if (file == null || !file.Exists) {
            return default(T);
        }

        // Parse errors are not caught here and reach the caller.
        using (FileStream stream = new FileStream(filename, FileMode.Open)) {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            object obj = xmlSerializer.Deserialize(stream);
            return (T)obj;
        }
    }

    private static T DeserializeFromFile<T>(string filename, string encryptionKey) {
        FileInfo file = new FileInfo(filename);
        if (file == null || !file.Exists) {
            return default(T);
        }

        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        ICryptoTransform ct = des.CreateDecryptor(ASCIIEncoding.ASCII.GetBytes(encryptionKey), ASCIIEncoding.ASCII.GetBytes(encryptionKey));
        using (FileStream fs = System.IO.File.Open(filename, FileMode.Open)) {
            using (CryptoStream cs = new CryptoStream(fs, ct, CryptoStreamMode.Read)) {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                return (T)xmlSerializer.Deserialize(cs);
            }
        }
    }

    private static T DeserializeFromResource<T>(string filename) {
        // Any error, including malformed XML, is logged and turned into a null result, so callers
        // cannot tell a missing resource from a broken one.
        try {
            string ext = Path.GetExtension(filename);
            if (!string.IsNullOrEmpty(ext)) {
                // Strips an extension if the name still has one, since Resources.Load expects
                // names without it.
                filename = filename.Remove(filename.Length - ext.Length, ext.Length);
            }

            TextAsset textAsset = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
            if (textAsset == null) {
                return default(T);
            }

            using (StringReader stream = new StringReader(textAsset.text)) {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                T obj = (T)xmlSerializer.Deserialize(stream);
                return obj;
            }
        }
        catch (Exception ex) {
            Debug.LogError("Error Occured: " + filename + "\n" + ex.Message);
            return (T)((object)null);
        }
    }

    /// <summary>
    /// Unlike the plain resource path, this one has no catch, so decryption and parse errors reach
    /// the caller.
    /// </summary>
    private static T DeserializeFromResource<T>(string filename, string encryptionKey) {
        string ext = Path.GetExtension(filename);
        if (!string.IsNullOrEmpty(ext)) {
            filename = filename.Remove(filename.Length - ext.Length, ext.Length);
        }

        TextAsset textAsset = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
        if (textAsset == null) {
            return default(T);
        }

        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        ICryptoTransform ct = des.CreateDecryptor(ASCIIEncoding.ASCII.GetBytes(encryptionKey), ASCIIEncoding.ASCII.GetBytes(encryptionKey));
        // The raw bytes are used rather than text, because the ciphertext is not valid text.
        using (MemoryStream ms = new MemoryStream(textAsset.bytes)) {
            using (CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Read)) {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                T obj = (T)xmlSerializer.Deserialize(cs);
                return obj;
            }
        }
    }

}//End of class
