using System;
using System.IO;

using Quarevo.Logger;
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    /**
     * This class represents a serializable object.
     */
    public abstract class MbJsonable
    {
        /**
         * This method transforms an object to Json.
         */
        public abstract JSONNode toJson();

        /**
         * This method parses a given Json object and sets current object's attributes.
         */
        protected abstract void parseNode(JSONNode pJson);

        /**
         * This method transforms an object to Json string.
         */
        public string toJsonString()
        {
            // Compact form; toJsonNiceString passes an empty prefix for indented output.
            return toJson().ToString();
        }

        /**
         * This method transforms an object to Json string.
         */
        public string toJsonNiceString()
        {
            return toJson().ToString(string.Empty);
        }

        /**
         * This method parses a given Json string and returns an object.
         */
        public static T ParseString<T>(string pJson) where T : MbJsonable, new()
        {
            // Parse errors from the library propagate to the caller.
            JSONNode parsed = JSONNode.Parse(pJson);
            return ParseNode<T>(parsed);
        }

        /**
         * This method parses a given Json object and returns an object.
         */
        public static T ParseNode<T>(JSONNode pJson) where T : MbJsonable, new()
        {
            // A null node yields a default-constructed object, never null.
            T tmp = new T();
            if (pJson != null)
            {
                tmp.parseNode(pJson);
            }
            return tmp;
        }

        /**
         * This method copies a given object and returns its clone.
         */
        public static T Copy<T>(T pSrc) where T : MbJsonable, new()
        {
            // Deep copy by JSON round trip; fields that toJson leaves out are not copied.
            return ParseString<T>(pSrc.toJsonString());
        }

        /**
         * This method serializes the object's representation in the given file.
         */
        public bool write(string pFileName)
        {
            // Any exception while writing is logged and reported as false instead of being
            // rethrown.
            bool success = true;
            try
            {
                MbUtilities.WriteFileContent(pFileName, toJson().ToString(string.Empty));
            }
            catch (Exception)
            {
                success = false;
                MbLogger.LogError("MbJsonable.write: fail to write " + pFileName + " file");
            }
            return success;
        }

        /**
         * This method deserializes the file's content to the object.
         */
        public static T read<T>(string pFileName) where T : MbJsonable, new()
        {
            // Returns null on any read or parse failure, unlike ParseNode which never returns
            // null.
            T jsonObject = default(T);
            try
            {
                // The file is read whole and closed before parsing.
                jsonObject = ParseNode<T>(JSONNode.Parse(File.ReadAllText(pFileName)));
            }
            catch (Exception)
            {
                jsonObject = default(T);
                MbLogger.LogError("MbJsonable.Read: fail to read " + pFileName + " file");
            }
            return jsonObject;
        }
    }
}
