/*
 * Document of geometry entries, each reached by Guid or by position as AttributedGeometry. Add
 * accepts a geometry or another document and returns a Guid, which Replace, Remove and Contains
 * then take. The document is itself an IGeometry, so one document can be added into another.
 */
using System;
using System.Collections.Generic;
using Weaverbird.Geometry;
using Weaverbird.Numbers;
using System.Collections;

namespace Weaverbird.Storage
{
    /// <summary>
    /// Interface of the interior for the Document classs of all Weaverbird solids
    /// </summary>
    public interface IDocument : IGeometry
    {
        int Count { get;}
        /// <summary>
        /// Two indexers address the same entries: one by the Guid that Add returns, the other by
        /// position from 0 to Count minus 1.
        /// </summary>
        AttributedGeometry this[Guid guid] { get;}
        AttributedGeometry this[int index] { get;}

        /// <summary>
        /// This overload lets a whole document nest as one entry with its own Guid.
        /// </summary>
        Guid Add(IDocument weaverbirdDocument);
        Guid Add(IGeometry weaverbirdSolid);
        string Location { get; set;}
        string Name { get; set;}
        string Notes { get; set;}
        void UpdateView();
        void Clear();
        bool Contains(Guid guid);
        IEnumerable<Guid> GetGuidEnumerable();
        bool Remove(Guid guid);
        void Replace(Guid guid, IGeometry geometry);
    }
}
