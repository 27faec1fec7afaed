using System;
using Configuration;

namespace TigerCub
{
    /// <summary>
    /// An instrument's features, held in Features.isu in its folder. The file has the format and
    /// hash check of the program's licence, so a changed file loads with no feature enabled.
    /// </summary>
    public class InstrumentLicence : SoftwareLicence
    {
        public new enum FeatureId
        {
            /// <summary>
            /// PPB resolution (bit 0 of the configuration's Sensitivity)
            /// </summary>
            SY
        };

        public InstrumentLicence() : base("")
        {
        }

        public InstrumentLicence(string serialNo) : base(serialNo)
        {
        }

        public bool FeatureEnabled(FeatureId featureId)
        {
            return FeatureEnabled(featureId.ToString());
        }

        /// <summary>
        /// Adds the feature, or sets it when the licence already has it.
        /// </summary>
        public void AddFeature(string featureId, bool enabled, DateTime expiryDateUtc)
        {
            foreach (Feature f in Features)
            {
                if (f.id == featureId)
                {
                    f.Set(enabled, expiryDateUtc);
                    return;
                }
            }
            Feature feature = new Feature(featureId);
            feature.name = featureId;
            feature.Set(enabled, expiryDateUtc);
            Features.Add(feature);
        }

        /// <summary>
        /// Writes the licence unless the file already holds a valid licence for the same holder
        /// with each of these features in the same state.
        /// </summary>
        public void WriteFileIfNeeded(string fileName)
        {
            InstrumentLicence current = new InstrumentLicence();
            current.LoadFromFile("", fileName);

            bool needed = !current.Valid() || current.LicenceHolder != LicenceHolder;
            foreach (Feature f in Features)
            {
                if (current.FeatureEnabled(f.id) != f.Enabled())
                    needed = true;
            }
            if (!needed)
                return;

            try
            {
                System.IO.File.WriteAllText(fileName, Serialize());
            }
            catch (Exception e)
            {
                log4net.LogManager.GetLogger(typeof(InstrumentLicence)).Error("Problem writing " + fileName + ": " + e.Message);
            }
        }
    }
}
