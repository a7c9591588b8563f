/*
 * Declares long and short alert display plus a Completed event carrying a bool.
 */
namespace GalneRio.Core.Interfaces
{
    using System;

    public interface IMessage
    {
        event Action<bool> Completed;
        void LongAlert(string message);
        void ShortAlert(string message);
    }
}
