/*
 * Holds a request's user id and a generic response wrapper made of a success flag, a message and a
 * typed result.
 */
namespace GalneRio.Core.Models
{
    public class FiServBaseRequest
    {
        public string UserId { get; set; }

        #region Constructors 

        #endregion

    }

    public class MSResponseBase<TResponseDTO> where TResponseDTO : class
    {
        public bool IsSucceed { get; set; }
        public string Message { get; set; }

        public TResponseDTO Result { get; set; }
    }
}
