/*
 * Holds a list of MeldaRoError; Show passes the whole list to the subscribers of the static
 * ShowEvent, and does nothing if none are subscribed.
 */
namespace MeldaRo.Tools
{
    using System;
    using System.Collections.Generic;

    public class MeldaRoErrorCollection : List<MeldaRoError>
    {
        public static event Action<MeldaRoErrorCollection> ShowEvent;

        public void Show()
        {
            if (ShowEvent != null)
            {
                ShowEvent(this);
            }
        }
    }
}
