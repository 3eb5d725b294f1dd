/*
 * Root settings object that bundles an app settings instance and a web settings instance with a
 * format version and a UTC timestamp, each behind a plain get/set property.
 */
using System;
using System.Data.Common;

namespace QlmUtils
{
    /// <summary>
    /// JSON Settings object
    /// </summary>
    public class QlmJsonSettings
    {
        public const int CurrentVersion = 2;

        QlmAppJsonSettings _QlmApp = new QlmAppJsonSettings();
        public QlmAppJsonSettings QlmApp
        {
            get { return _QlmApp; }
            set { _QlmApp = value; }
        }

        QlmWebJsonSettings _QlmWeb = new QlmWebJsonSettings();
        public QlmWebJsonSettings QlmWeb
        {
            get { return _QlmWeb; }
            set { _QlmWeb = value; }
        }
        //version of this settings -- useful for implementing upgrades in the future
        int _SettingsVersion = CurrentVersion;
        /// <summary>
        /// Starts at CurrentVersion (2) but keeps any assigned value, so comparing it with
        /// CurrentVersion shows whether loaded data carries another version.
        /// </summary>
        public int SettingsVersion
        {
            get {
                return _SettingsVersion;
            }
            set { _SettingsVersion = value; }
        }

        DateTime _LastModified = DateTime.UtcNow;
        /// <summary>
        /// Captured once in UTC at construction; nothing here refreshes it when other properties
        /// change.
        /// </summary>
        public DateTime LastModified
        {
            get { return _LastModified; }
            set { _LastModified = value; }
        }
    }
}
