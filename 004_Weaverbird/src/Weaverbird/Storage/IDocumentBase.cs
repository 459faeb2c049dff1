/*
 * Abstract base for a geometry document. Subclasses supply storage, lookup by Guid or index, and
 * adding, replacing and removing entries. This class builds equality, hashing and copying into
 * another document on Count, Contains, the indexers and GetGuidEnumerable. Equality compares the
 * stored geometries id by id under a given precision, and the object override uses zero tolerance.
 */
using System;
using System.Collections.Generic;
using Weaverbird.Geometry;
using Weaverbird.Numbers;

namespace Weaverbird.Storage
{
    public abstract class IDocumentBase : IGeometry, IPrecisionEquatable, IValidable, IPrecisionEquatable<IDocument>, IDocument
    {
        public abstract int Count { get; }
        public abstract bool IsValid { get; }
        public abstract string Location { get; set; }
        public abstract string Name { get; set; }
        public abstract string Notes { get; set; }
        public abstract AttributedGeometry this[Guid id] { get; }
        public abstract AttributedGeometry this[int index] { get; }
        public abstract Guid Add(IGeometry geometry);
        public abstract Guid Add(IDocument document);
        public abstract void Clear();
        public abstract bool Contains(Guid id);
        public abstract IEnumerable<Guid> GetGuidEnumerable();
        public bool Equals(object other, IPrecision precision)
        {
            return other is IDocument && Equals((IDocument) other, precision);
        }

        /// <summary>
        /// Two documents are equal when their counts match, every id of this one exists in the
        /// other, and the geometries under each shared id are equal under the given precision. A
        /// missing id returns false at once, and a geometry mismatch stops the loop. Each geometry
        /// in this document must implement IPrecisionEquatable, because the cast on the comparison
        /// throws otherwise.
        /// </summary>
        public bool Equals(IDocument other, IPrecision precision)
        {
            bool a;
            if (other == null)
            {
                a = false;
            }
            else if (Count != other.Count)
            {
                a = false;
            }
            else
            {
                a = true;
                using (IEnumerator<Guid> enumerator = GetGuidEnumerable().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Guid current = enumerator.Current;
                        if (!other.Contains(current))
                        {
                            return false;
                        }
                        if (!((IPrecisionEquatable) this[current].Geometry).Equals(other[current].Geometry, precision))
                        {
                            a = false;
                            break;
                        }
                    }
                }
            }
            return a;
        }

        /// <summary>
        /// Delegates to the precision overload with the zero-tolerance precision instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj, Precision.ZeroToleranceInstance);
        }

        /// <summary>
        /// Hashes the count, which Equals compares, so two documents that Equals calls equal hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Count.GetHashCode();
        }

        /// <summary>
        /// Adds only the Geometry of each entry to the target, in this document's id order.
        /// Attributes are not passed along, and the Guids returned by the target's Add are
        /// discarded.
        /// </summary>
        public virtual void SendToDocument(IDocument document)
        {
            foreach (Guid guid in GetGuidEnumerable())
            {
                document.Add(this[guid].Geometry);
            }
        }

        public abstract void Replace(Guid id, IGeometry geometry);
        public abstract bool Remove(Guid id);
        /// <summary>
        /// Does nothing by default; subclasses may override it.
        /// </summary>
        public virtual void UpdateView()
        {
        }
    }
}
