/*
 * Records the last run version string as the table's only column and key.
 */
using GalneRio.Core.Models;
using SQLite;

namespace GalneRio.LocalData
{
    [Table("VersionLD")]
    public class VersionLD
    {
        [PrimaryKey]
        public string LastRunVersionNumber { get; set; }
    }
}
