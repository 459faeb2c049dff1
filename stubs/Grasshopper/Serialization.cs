// Stand-in for the visual-programming host's file layer (namespace GH_IO.Serialization): the reader
// and writer the host hands to components when it opens or saves a file. The stand-in host saves no
// files, so nothing here implements them. Not the host's code; written from the calls.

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
    }
}
