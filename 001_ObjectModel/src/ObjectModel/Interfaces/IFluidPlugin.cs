/*
 * Contract for a toggleable fluid add-on that accepts Unity-style SendMessage calls by method
 * name, with an optional value and options.
 */
using UnityEngine;

namespace BrireTix.Fluvio.ObjectModel
{
    public interface IFluidPlugin : IFluidObject
    {
        bool active { get; set; }

        void SendMessage(string methodName);

        void SendMessage(string methodName, object value);

        void SendMessage(string methodName, SendMessageOptions options);

        void SendMessage(string methodName, object value, SendMessageOptions options);
    }
}
