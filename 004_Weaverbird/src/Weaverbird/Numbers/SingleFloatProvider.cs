namespace Weaverbird.Numbers {
    /// <summary>
    /// Provides a single, unchanging number.
    /// </summary>
    public sealed class SingleFloatProvider : INumberProvider {
        /// <summary>
        /// Provider for "one".
        /// </summary>
        public static readonly SingleFloatProvider One = new SingleFloatProvider(1f);
        private readonly float value;

        /// <summary>
        /// Creates a provider that always returns the given value.
        /// </summary>
        /// <param name="value">The value to provide.</param>
        public SingleFloatProvider(float value) {
            this.value = value;
        }

        /// <summary>
        /// Returns infinite count.
        /// </summary>
        public override int Count {
            get { return -1; }
        }

        /// <summary>
        /// Returns the value.
        /// </summary>
        /// <param name="index">Provided by not relevant.</param>
        /// <returns>Returns the provided value.</returns>
        public override float this[int index] {
            get { return value; }
        }
    }
}
