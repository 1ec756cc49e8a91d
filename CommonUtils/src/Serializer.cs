using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace CommonUtils
{
    /// <summary>
    /// XML files of settings objects. Reading never throws: a missing or broken file returns
    /// false and leaves the object as it was, or a new default object when it was null.
    /// Writing goes through a temporary file, so a failed write keeps the previous file.
    /// </summary>
    public static class Serializer
    {
        public static bool Serialize<T>(string fileName, T obj)
        {
            return Serialize(typeof(T), fileName, obj);
        }

        public static bool Serialize(Type type, string fileName, object obj)
        {
            string tmp = fileName + ".tmp";
            try
            {
                string dir = Path.GetDirectoryName(fileName);
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                using (StreamWriter writer = new StreamWriter(tmp, false, Encoding.UTF8))
                {
                    new XmlSerializer(type).Serialize(writer, obj);
                }
                File.Copy(tmp, fileName, true);
                File.Delete(tmp);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException)
            {
                return false;
            }
        }

        public static bool Deserialize<T>(string fileName, ref T obj)
        {
            object o = obj;
            bool done = Deserialize(typeof(T), fileName, ref o);
            obj = (T)o;
            return done;
        }

        public static bool Deserialize(Type type, string fileName, ref object obj)
        {
            try
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    obj = new XmlSerializer(type).Deserialize(stream);
                    return true;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException
                                       || ex is InvalidOperationException || ex is XmlException)
            {
                if (obj == null && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    obj = Activator.CreateInstance(type);
                }
                return false;
            }
        }
    }

    /// <summary>XML files of objects that hold derived types (extraTypes). Errors are thrown.</summary>
    public static class GenericSerializer
    {
        public static T Open<T>(string fileName, Type[] extraTypes)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T), extraTypes ?? Type.EmptyTypes);
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                return (T)serializer.Deserialize(stream);
            }
        }

        /// <summary>Uses serializer when given, else one built for T and extraTypes.</summary>
        public static void SaveAs<T>(T obj, string fileName, Encoding encoding, Type[] extraTypes, XmlSerializer serializer)
        {
            if (serializer == null)
            {
                serializer = new XmlSerializer(typeof(T), extraTypes ?? Type.EmptyTypes);
            }
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = encoding ?? Encoding.UTF8;
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(fileName, settings))
            {
                serializer.Serialize(writer, obj);
            }
        }
    }
}
