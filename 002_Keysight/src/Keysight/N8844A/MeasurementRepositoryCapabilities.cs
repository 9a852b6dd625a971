/*
 * Describes what a measurement repository supports: a version string, two feature flags and a
 * fixed list of measurement type names that CanHandleMeasurementType checks against.
 */
using System;

namespace Keysight.N8844A
{
    public class MeasurementRepositoryCapabilities
    {
        internal MeasurementRepositoryCapabilities(string[] supportedMeasurementTypes)
        {
            _supportedMeasurementTypes = supportedMeasurementTypes;
        }

        public string Version { get; internal set; }
        public bool SupportsAnalysis { get; internal set; }
        public bool RequiresAuthentication { get; internal set; }
        public bool CanHandleMeasurementType(string measurementType)
        {
            // Only the argument is lowercased, so a match needs the stored names to be lowercase,
            // as the client supplies them; a null argument throws.
            return Array.Exists(_supportedMeasurementTypes, element => element == measurementType.ToLower());
        }

        private string[] _supportedMeasurementTypes;
    }
}
