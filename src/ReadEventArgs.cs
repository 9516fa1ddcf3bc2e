/*
 * Carries read results as a string-keyed dictionary of arbitrary values.
 */
using System.Collections.Generic;

namespace Zenrolor.Equips
{
    public class ReadEventArgs
    {
        private Dictionary<string, object> data;
        public ReadEventArgs()
        {
            // Starts empty, so Data is non-null until a caller replaces it.
            Data = new Dictionary<string, object>();
        }

        public Dictionary<string, object> Data
        {
            get => data;
            set => data = value;
        }
    }
}
