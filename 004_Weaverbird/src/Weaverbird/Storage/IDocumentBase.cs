using System;
using System.Collections.Generic;
using Weaverbird.Geometry;
using Weaverbird.Numbers;

namespace Weaverbird.Storage
{
    /// <summary>
    /// Base for geometry documents: equality compares contents by guid and geometry within a
    /// precision, not by reference.
    /// </summary>
    public abstract class IDocumentBase : IGeometry, IPrecisionEquatable, IValidable, IPrecisionEquatable<IDocument>, IDocument
    {
        public abstract int Count { get; }
        public abstract bool IsValid { get; }
        public abstract string Location { get; set; }
        public abstract string Name { get; set; }
        public abstract string Notes { get; set; }
        public abstract AttributedGeometry this[Guid guid_0] { get; }
        public abstract AttributedGeometry this[int int_0] { get; }
        public abstract Guid Add(IGeometry igeometry_0);
        public abstract Guid Add(IDocument idocument_0);
        public abstract void Clear();
        public abstract bool Contains(Guid guid_0);
        public abstract IEnumerable<Guid> GetGuidEnumerable();
        public bool Equals(object object_0, IPrecision iprecision_0)
        {
            return object_0 is IDocument && Equals((IDocument) object_0, iprecision_0);
        }

        /// <summary>
        /// Documents are equal only when counts match and every guid here exists in the other with
        /// geometry equal within the given precision; a null document is never equal.
        /// </summary>
        public bool Equals(IDocument idocument_0, IPrecision iprecision_0)
        {
            bool a;
            if (idocument_0 == null)
            {
                a = false;
            }
            else if (Count != idocument_0.Count)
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
                        // A guid missing from the other document ends the comparison at once,
                        // since equal counts alone do not prove the same keys.
                        if (!idocument_0.Contains(current))
                        {
                            return false;
                        }
                        // Casts the stored geometry to IPrecisionEquatable, so geometry that does
                        // not implement it throws here instead of comparing unequal.
                        if (!((IPrecisionEquatable) this[current].Geometry).Equals(idocument_0[current].Geometry, iprecision_0))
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
        /// Plain Equals means exact equality, using the zero-tolerance precision.
        /// </summary>
        public override bool Equals(object object_0)
        {
            return Equals(object_0, Precision.ZeroToleranceInstance);
        }

        /// <summary>
        /// Mixes in base.GetHashCode, which is reference-based unless overridden, so two documents
        /// that Equals calls equal can still hash differently.
        /// </summary>
        public override int GetHashCode()
        {
            return ((base.GetHashCode() ^ Count.GetHashCode()) ^ IsValid.GetHashCode());
        }

        /// <summary>
        /// Adds each geometry to the target under whatever guid the target assigns; attributes of
        /// the stored entries are not passed on.
        /// </summary>
        public virtual void SendToDocument(IDocument idocument_0)
        {
            foreach (Guid guid in GetGuidEnumerable())
            {
                idocument_0.Add(this[guid].Geometry);
            }
        }

        public abstract void Replace(Guid guid_0, IGeometry igeometry_0);
        public abstract bool Remove(Guid guid_0);
        public virtual void UpdateView()
        {
        }
    }
}
