/*
 * Translates colors both ways between the deep RGB and deep HSV types, passing alpha through
 * unchanged in each direction.
 */
using System.Diagnostics.Contracts;
using Weaverbird.Logic;

namespace Weaverbird.Numbers {
    public struct WbDeepHsvColorInstantiator : ITypeTranslator<WbDeepHsvColor, WbDeepRgbColor>, IFreeTypeTranslator<WbDeepHsvColor, WbDeepRgbColor> {
        public WbDeepHsvColor Retrieve(WbDeepRgbColor numberColor) {
            return new WbDeepHsvColor(numberColor.A, numberColor.R, numberColor.G, numberColor.B);
        }

        public WbDeepRgbColor Retrieve(WbDeepHsvColor numberColor) {

            int r, g, b;
            // HsvToRgb fills the three channels through out parameters, and alpha is copied
            // straight across.
            numberColor.HsvToRgb(out r, out g, out b);
            return new WbDeepRgbColor(numberColor.A, r, g, b);
        }
    }
}
