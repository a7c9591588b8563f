/*
 * Keeps two int settings per user, keyed by a UserID the caller must supply because the key does
 * not auto-increment.
 */
using GalneRio.Core.Models;
using SQLite;

namespace GalneRio.LocalData
{
    [Table("UserProfileLD")]
    public class UserProfileLD
    {
        [PrimaryKey]
        public int UserID { get; set; }


        public int FaceIDAuthenticate { get; set; }
        
        public int DroidFingerPrint { get; set; }

    }
}
