// Stand-in for the visual-programming host's file layer (namespace GH_IO.Serialization): a chunk of
// named, indexed items and child chunks, kept in dictionaries, that serves as reader and writer.
// Not the host's code; written from the calls.
using System.Collections.Generic;

namespace GH_IO.Serialization
{
    public enum GH_Message_Type
    {
        error,
    }

    public interface GH_IReader
    {
        /// <summary>Null when there is no such chunk.</summary>
        GH_IReader FindChunk(string name, int index);

        /// <summary>False, leaving value unchanged, when there is no such item (index 0).</summary>
        bool TryGetInt32(string name, ref int value);

        /// <summary>0 when there is no such item.</summary>
        int GetInt32(string name, int index);

        bool TryGetBoolean(string name, ref bool value);

        void AddMessage(string message, GH_Message_Type type);
    }

    public interface GH_IWriter
    {
        void SetInt32(string name, int index, int value);

        void SetBoolean(string name, int index, bool value);

        GH_IWriter CreateChunk(string name, int index);
    }

    public class GH_Chunk : GH_IReader, GH_IWriter
    {
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>();
        private readonly Dictionary<string, GH_Chunk> _chunks = new Dictionary<string, GH_Chunk>();

        private static string Key(string name, int index)
        {
            return name + "\u0000" + index;
        }

        public GH_IReader FindChunk(string name, int index)
        {
            GH_Chunk chunk;
            return _chunks.TryGetValue(Key(name, index), out chunk) ? chunk : null;
        }

        public GH_IWriter CreateChunk(string name, int index)
        {
            var chunk = new GH_Chunk();
            _chunks[Key(name, index)] = chunk;
            return chunk;
        }

        public bool TryGetInt32(string name, ref int value)
        {
            object item;
            if (!_items.TryGetValue(Key(name, 0), out item) || !(item is int))
                return false;
            value = (int)item;
            return true;
        }

        public int GetInt32(string name, int index)
        {
            object item;
            return _items.TryGetValue(Key(name, index), out item) && item is int ? (int)item : 0;
        }

        public bool TryGetBoolean(string name, ref bool value)
        {
            object item;
            if (!_items.TryGetValue(Key(name, 0), out item) || !(item is bool))
                return false;
            value = (bool)item;
            return true;
        }

        public void SetInt32(string name, int index, int value)
        {
            _items[Key(name, index)] = value;
        }

        public void SetBoolean(string name, int index, bool value)
        {
            _items[Key(name, index)] = value;
        }

        /// <summary>No host reads the messages back here.</summary>
        public void AddMessage(string message, GH_Message_Type type)
        {
        }
    }
}
