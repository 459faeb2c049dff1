using Weaverbird.Logic;
using Weaverbird.Numbers;

namespace Weaverbird.Geometry.IWeshes
{
    /// <summary>
    /// Passes every call to the wrapped mesh and raises SettingFace and SettingVertex on writes;
    /// the points keep their type.
    /// </summary>
    internal sealed class WeshDecorator<T, U> : WeshTypeTranslatorDecorator<U, U, VoidTranslator<U>, T>
        where U : struct, IPrecisionEquatable<U>, ICalculable<U>
    {
        public WeshDecorator(IWrapperWesh<T, U> wesh)
            : base(wesh)
        {
        }
    }
}
