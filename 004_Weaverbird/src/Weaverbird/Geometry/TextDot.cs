/*
 * A serializable value holding a point, a text and an optional colour, which can be added to a
 * document as geometry. Equality compares point and text within a precision and ignores colour,
 * and the hash code uses the same fields.
 */
using System;
using System.Drawing;
using System.Globalization;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Numbers;
using Weaverbird.Storage;

namespace Weaverbird.Geometry
{
    [Serializable]
    public struct TextDot: IGeometry, IPrecisionEquatable<TextDot>
    {
        private Wb3fPoint _pt;
        private string _txt;
        private Color _col;

        public TextDot(Wb3fPoint origin, string text) : this(origin, text, Color.Empty)
        {
        }

        public TextDot(Wb3fPoint origin, int number) : this(origin, number, Color.Empty)
        {
        }

        /// <summary>
        /// Formats with the invariant culture, so the label does not depend on the current
        /// culture's number formatting.
        /// </summary>
        public TextDot(Wb3fPoint origin, int number, Color color)
            : this(origin, number.ToString(CultureInfo.InvariantCulture), color)
        {
        }

        public TextDot(Wb3fPoint origin, string text, Color color)
        {
            this._pt = origin;
            this._txt = text;
            this._col = color;
        }

        public bool IsValid
        {
            // Needs a non-empty text and a valid point; a default instance, whose text is null, is
            // invalid.
            get { return !string.IsNullOrEmpty(this._txt) && this._pt.IsValid; }
        }

        public Wb3fPoint Point
        {
            get { return this._pt; }
            set { this._pt = value; }
        }

        public string Text
        {
            get { return this._txt; }
            set { this._txt = value; }
        }

        public Color Color
        {
            get { return this._col; }
            set { this._col = value; }
        }

        /// <summary>
        /// False for a dot made without a colour (Color.Empty).
        /// </summary>
        public bool HasColor
        {
            get { return !this._col.IsEmpty; }
        }

        #region IGeometry members

        public static bool Validate(TextDot obj)
        {
            return obj.IsValid;
        }

        public bool Equals(object obj, Numbers.IPrecision reference)
        {
            return obj is TextDot && this.Equals((TextDot) obj, reference);
        }

        /// <summary>
        /// The point is compared within the given precision, while text is compared exactly with
        /// ordinal ==. Colour plays no part, so two dots differing only in colour are equal.
        /// </summary>
        public bool Equals(TextDot obj, Numbers.IPrecision reference)
        {
            return this._pt.Equals(obj._pt, reference)
                   && (this._txt == obj._txt);
        }

        public override bool Equals(object obj)
        {
            // Plain Equals uses the zero-tolerance precision.
            return this.Equals(obj, Precision.ZeroToleranceInstance);
        }

        public override int GetHashCode()
        {
            // Colour is left out to match Equals; a null text contributes 0.
            return this._pt.GetHashCode() ^ (this._txt == null ? 0 : this._txt.GetHashCode());
        }

        public void SendToDocument(IDocument document)
        {
            // The cast boxes the struct, so the document receives a copy and later changes to this
            // value do not reach it.
            document.Add((IGeometry) this);
        }

        #endregion
    }
}
