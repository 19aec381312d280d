/*
 * Chooses between the legacy packer/unpacker classes and the Bsh ones. It decides once, in the
 * constructor, from the caller's preference and from processor-architecture support. Every Get
 * method then applies that choice and a compatibility flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorreVik.Eulear.Utilities
{
    public class VariableBitValuePackerFactory
    {
        private readonly bool useLegacyFormatters;
        private readonly bool enforceDelphiCompatibility;

        public VariableBitValuePackerFactory(bool preferLegacyFormatters)
        {
            // The legacy classes are used when asked for or when either Bsh type reports an
            // unsupported architecture.
            useLegacyFormatters = preferLegacyFormatters || !BshVariableBitValuesPacker.IsSupportedProcessorArchitecture ||
                                  !BshVariableBitValuesUnpacker.IsSupportedProcessorArchitecture;
            // When legacy classes are used only because the architecture lacks support, the
            // compatibility flag is forced on regardless of the caller's argument.
            enforceDelphiCompatibility = !preferLegacyFormatters;
        }

        public IVariableBitValuesPacker GetPacker(bool preferDelphiCompatibility = false)
        {

            if (useLegacyFormatters)
                return new VariableBitValuesPacker(preferDelphiCompatibility || enforceDelphiCompatibility);

            return new BshVariableBitValuesPacker();
        }

        public IVariableBitValuesUnpacker GetUnpacker(IEnumerable<int> packedData, int packedWordBitLength,
            bool preferDelphiCompatibility = false)
        {

            if (useLegacyFormatters)
                return new VariableBitValuesUnpacker(packedData, packedWordBitLength, preferDelphiCompatibility || enforceDelphiCompatibility);

            return new BshVariableBitValuesUnpacker(packedData, packedWordBitLength);
        }

        public IVariableBitValuesUnpacker GetUnpacker(IEnumerable<long> packedData, int packedWordBitLength,
             bool preferDelphiCompatibility = false)
        {

            if (useLegacyFormatters)
                return new VariableBitValuesUnpacker(packedData, packedWordBitLength, preferDelphiCompatibility || enforceDelphiCompatibility);

            // The Bsh unpacker accepts only ints, so each long is cast before being passed on.
            return new BshVariableBitValuesUnpacker(packedData.Select(l => (int) l), packedWordBitLength);
        }

        public static VariableBitValuePackerFactory LegacyInstance { get { return lazyLegacyInstance.Value; } }

        /// <summary>
        /// Built on first access and then shared, with legacy formatters preferred.
        /// </summary>
        private static readonly Lazy<VariableBitValuePackerFactory> lazyLegacyInstance = new Lazy<VariableBitValuePackerFactory>(() => new VariableBitValuePackerFactory(true));
    }
}
