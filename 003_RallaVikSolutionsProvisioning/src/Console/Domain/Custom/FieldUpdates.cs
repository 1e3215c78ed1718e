/*
 * Collects values per destination field, so a later Add for the same normalized name replaces the
 * earlier value. Callers check HasUpdates and then read GetUpdates, which hands out the live
 * internal dictionary, so changes to it alter this instance.
 */
using System.Collections.Generic;
using RallaVik.Solutions.Provisioning.Console.Domain.Config;

namespace RallaVik.Solutions.Provisioning.Console.Domain.Custom
{
    public class FieldUpdates
    {
        private readonly Dictionary<string, object> _updates = new Dictionary<string, object>();

        public void Add(DestinationField destinationField, object value)
        {
            // " Title" and "title " both become "TITLE"; a null field or null InternalName throws
            // here.
            var key = destinationField.InternalName.ToUpper().Trim();

            if (_updates.ContainsKey(key))
            {
                _updates[key] = value;
            }
            else
            {
                _updates.Add(key, value);
            }
        }

        public bool HasUpdates()
        {
            return _updates.Count > 0;
        }

        public Dictionary<string, object> GetUpdates()
        {
            return _updates;
        }
    }
}
