using System;

namespace GalneRio.LocalData
{
    /// <summary>
    ///     Cache fields shared by the local tables (set by LocalDataManager on every write).
    /// </summary>
    public class LocalTableBase
    {
        /// <summary>
        /// TimeToLive is in seconds: ExpireDate = LastModifiedDate + TimeToLive.
        /// </summary>
        public int TimeToLive { get; set; }

        public int Sync { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime LastModifiedDate { get; set; }

        public DateTime ExpireDate { get; set; }
    }
}
