namespace Quarevo.Statistics
{
    using System;
    using System.IO;
    using Quarevo.Logger;
    using Quarevo.Configuration;

    /// <summary>
    /// Statistics class.
    /// </summary>
    public class MbStatistics : MbIConfigurable
    {
        /**
         * Statistic file name.
         */
        protected static readonly string C_STATISTIC_FILE_NAME = "Statistics.txt";
        /**
         * Time usage key.
         */
        protected static readonly string C_TIME_USAGE_STAT     = "TIME_USAGE";
        /**
         * Deployment path.
         */
        protected string                 mSubPath;
        /**
         * Application data path.
         */
        protected string                 mAppDataPath;
        /**
         * Local statistics.
         */
        protected MbIConfiguration       mStatistics;

        /**
         * Default constructor.
         * \param pConfig Configuration to use to load statistics informations.
         */
        public MbStatistics(MbConfiguration pConfig)
        {
            // Statistics live under the user's roaming application data folder plus a configured
            // sub-folder.
            mAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            mSubPath     = string.Empty;
            mStatistics  = new MbConfigurationINI();
            
            // Loading reads the sub-path and the statistics file at once.
            loadConfiguration(pConfig);
        }

        /**
         * Update configuration keys associated to statistics.
         * \param pConfig Configuration to store statistics informations.
         */
        public void updateConfiguration(MbConfiguration pConfig)
        {
            if(pConfig != null)
            {
                MbLogger.LogInfo("Updating statistics informations.");
                // Only the sub-path is written to the configuration; usage time stays in its own
                // file.
                pConfig.setKeyValue("Statistics", "subpath", mSubPath);
            }
        }

        /**
         * Load configuration and initialize statistics.
         * \param pConfig Configuration to load statistics informations from.
         */
        public void loadConfiguration(MbConfiguration pConfig)
        {
            if(pConfig != null)
            {
                MbLogger.LogInfo("Loading statistics informations.");
                // Changing the sub-path reloads statistics from the new file.
                setSubPath(pConfig.getKeyValue("Statistics", "subpath"));
            }
        }

        /**
         * Set new deployment path.
         * \param pSubPath New desction path.
         */
        protected void setSubPath(string pSubPath)
        {
            mSubPath = pSubPath;
            // The folder and file must exist before load.
            checkAndCreateFolderIfNecessary();
            mStatistics.load(getFullPath());
        }

        /**
         * Add usage time to main statistics.
         * \param pTime Time in millisecond to add.
         */
        public void addUsageTime(int pTime)
        {
            // Each addition reads and then saves the file; adding time is a read-modify-write with
            // no locking.
            setUsageTime(getUsageTime() + pTime);
        }

        /**
         * Get usage time in millisecond.
         * \return Usage time.
         */
        public int getUsageTime()
        {
            string lValue = mStatistics.getKeyValue(C_TIME_USAGE_STAT, C_TIME_USAGE_STAT);
            // A missing or empty key counts as zero; a non-numeric value makes Convert.ToInt32
            // throw.
            if(!string.IsNullOrEmpty(lValue))
                return(Convert.ToInt32(lValue));
            else
                return(0);
        }

        /**
         * Reset usage time.
         */
        public void resetUsageTime()
        {
            setUsageTime(0);
        }

        /**
         * Replace usage time in statistics.
         * \param pTime Time to replace.
         */
        protected void setUsageTime(int pTime)
        {
            // Negative totals are dropped without saving, so an int overflow to negative leaves
            // the old value.
            if(pTime >= 0)
            {
                mStatistics.setKeyValue(C_TIME_USAGE_STAT, C_TIME_USAGE_STAT, pTime.ToString());
                // Every change is saved immediately.
                mStatistics.save();
            }
        }

        /**
         * Create deployment folder if necessary.
         */
        protected void checkAndCreateFolderIfNecessary()
        {
            // With an empty sub-path nothing is created; the paths then resolve directly under
            // application data.
            if(mSubPath != string.Empty)
            {
                if(!MbUtilities.ExistsFolder(getFolderPath()))
                {
                    Directory.CreateDirectory(getFolderPath());
                    MbLogger.LogInfo("Creating statistics folder in " + getFolderPath());
                }

                if(!MbUtilities.ExistsFile(getFullPath()))
                {
                    // An empty file is created so load has something to read.
                    MbUtilities.WriteFileContent(getFullPath(), string.Empty);
                    MbLogger.LogInfo("Creating statistics file in " + getFullPath());
                }
            }
        }

        /**
         * Get deployment folder path.
         * \return Deployment folder path.
         */
        protected string getFolderPath()
        {
            return(Path.Combine(mAppDataPath, mSubPath));
        }

        /**
         * Get statistic file path.
         * \return Statistic file path.
         */
        protected string getFullPath()
        {
            // Full path is the folder path plus the file name.
            return(Path.Combine(getFolderPath(), C_STATISTIC_FILE_NAME));
        }
    }
}
