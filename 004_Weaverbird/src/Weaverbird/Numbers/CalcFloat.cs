/*
 * Wraps one float and implements ICalculable<float> on it. Add, Multiply, Subtract and Negate
 * change the stored value in place, while the distance and dot-product methods only read it.
 * Because this is a struct, those changes apply to the instance they are called on.
 */
using System;

namespace Weaverbird.Numbers {
	public struct CalcFloat : ICalculable<float> {

		private float _inner;

		/// <summary>
		/// Returns the signed stored value as is, so a stored -2 gives -2, not 2.
		/// </summary>
		public float Length {
			get { return this._inner; }
		}
		public double PreciseLength {
			get { return this._inner; }
		}

		public float Value {
			get { return this._inner; }
			set { this._inner = value; }
		}

		public void Add(float o) {
			this._inner += o;
		}

		public void Add(float t, float mult) {
			this._inner += (t * mult);
		}

		/// <summary>
		/// The product is computed in double and only then narrowed to float for the addition.
		/// </summary>
		public void Add(float o, double mult) {
			this._inner += (float) (o * mult);
		}

		public float DistanceTo(float t) {
			return Math.Abs(t - this._inner);
		}
		public float DistanceToSquared(float t) {
			return (this._inner - t) * (this._inner - t);
		}

		public double DotProductToP(float t) {
			return this._inner * t;
		}
		public double DistanceToP(float t) {
			return Math.Abs(t - this._inner);
		}
		/// <summary>
		/// The subtraction and squaring run in float arithmetic, and the result is widened to
		/// double only on return.
		/// </summary>
		public double DistanceToSquaredP(float t) {
			return (this._inner - t) * (this._inner - t);
		}
		public float DotProductTo(float t) {
			return this._inner * t;
		}

		public void Multiply(float t) {
			this._inner *= t;
		}

		public void Multiply(double mult) {
			this._inner *= (float)mult;
		}

		public void Multiply(int o) {
			this._inner *= o;
		}

		public void Negate() {
			this._inner = -this._inner;
		}

		public void Subtract(float o) {
			this._inner -= o;
		}
	}
}
