using System;
using System.Collections.Generic;
using System.Linq;

namespace Velleza
{
    // We need this class because; a sprite's State can change as fast as events being sent.
    // We do not necessarily need to change that fast. Therefore, we're manually changing
    // the state in certain positions in the Event Loop.
    public class StateManager<T>
    {
        public HashSet<T> Current = new HashSet<T>();
        public HashSet<T> Next = new HashSet<T>();
        public void Clear()
        {
            Current.Clear();
        }

        public void Begin()
        {
            Next.Clear();
        }

        public bool Add(T value)
        {
			return Next.Add(value);
        }

		/// <summary>
		/// Returns the new values joined with commas, or null when none are new. Swapping the sets
		/// reuses the old Current as the next buffer, which Begin clears.
		/// </summary>
		public string End()
		{
			string enumText = null;
            // Only take the ones that are new.
            foreach (var eval in Next)
            {
                if (!Current.Contains(eval))
                {
                    if (enumText != null)
                        enumText += ",";

                    enumText += eval;
                }
            }
            var swap = Current;
            Current = Next;
            Next = swap;
			return enumText;
        }
    }
}
