/*
 * Two-way lookup: a key gives a value, and a value gives its key.
 */
using System;

namespace Weaverbird.Logic
{
    public interface IFreeTypeTranslator<KeyType, ValueType>
    {
        ValueType Retrieve(KeyType k);
        KeyType Retrieve(ValueType v);
    }
}
