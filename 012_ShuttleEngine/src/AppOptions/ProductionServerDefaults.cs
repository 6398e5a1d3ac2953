/*
 * Holds the production-server warning settings as plain stored values, with no checks and no
 * logging. Nothing in this class decides when a warning or reminder happens.
 */
namespace ShuttleEngine.AppOptions
{
    using System;

    public sealed class ProductionServerDefaults
    {
        private bool _enableProdServerWarning;
        /// <summary>
        /// Kept as a single string and never split or parsed here, so its separator format is up to
        /// whatever code reads it.
        /// </summary>
        private string _prodServerList = string.Empty;
        private bool _remindMeLater;
        /// <summary>
        /// Starts at DateTime.MinValue, which compares earlier than any real date a caller stores.
        /// </summary>
        private DateTime _lastReminderDate = DateTime.MinValue;

        public bool EnableProdServerWarning
        {
            get
            {
                return this._enableProdServerWarning;
            }
            set
            {
                this._enableProdServerWarning = value;
            }
        }

        public string ProdServerList
        {
            get
            {
                return this._prodServerList;
            }
            set
            {
                this._prodServerList = value;
            }
        }

        public bool RemindMeLater
        {
            get
            {
                return this._remindMeLater;
            }
            set
            {
                this._remindMeLater = value;
            }
        }

        public DateTime LastReminderDate
        {
            get
            {
                return this._lastReminderDate;
            }
            set
            {
                this._lastReminderDate = value;
            }
        }
    }
}
